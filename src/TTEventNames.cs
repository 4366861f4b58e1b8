/*
 * Lists analytics event names and their property keys as string constants, grouped under comments
 * naming the event they belong to, plus a RaceAction enum. Because the values are const, the
 * compiler copies them into each place they are used, so other assemblies keep the old text until
 * rebuilt. Many keys repeat the same string across groups, such as "action", "hc_gained" and
 * "horse_type". Editing a value in one group therefore does not change the matching constant in
 * another group.
 */
using UnityEngine;

public class TTEventNames
{
    //Event Names
    public const string Event_AppLaunch = "app_launch";
    /// <summary>
    /// Values are snake_case. Four of them (om_user, om_load, om_ftue, om_alias) carry an "om_"
    /// prefix, so a rename must keep the exact text, prefix included.
    /// </summary>
    public const string Event_Iap_Buy = "buy_iap";
    public const string Event_Watch_ad = "watch_ad";
    public const string Event_Ad_Completed = "ad_completed";
    public const string Event_Ad_Clicked = "ad_clicked";
    public const string Event_Ad_Skipped = "ad_skipped";
    public const string Event_Race = "race";
    public const string Event_Horse_Breed_Training = "horse_breed_training";
    public const string Event_Horse_Breed_Complete = "horse_breed_complete";
    public const string Event_User = "om_user";
    public const string Event_Load = "om_load";
    public const string Event_FBConnect = "facebook_connect";
    public const string Event_Ftue = "om_ftue";
    public const string Event_IGC_Item_Purchase = "igc_item_purchase";
    public const string Event_Claim_Reward = "claim_reward";
    public const string Event_Open_Crate = "open_crate";
    public const string Event_Popup = "popup";
    public const string Event_Alias = "om_alias";
    public const string Event_Tapjoy = "tapjoy";

    //Properties Names
    public const string Prop_Global_Idfa = "idfa";
    /// <summary>
    /// Balance keys use the hc_ and sc_ prefixes. Later groups keep the same pairing: the premium
    /// constants map to hc_ (hc_gained, hc_spend) and the cash constants map to sc_ (sc_gained,
    /// sc_spend).
    /// </summary>
    public const string Prop_Global_Idfv = "idfv";
    public const string Prop_Global_AndroidId = "aid";
    public const string Prop_Global_GoogleAdId = "gaid";
    public const string Prop_Global_TotalGameTime = "total_game_time";
    public const string Prop_Global_PremiumBalance = "hc_balance";
    public const string Prop_Global_CashBalance = "sc_balance";

	//om_load
	public const string Prop_Load_DeviceFamily = "device_family";
	/// <summary>
	/// Prop_Load_Version, Prop_Load_GameVersion and Prop_Load_ClientVersion are three distinct
	/// keys: "version", "game_version" and "client_version".
	/// </summary>
	public const string Prop_Load_DiskSpace = "free_disk_space";
	public const string Prop_Load_IP = "ip_address";
	public const string Prop_Load_FirstTime = "first_time_launch";
	public const string Prop_Load_UserLevel = "user_level";
	public const string Prop_Load_Version = "version";
	public const string Prop_Load_OS = "sys_os";
	public const string Prop_Load_Language = "system_language";
    public const string Prop_Load_UserRanking = "user_ranking";
    public const string Prop_Load_Platform = "platform";
    public const string Prop_Load_NetworkType = "network_type";
    public const string Prop_Load_GameVersion = "game_version";
    public const string Prop_Load_ClientVersion = "client_version";
    /// <summary>
    /// Prop_Iap_Bundle_Id holds the same text, "bundle_id", as a separate constant.
    /// </summary>
    public const string Prop_Load_BundleId = "bundle_id";
    public const string Prop_Load_InstallMode = "install_mode";
    public const string Prop_Load_UnityVersion = "unity_version";

	//buy_iap
	public const string Prop_Iap_OfferingId = "offering_id";
	public const string Prop_Iap_TrackingId = "tracking_id";
	public const string Prop_Iap_Sku = "sku";
	/// <summary>
	/// "hc_gained" and "sc_gained" are also the values of the Hc_Gained and Sc_Gained constants in
	/// the race, facebook, item, reward, ads, crate and tapjoy groups.
	/// </summary>
	public const string Prop_Iap_PremiumGained = "hc_gained";
	public const string Prop_Iap_CashGained = "sc_gained";
	public const string Prop_Iap_PriceUSD = "price_usd";
    public const string Prop_Iap_StoreCountry = "store_country";

    public const string Prop_Iap_IapStatus = "iap_status";
    public const string Prop_Iap_ReceiptData = "receipt_data";
    public const string Prop_Iap_Environment = "environment";
    /// <summary>
    /// "location" is also the value of Prop_Item_Location, Prop_Ads_Location and
    /// Prop_Tapjoy_Location. The popup and gameplay groups use the distinct keys "popup_location"
    /// and "ad_location".
    /// </summary>
    public const string Prop_Iap_Location = "location";
    public const string Prop_Iap_TestPurchase = "test_purchase";
    public const string Prop_Iap_Transaction_id = "transaction_id";
    public const string Prop_Iap_Bundle_Id = "bundle_id";

	//om_user
	public const string Prop_User_First = "first_name";
	public const string Prop_User_Last = "last_name";
	public const string Prop_User_InstallDate = "install_date";
	public const string Prop_User_LanguageCode = "language_code";
	public const string Prop_User_GameCenterId = "gamecenter_id";
	public const string Prop_User_GooglePlayId = "googleplay_id";
	public const string Prop_User_FacebookId = "fb_id";
	public const string Prop_User_City = "city";
	public const string Prop_User_Country = "country";
    /// <summary>
    /// "player_level" differs from Prop_Load_UserLevel ("user_level"), so a player's level appears
    /// under different keys in om_user and om_load payloads.
    /// </summary>
    public const string Prop_User_PlayerLevel = "player_level";
    public const string Prop_User_TotalSpendUSD = "total_spend_usd";
    public const string Prop_User_MaxLevel = "max_level_reached";
    public const string Prop_User_SilkColor = "silk_color";
    public const string Prop_User_WagerAttempts = "wager_attempts";
    
    //race
    public const string Prop_Race_Action = "action";
    /// <summary>
    /// Prop_Race_Action shares the key "action" with the Facebook, FTUE, Ads, Popup and Tapjoy
    /// action constants; only the event they go with differs.
    /// </summary>
    public const string Prop_Race_Race_Id = "race_id";
    public const string Prop_Race_Race_Name = "race_name";
    public const string Prop_Race_Race_Type = "race_type";
    public const string Prop_Race_Race_Tier = "race_tier";
    public const string Prop_Race_Hc_Gained = "hc_gained";
    public const string Prop_Race_Sc_Gained = "sc_gained";
    public const string Prop_Race_Energy_Balance = "energy_balance";
    public const string Prop_Race_Horse_Type = "horse_type";
    public const string Prop_Race_Horse_Tier = "horse_tier";
    public const string Prop_Race_Horse_Speed = "horse_speed";
    public const string Prop_Race_Horse_Accel = "horse_accel";
    public const string Prop_Race_Horse_Stamina = "horse_stamina";
    public const string Prop_Race_Horse_Finish = "horse_finish";
    public const string Prop_Race_Energy_Spend = "energy_spend";
    public const string Prop_Race_Crown_Gained = "crown_gained";
    public const string Prop_Race_Crown_Balance = "crown_balance";
    public const string Prop_Race_Crate_Remaining_Time = "crate_remaining_time";
    public const string Prop_Race_Start_Bonus = "start_bonus";
    public const string Prop_Race_Fame_Bonus = "fame_bonus";
    public const string Prop_Race_Finish_Bonus = "finish_bonus";
    public const string Prop_Race_Odds_Bonus = "odds_bonus";
    public const string Prop_Race_Wager_Bonus = "wager_bonus";
    /// <summary>
    /// Wager values are shortened ("wager_bet_amt", "wager_win_amt", "wager_prem_cost") compared
    /// with their constant names, so search by value when tracing these keys in payloads.
    /// </summary>
    public const string Prop_Race_Wager_Bet_Amount = "wager_bet_amt";
    public const string Prop_Race_Wager_Win_Amount = "wager_win_amt";
    public const string Prop_Race_Wager_Premium_Cost = "wager_prem_cost";

	/// <summary>
	/// An enum rather than a string constant. Its five members are Win, Lose, Quit, Restart and
	/// Start, with implicit values 0 through 4 in that order.
	/// </summary>
	public enum RaceAction {Win, Lose, Quit, Restart, Start};
    
    //foal training
    public const string Prop_Training_Horse_Type = "horse_type";
    /// <summary>
    /// These strings match the race group's horse keys and the breeding group's counterparts.
    /// Compared with breeding, only point_to_gain, time_remain and hc_spend are specific to
    /// training, and max_used is specific to breeding.
    /// </summary>
    public const string Prop_Training_Horse_Tier = "horse_tier";
    public const string Prop_Training_Training_Type = "training_type";
    public const string Prop_Training_Max_Point = "max_point";
    public const string Prop_Training_Current_Point = "current_point";
    public const string Prop_Training_Point_To_Gain = "point_to_gain";
    public const string Prop_Training_Training_Count = "training_count";
    public const string Prop_Training_Time_Remain = "time_remain";
    public const string Prop_Training_Hc_Spend = "hc_spend";

    //horse breeding
    public const string Prop_Breed_Horse_Type = "horse_type";
    public const string Prop_Breed_Horse_Tier = "horse_tier";
    public const string Prop_Breed_Training_Type = "training_type";
    public const string Prop_Breed_Max_Point = "max_point";
    public const string Prop_Breed_Current_Point = "current_point";
    public const string Prop_Breed_Training_Count = "training_count";
    public const string Prop_Breed_Max_Used = "max_used";

    //facebook
    public const string Prop_Facebook_Action = "action";
    /// <summary>
    /// The reward id and name keys match the ads and crate groups ("reward_id", "reward_name").
    /// Prop_Facebook_Item_Price matches Prop_Reward_Item_Price ("item_price").
    /// </summary>
    public const string Prop_Facebook_Reward_Id = "reward_id";
    public const string Prop_Facebook_Reward_Name = "reward_name";
    public const string Prop_Facebook_Item_Price = "item_price";
    public const string Prop_Facebook_Hc_Gained = "hc_gained";
    public const string Prop_Facebook_Sc_Gained = "sc_gained";

    //FTUE
    public const string Prop_FTUE_Step = "step";
    /// <summary>
    /// "step" and "step_number" are distinct keys; "step" is also the value of Prop_Item_Step.
    /// </summary>
    public const string Prop_FTUE_Step_Number = "step_number";
    public const string Prop_FTUE_Ftue_Version = "ftue_version";
    public const string Prop_FTUE_Time_Since_Last = "time_since_last";
    public const string Prop_FTUE_Time_Since_Start = "time_since_start";
    public const string Prop_FTUE_Total_Game_Time = "total_ftue_game_time";
    public const string Prop_FTUE_Action = "action";

    //IGC_ITEM_PURCHASE
    public const string Prop_Item_Location = "location";
    public const string Prop_Item_Item_Name = "item_name";
    public const string Prop_Item_Item_Id = "item_id";
    public const string Prop_Item_Item_Category = "item_category";
    /// <summary>
    /// This group has both spend and gained keys for each currency prefix: hc_spend, sc_spend,
    /// hc_gained and sc_gained.
    /// </summary>
    public const string Prop_Item_Hc_Spend = "hc_spend";
    public const string Prop_Item_Sc_Spend = "sc_spend";
    public const string Prop_Item_Item_Amount = "item_amount";
    public const string Prop_Item_Currency = "currency";
    public const string Prop_Item_Step = "step";
    public const string Prop_Item_Sc_Gained = "sc_gained";
    public const string Prop_Item_Hc_Gained = "hc_gained";

    //CLAIM_REWARD
    public const string Prop_Reward_Item_Name = "item_name";
    /// <summary>
    /// Prop_Reward_Offering_Id equals Prop_Iap_OfferingId ("offering_id"). Energy here is
    /// "energy_awarded", whereas the ads and crate groups use "energy_gained".
    /// </summary>
    public const string Prop_Reward_Offering_Id = "offering_id";
    public const string Prop_Reward_Item_Price = "item_price";
    public const string Prop_Reward_Type = "type";
    public const string Prop_Reward_Reward_Name = "reward_name";
    public const string Prop_Reward_Hc_Gained = "hc_gained";
    public const string Prop_Reward_Sc_Gained = "sc_gained";
    public const string Prop_Reward_Energy_Awarded = "energy_awarded";
    public const string Prop_Reward_Day_Collected = "day_collected";

    //WATCH_AD
    public const string Prop_Ads_Action = "action";
    public const string Prop_Ads_Reward_Id = "reward_id";
    public const string Prop_Ads_Reward_Name = "reward_name";
    public const string Prop_Ads_Hc_Gained = "hc_gained";
    public const string Prop_Ads_Sc_Gained = "sc_gained";
    public const string Prop_Ads_Energy_Gained = "energy_gained";
    public const string Prop_Ads_Placement = "placement";
    public const string Prop_Ads_Location = "location";

    //OPEN_CRATE
    public const string Prop_Crate_Reward_Id = "reward_id";
    public const string Prop_Crate_Reward_Name = "reward_name";
    public const string Prop_Crate_Hc_Gained = "hc_gained";
    public const string Prop_Crate_Sc_Gained = "sc_gained";
    public const string Prop_Crate_Energy_Gained = "energy_gained";

    //POPUP
    public const string Prop_Popup_Action = "action";
    /// <summary>
    /// Popup keys repeat the group name in their values ("popup_id", "popup_name"), so they stay
    /// apart from "reward_id" and "item_id".
    /// </summary>
    public const string Prop_Popup_Popup_Id = "popup_id";
    public const string Prop_Popup_Popup_Name = "popup_name";
    public const string Prop_Popup_Popup_Type = "popup_type";
    public const string Prop_Popup_Popup_Location = "popup_location";
    
    //ALIAS
    public const string Prop_Alias_Idfa = "om_idfa";
    /// <summary>
    /// Alias values rename the Global identifiers: "idfa" becomes "om_idfa", "gaid" becomes
    /// "om_google_aid" and "aid" becomes "om_android_id".
    /// </summary>
    public const string Prop_Alias_Gaid = "om_google_aid";
    public const string Prop_Alias_AndroidId = "om_android_id";

	//TAPJOY
	public const string Prop_Tapjoy_Action = "action";
	public const string Prop_Tapjoy_Location = "location";
	public const string Prop_Tapjoy_Hc_Gained = "hc_gained";
	public const string Prop_Tapjoy_Sc_Gained = "sc_gained";

	// GAMEPLAY
	public const string Prop_Ad_Type = "ad_type";
	/// <summary>
	/// Both gameplay keys carry an ad_ prefix, unlike Prop_Ads_Location, whose value is plain
	/// "location".
	/// </summary>
	public const string Prop_Ad_Location = "ad_location";
}

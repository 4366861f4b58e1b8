/*
 * Sends gameplay, user and device analytics to three services: Omniata, GameAnalytics and Adjust.
 * Awake builds the Adjust token table and publishes the singleton. Initialize must run before any
 * Omniata event is delivered, because it calls appDidLaunch, sets _hasLaunched and fills the
 * global property map. Each Track method builds an OmniataDictionary of event fields and merges it
 * with GetGlobalEventProperties, which adds live player totals and the cached currency balances.
 * The merged map then goes through a SafeTrackOm helper, which drops the event with a warning
 * until launch has succeeded.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using OmniataSDK;
using ArabicSupport;
using com.adjust.sdk;
using GameAnalyticsSDK;
using static TTEventNames;
using TapjoyUnity;

/// <summary>
/// MonoBehaviour singleton that every tracking call in the game goes through; its state lives in
/// the instance and is read through Instance.
/// </summary>
public class TTAnalyticsManager : MonoBehaviour
{
	public static TTAnalyticsManager Instance;

	/// <summary>
	/// Per-session properties, the Android id and advertising id, attached to every Omniata event;
	/// created lazily by SetGlobalEventProperty.
	/// </summary>
	private Dictionary<string, string>	globalEventProps;
	private Dictionary<string, string>	deviceProperties;

	private string 						_apiKey = "OMNIATA_API_KEY";
	private string 						_userId  = "photofinish12345";
	private string 						_organization = "dravario";
	private Omniata.LogLevel 			_omLogLevel = Omniata.LogLevel.Error;
	/// <summary>
	/// Currency balances as of the previous event (or the end of Initialize);
	/// GetGlobalEventProperties reports these and then refreshes them.
	/// </summary>
	private string						_cachedPremium = "0";
	private string						_cachedCash = "0";
	/// <summary>
	/// Set only after Omniata.appDidLaunch succeeds; every SafeTrack helper and the resume handler
	/// check it, so events are dropped until it is true.
	/// </summary>
	private bool						_hasLaunched;

	/// <summary>
	/// Each entry pairs a name with its iOS and Android tokens; GetAdjustTokenFromEventName looks
	/// events up here.
	/// </summary>
	private Dictionary<string, TTAdjustEvent> _adjustEvents; // Keys are our "native" properties, not adjusts name

	// Unity Androids static message handlers.
	private static Action<string> SendErrorEvent;
	private static Action<string> MessageReceivedEvent;
	private static Action<string> MessageSentEvent;
	private static Action<string> onDeletedMessages;

	/// <summary>
	/// The token table is filled before Instance is published, so any caller that reaches the
	/// singleton can already resolve Adjust tokens.
	/// </summary>
	void Awake()
	{
		PopulateAdjustTokens();
		Instance = this;
	}

	/// <summary>
	/// Dictionary.Add throws on a repeated key, so each event name may appear only once in this
	/// list.
	/// </summary>
	void PopulateAdjustTokens()
	{
		_adjustEvents = new Dictionary<string, TTAdjustEvent>();

		_adjustEvents.Add("AdEvent", CreateAdjustEvent("AdEvent", "ADJUST_IOS_TOKEN_ADEVENT", "ADJUST_ANDROID_TOKEN_ADEVENT"));
		_adjustEvents.Add("AppLaunch", CreateAdjustEvent("AppLaunch", "ADJUST_IOS_TOKEN_APPLAUNCH", "ADJUST_ANDROID_TOKEN_APPLAUNCH"));
		_adjustEvents.Add("CustomerSupportEvent", CreateAdjustEvent("CustomerSupportEvent", "ADJUST_IOS_TOKEN_CUSTOMERSUPPORT", "ADJUST_ANDROID_TOKEN_CUSTOMERSUPPORT"));
		_adjustEvents.Add("CustomEvent", CreateAdjustEvent("CustomEvent", "ADJUST_IOS_TOKEN_CUSTOMEVENT", "ADJUST_ANDROID_TOKEN_CUSTOMEVENT"));
		_adjustEvents.Add("IapBuy", CreateAdjustEvent("IapBuy", "ADJUST_IOS_TOKEN_IAPBUY", "ADJUST_ANDROID_TOKEN_IAPBUY"));
		_adjustEvents.Add("LevelProgress", CreateAdjustEvent("LevelProgress", "ADJUST_IOS_TOKEN_LEVELPROGRESS", "ADJUST_ANDROID_TOKEN_LEVELPROGRESS"));
		_adjustEvents.Add("TutorialComplete", CreateAdjustEvent("TutorialComplete", "ADJUST_IOS_TOKEN_TUTORIALCOMPLETE", "ADJUST_ANDROID_TOKEN_TUTORIALCOMPLETE"));
		_adjustEvents.Add("PromoCode", CreateAdjustEvent("PromoCode", "ADJUST_IOS_TOKEN_PROMOCODE", "ADJUST_ANDROID_TOKEN_PROMOCODE"));
	}

	TTAdjustEvent CreateAdjustEvent(string name, string iostoken, string androidtoken)
	{
		var evt = new TTAdjustEvent();
		evt.name = name;
		evt.iosToken = iostoken;
		evt.androidToken = androidtoken;
		return evt;
	}

	public string GetApiKey()
	{
		return _apiKey;
	}

	/// <summary>
	/// Strips every colon from the id before it is sent, e.g. "a:b:c" becomes "abc". An empty or
	/// null id yields string.Empty.
	/// </summary>
	public string GetUserId()
	{
		var converted = string.Empty;
		if (!string.IsNullOrEmpty(_userId))
		{
			converted = _userId.Replace(":", string.Empty);
		}

		return converted;
	}

	/// <summary>
	/// Call once, after AWSManager, TTNativeUtils and UserDataManager are ready. A second call
	/// would hit Dictionary.Add on "aid" again and throw.
	/// </summary>
	public void Initialize()
	{
		// A non-empty Cognito id replaces the default user id, so it must be resolved before
		// appDidLaunch reads GetUserId.
		if (!string.IsNullOrEmpty(AWSManager.Instance.GetCognitoId()))
		{
			_userId = AWSManager.Instance.GetCognitoId();
		}
			
		if (Omniata.Instance != null)
		{
			Omniata.Instance.appDidLaunch(_apiKey, GetUserId(), _organization, _omLogLevel);
			// Only set when the Omniata instance exists; if it is null, every later om event in
			// this class is logged as a warning and not sent.
			_hasLaunched = true;
			Logger.Info("[Omniata] appDidLaunch() called for " + GetUserId(), "orange");
		}
		else
		{
			Logger.Error("[Omniata] Instance is null when trying appDidLaunch");
		}

		// Globals are set before TrackLoad so that the load event already carries aid and gaid. A
		// null id is skipped rather than stored.
		SetGlobalEventProperty("aid", TTNativeUtils.Instance.GetAndroidId());
		SetGlobalEventProperty("gaid", TTNativeUtils.Instance.GetGoogleAdvertisingId());

		TrackLoad();

		// Start tracking "om_app_launch"
		SafeTrackOm("app_launch", GetGlobalEventProperties());

		TrackUser();
		TrackAlias();
		RegisterForPushNotifications();

		// Re-syncs the cached balances with the current user data after the launch events, which
		// have already used and refreshed them once.
		_cachedCash = UserDataManager.Instance.userData.cash.ToString();
		_cachedPremium = UserDataManager.Instance.userData.premium.ToString();
	}

	/// <summary>
	/// Starts GCM and hands the sender id to Omniata's push setup. The callbacks below only log,
	/// apart from the received-message toast.
	/// </summary>
	void RegisterForPushNotifications()
	{
		Logger.Debug("Register for notifications called");

		//Initialize GCM plugin and register to listen to Notifications.
		GCM.Initialize();
		if (Omniata.Instance != null)
		{
			Omniata.Instance.AutoEnableOmPushNotifications("GCM_SENDER_ID");
		}

		//This event will get triggered when sending a message through GCM fails.
		// NOTE: the sender id is the project number found in the Google developer console.
		GCM.SetSendErrorCallback((string msg) =>
		{
			Debug.Log("!!!Error!!! " + msg);
		});

		// This event will get triggered when a message is received from GCM. 
		GCM.SetMessageReceivedCallback((string msg) =>
		{
			Debug.Log("!!!Message Received!!! " + msg);

			//Show the msg on a GCM-provided toast.
			GCM.ShowToast(msg);
		});

		//This event will get triggered when a message is sent successfully through GCM.
		GCM.SetMessageSentCallback((string msg) =>
		{
			Debug.Log("!!!Message Sent!!! " + msg);
		});


		GCM.SetDeletedMessagesCallback((string msg) =>
		{
			Debug.Log("!!!Message deleted!!! " + msg);
		});
	}

	/// <summary>
	/// Resumes (isPaused false) re-send the load event, but only after Initialize has launched
	/// Omniata. The `this != null` check uses Unity's destroyed-object equality.
	/// </summary>
	void OnApplicationPause(bool isPaused)
	{
		if(!isPaused && this != null && _hasLaunched)
		{
			TrackLoad();
		}
	}

	/// <summary>
	/// Many fields are sent as empty strings so that the event keeps a fixed set of keys. Values
	/// are strings taken from device and Unity state at call time.
	/// </summary>
	public void TrackLoad()
	{
		Logger.Info("[Omniata] TrackLoad() called", "cyan");

		var loadParams = new OmniataDictionary();
		loadParams.Add("device_family"			, string.Empty);
		loadParams.Add("free_disk_space"		, string.Empty);
		loadParams.Add("ip_address"			, TTNativeUtils.Instance.GetIpAddress());
		loadParams.Add("first_time_launch"		, TTNativeUtils.Instance.IsFirstLaunch().ToString());
		// user_level reports the current region, the same value that TrackUser sends as
		// player_level.
		loadParams.Add("user_level"			, RegionDataManager.Instance.CUR_REGION.ToString());
		loadParams.Add("version"			, string.Empty);
		loadParams.Add("sys_os"				, SystemInfo.operatingSystem);
		loadParams.Add("system_language"		, Application.systemLanguage.ToString());
		loadParams.Add("user_ranking"			, string.Empty);
		loadParams.Add("platform"			, Application.platform.ToString());
		loadParams.Add("network_type"			, Application.internetReachability.ToString());
		loadParams.Add("game_version"			, string.Empty);
		loadParams.Add("client_version"		, CurrentBundleVersion.version);
		loadParams.Add("bundle_id"			, "com.jalvenex.derbyking");
		loadParams.Add("install_mode"			, Application.installMode.ToString());
		loadParams.Add("unity_version"			, Application.unityVersion);

		// Uses the dedicated load call, not TrackOm, for this event.
		SafeTrackOmLoad(TTUtils.CombineDictionaries(loadParams.Dictionary,
												    GetGlobalEventProperties()));
	}

	/// <summary>
	/// Snapshot of the player's profile; the active horse must exist, because its jockeycolor is
	/// read directly.
	/// </summary>
	public void TrackUser()
	{
		Logger.Info("[Omniata] TrackUser() called", "cyan");

		var user = UserDataManager.Instance.userData;

		OmniataDictionary userParams 	= new OmniataDictionary();
		userParams.Add("first_name"                   , user.firstName);
		userParams.Add("last_name"                    , user.lastName);
		userParams.Add("install_date"                 , user.installDate.ToString());
		userParams.Add("language_code"                , iLoc.Instance.CurLanguage.ToString());
		userParams.Add("gamecenter_id"                , string.Empty);
		userParams.Add("googleplay_id"                , string.Empty);
		userParams.Add("fb_id"                        , user.facebookId);
		userParams.Add("city"                         , string.Empty);
		userParams.Add("country"                      , TTNativeUtils.Instance.GetLocaleInfo().Region);
		userParams.Add("player_level"                 , RegionDataManager.Instance.CUR_REGION.ToString());
		userParams.Add("total_spend_usd"              , user.totalIAPSpend.ToString());
		userParams.Add("max_level_reached"            , RegionDataManager.Instance.GetMaxRegionUnlocked().ToString());
		userParams.Add("silk_color"                   , UserHorseManager.GetActiveHorse().jockeycolor);
		userParams.Add("wager_attempts"               , user.wagerAttempts.ToString());

		SafeTrackOm("om_user", TTUtils.CombineDictionaries(userParams.Dictionary,
															GetGlobalEventProperties()));
	}

	/// <summary>
	/// Links the device's advertising and Android ids to this user in Omniata.
	/// </summary>
	public void TrackAlias()
	{	
		Logger.Info("[Omniata] TrackAlias() called", "cyan");
		OmniataDictionary aliasParams 	= new OmniataDictionary();
		aliasParams.Add("om_idfa", 		TTNativeUtils.Instance.GetIDFA());
		aliasParams.Add("om_google_aid",		TTNativeUtils.Instance.GetGoogleAdvertisingId());
		aliasParams.Add("om_android_id",		TTNativeUtils.Instance.GetAndroidId());
		
		SafeTrackOm("om_alias", TTUtils.CombineDictionaries(aliasParams.Dictionary,
															GetGlobalEventProperties()));
	}

	/// <summary>
	/// time_remain is the seconds from now until the foal becomes adult, and goes negative if that
	/// date has passed. max_point and current_point are the sums of the four maximum and four
	/// current attributes.
	/// </summary>
	public void TrackHorseTrainingStart(TrainingActivity activity, Horse foal)
	{		
		Logger.Info("[Omniata] TrackHorseTraining() called", "cyan");
		OmniataDictionary arg_params 	= new OmniataDictionary();
		arg_params.Add("horse_type"			, foal.breed);
		arg_params.Add("horse_tier"			, foal.tier.ToString());
		arg_params.Add("training_type"		, activity.TrainingId);
		arg_params.Add("max_point"			, (foal.maxAttr1 + foal.maxAttr2 + foal.maxAttr3 + foal.maxAttr4).ToString());
		arg_params.Add("current_point"		, (foal.attr1 + foal.attr2 + foal.attr3 + foal.attr4).ToString());
		arg_params.Add("point_to_gain"		, activity.TrainingRewardTotal.ToString());
		arg_params.Add("training_count"		, foal.totalTrainingSessions.ToString());
		arg_params.Add("time_remain"		, (foal.adultDate - TTDateTime.Now).TotalSeconds.ToString());
		arg_params.Add("hc_spend"			, activity.TrainingCostPremium.ToString());

		SafeTrackOm("horse_breed_training", TTUtils.CombineDictionaries(arg_params.Dictionary,
															 GetGlobalEventProperties()));
	}

	public void TrackFoalToAdult(Horse foal)
	{		
		Logger.Info("[Omniata] TrackFoalToAdult() called", "cyan");
		OmniataDictionary arg_params 	= new OmniataDictionary();
		arg_params.Add("horse_type"			, foal.breed);
		arg_params.Add("horse_tier"			, foal.tier.ToString());
		arg_params.Add("training_type"		, string.Empty);
		arg_params.Add("max_point"			, (foal.maxAttr1 + foal.maxAttr2 + foal.maxAttr3 + foal.maxAttr4).ToString());
		arg_params.Add("current_point"		, (foal.attr1 + foal.attr2 + foal.attr3 + foal.attr4).ToString());
		arg_params.Add("training_count"		, foal.totalTrainingSessions.ToString());
		arg_params.Add("max_used"			, foal.didInstantFinishFoal.ToString());

		SafeTrackOm("horse_breed_complete", TTUtils.CombineDictionaries(arg_params.Dictionary,
															 GetGlobalEventProperties()));
	}

	/// <summary>
	/// time_since_last and total_ftue_game_time use "N0", which rounds and adds culture group
	/// separators (1234.6 gives "1,235" in en-US). time_since_start is floored instead (12.7 gives
	/// "12").
	/// </summary>
	public void TrackFTUEStep(int stepNum, float timeBetweenSteps, float totalTimeInFtue)
	{
		OmniataDictionary arg_params 	= new OmniataDictionary();
		arg_params.Add("step"				                , string.Empty);
		arg_params.Add("step_number"		                , stepNum.ToString());
		arg_params.Add("ftue_version"		                , string.Empty);
		arg_params.Add("time_since_last"	                , timeBetweenSteps.ToString("N0"));
		arg_params.Add("time_since_start"	                , Mathf.FloorToInt(totalTimeInFtue).ToString());
		arg_params.Add("total_ftue_game_time"               , UserDataManager.Instance.userData.elapsedGameTime.ToString("N0"));
		arg_params.Add("action"				                , string.Empty);
		SafeTrackOm("om_ftue", TTUtils.CombineDictionaries(arg_params.Dictionary,
															 GetGlobalEventProperties()));
	}

	/// <summary>
	/// hc_gained is fixed here, 25 for a first connect and 0 otherwise, not read from the reward
	/// actually granted.
	/// </summary>
	public void TrackFacebookConnect(bool wasFirstTime)
	{
		OmniataDictionary arg_params 	= new OmniataDictionary();
		arg_params.Add("reward_id"			                , string.Empty);
		arg_params.Add("reward_name"		                , string.Empty);
		if (wasFirstTime)
		{
			arg_params.Add("action"			                , "first_connect");
			arg_params.Add("hc_gained"		                , "25");
		}
		else
		{
			arg_params.Add("action"			                , "not_first_connect");
			arg_params.Add("hc_gained"			            , "0");
		}
		arg_params.Add("sc_gained"			                , "0");
		SafeTrackOm("facebook_connect", TTUtils.CombineDictionaries(arg_params.Dictionary,
															 GetGlobalEventProperties()));
	}

	public void TrackItemPurchase(string itemId, string itemCategory, int premiumCost, int cashCost)
	{
		OmniataDictionary arg_params 	= new OmniataDictionary();
		arg_params.Add("location"			                , string.Empty);
		arg_params.Add("item_name"			                , string.Empty);
		arg_params.Add("item_id"			                , itemId);
		arg_params.Add("item_category"		                , itemCategory);
		arg_params.Add("hc_spend"			                , premiumCost.ToString());
		arg_params.Add("sc_spend"			                , cashCost.ToString());
		arg_params.Add("item_amount"		                , string.Empty);
		arg_params.Add("currency"			                , string.Empty);
		arg_params.Add("step"				                , string.Empty);
		arg_params.Add("sc_gained"			                , string.Empty);
		arg_params.Add("hc_gained"			                , string.Empty);
		SafeTrackOm("igc_item_purchase", TTUtils.CombineDictionaries(arg_params.Dictionary,
															 GetGlobalEventProperties()));
	}

	public void TrackRewardClaimed(string type, int cashGained, int premiumGained)
	{
		OmniataDictionary arg_params 	= new OmniataDictionary();
		arg_params.Add("item_name"			                , string.Empty);
		arg_params.Add("offering_id"		                , string.Empty);
		arg_params.Add("type"				                , type);
		arg_params.Add("reward_name"		                , string.Empty);
		arg_params.Add("hc_gained"			                , premiumGained.ToString());
		arg_params.Add("sc_gained"			                , cashGained.ToString());
		arg_params.Add("energy_awarded"		                , string.Empty);
		arg_params.Add("day_collected"		                , string.Empty);
		SafeTrackOm("claim_reward", TTUtils.CombineDictionaries(arg_params.Dictionary,
															 GetGlobalEventProperties()));
	}

	/// <summary>
	/// Callers pass every transaction through here; a null item sends nothing.
	/// </summary>
	public void TrackIAP(TTStoreItem item, OmniataDictionary parameters, bool wasTestPurchase, bool wasFailedPurchase)
	{
		if(item != null) // this event tracks all transaction types, not just IAP
		{
			Logger.Info("[Omniata] TrackIAP() called!", "cyan");
			
			// costUsd is in cents: 499 becomes 4.99. The value is added to the caller's
			// parameters, so that dictionary is changed too.
			var convertedCost = item.costUsd / 100.0;
			parameters.Add("price_local"	, convertedCost.ToString());

			var args = TTUtils.CombineDictionaries(
				parameters.Dictionary,
				GetGlobalEventProperties());
			
			// Zeroing happens after price_local is recorded, so test and failed purchases still
			// show their price but report 0 revenue.
			if(wasTestPurchase || wasFailedPurchase)
			{
				convertedCost = 0.0;
			}

			SafeTrackOmRevenue(convertedCost, "USD", args);
		}
	}
	
	public void TrackWatchAd(string action, int reward = 0, string location = "", string placement = "")
	{
		var arg_params  = new OmniataDictionary();
		arg_params.Add("action"              , action);
		arg_params.Add("reward_id"           , string.Empty);
		arg_params.Add("reward_name"         , "rewardedVideo");
		arg_params.Add("hc_gained"			 , reward.ToString());
		arg_params.Add("sc_gained"			 , string.Empty);
		arg_params.Add("energy_gained"	     , string.Empty);
		arg_params.Add("placement"			 , placement);
		arg_params.Add("location"			 , location);
		SafeTrackOm("watch_ad", TTUtils.CombineDictionaries(arg_params.Dictionary,
															 GetGlobalEventProperties()));
	}
	
	/// <summary>
	/// Only Unit rewards count as soft currency and Premium rewards as hard currency; any other
	/// collectible type is left out of both totals.
	/// </summary>
	public void TrackMysteryBoxOpen(MysteryBox box)
	{
		int sc_gained = 0;
		int hc_gained = 0;
		foreach(var rwd in box.CollectibleRewards)
		{	
			if(rwd.Item.ItemType == CollectibleType.Unit)
			{
				sc_gained += rwd.Amount;
			}
			if(rwd.Item.ItemType == CollectibleType.Premium)
			{
				hc_gained += rwd.Amount;
			}
		}

		OmniataDictionary arg_params = new OmniataDictionary();
		arg_params.Add("reward_id"				, box.Id);
		arg_params.Add("reward_name"			, string.Empty);
		arg_params.Add("hc_gained"				, hc_gained.ToString());
		arg_params.Add("sc_gained"				, sc_gained.ToString());
		arg_params.Add("energy_gained"			, string.Empty);
		SafeTrackOm("open_crate", TTUtils.CombineDictionaries(arg_params.Dictionary,
															 GetGlobalEventProperties()));
	}
	
	public void TrackPopup()
	{
		OmniataDictionary arg_params 	= new OmniataDictionary();
		arg_params.Add("action"			    , string.Empty);
		arg_params.Add("popup_id"		    , string.Empty);
		arg_params.Add("popup_name"		    , string.Empty);
		arg_params.Add("popup_type"		    , string.Empty);
		arg_params.Add("popup_location"		, string.Empty);

		SafeTrackOm("popup", TTUtils.CombineDictionaries(arg_params.Dictionary,
															 GetGlobalEventProperties()));
	}
	
	/// <summary>
	/// The GameAnalytics design event id is type, name and value joined with colons, e.g. type X,
	/// "shop", "open" gives "X:shop:open".
	/// </summary>
	public void TrackCustomEvent(TTAMEventType type, string evtName, string evtValue)
	{	
		var ev_final_name = type.ToString() + ":" + evtName + ":" + evtValue;
		GameAnalytics.NewDesignEvent(ev_final_name);
	}

	public void TrackCustomEvent(string evtName, float amount)
	{	
		GameAnalytics.NewDesignEvent(evtName, amount);
	}

	/// <summary>
	/// Any flowType other than exactly "source" (case-sensitive) is recorded as a sink.
	/// </summary>
	public void TrackResourceEvent(string flowType, string currency, int val, string category = "", string id = "")
	{
		GameAnalyticsSDK.GAResourceFlowType ga_type = GAResourceFlowType.Sink;
		if(flowType == "source")
		{
			ga_type = GAResourceFlowType.Source;
		}
		GameAnalytics.NewResourceEvent(ga_type, currency, val, category, id);
	}
	
	// Event track for general race action
	public void TrackRaceEvent(RaceAction action, RaceType.RaceBonus bonuses = null, Wager raceWager = null, bool didWin = true)
	{
		Logger.Info("[Omniata] TrackRaceEvent() called! " + action.ToString(), "cyan");
		
		var mission = UserDataManager.Instance._activeMission;
		var user = UserDataManager.Instance.userData;
		var activeHorse = UserHorseManager.GetActiveHorse();

		// Soft-currency total starts at the mission reward and is adjusted by the bonuses below.
		uint totalSCAward = mission.reward;
		
		OmniataDictionary raceParam 	= new OmniataDictionary();
		raceParam.Add("action"                  , action.ToString());
		// idx is formatted with "##", which drops leading zeros and turns 0 into an empty string:
		// region 2 with idx 5 gives "25", and with idx 0 gives "2".
		raceParam.Add("race_id"                 , RegionDataManager.Instance.CUR_REGION + mission.idx.ToString("##"));
		raceParam.Add("race_name"               , mission.objective);
		raceParam.Add("race_type"               , mission.TruncatedTypeName());
		raceParam.Add("race_tier"              , RegionDataManager.Instance.CUR_REGION.ToString());
		raceParam.Add("hc_gained"               , string.Empty);
		raceParam.Add("energy_balance"          , user.energy.ToString());
		raceParam.Add("horse_type"              , activeHorse.breed.ToString());
		raceParam.Add("horse_tier"              , activeHorse.tier.ToString());
		raceParam.Add("horse_speed"             , activeHorse.attr1.ToString());
		raceParam.Add("horse_accel"             , activeHorse.attr2.ToString());
		raceParam.Add("horse_stamina"           , activeHorse.attr3.ToString());
		raceParam.Add("horse_finish"            , activeHorse.attr4.ToString());
		raceParam.Add("energy_spend"            , mission.energycost.ToString());
		raceParam.Add("crown_gained"            , string.Empty);
		raceParam.Add("crown_balance"           , user.raceCrowns.ToString());
		raceParam.Add("crate_remaining_time"    , MysteryBoxManager.Instance.GetSecondsUntilCrownBoxAvailable().ToString());

		if(bonuses != null)
		{
			raceParam.Add("start_bonus"				, bonuses.Start.ToString());
			raceParam.Add("fame_bonus"				, bonuses.Fame.ToString());
			raceParam.Add("finish_bonus"			, bonuses.Finish.ToString());
			raceParam.Add("odds_bonus"				, bonuses.Odds.ToString());
			raceParam.Add("wager_bonus"				, bonuses.Wager.ToString());

			// If wagered, the wager bonus is considered wagered & actually applied when viewing the tally
			if(raceWager != null)
			{
				// With a wager, the mission reward is dropped: reward 100, bonus total 30 and
				// wager bonus 50 gives 80. Without a wager the same numbers give 130.
				totalSCAward = bonuses.Wager + (uint)bonuses.GetTotal();
			}
			else {
				totalSCAward += (uint)bonuses.GetTotal();
			}
		}

		// Race wager info
		if(raceWager != null)
		{
			raceParam.Add("wager_prem_cost"				, raceWager.PremiumCost.ToString());
			raceParam.Add("wager_bet_amt"				, raceWager.BetAmount.ToString());
			
			// didWin only has an effect when a wager is present; a loss reports wager_win_amt as
			// "0".
			if(didWin)
			{
				raceParam.Add("wager_win_amt"				, raceWager.WinAmount.ToString());
			}
			else
			{
				raceParam.Add("wager_win_amt"				, "0");
			}
		}

		raceParam.Add("sc_gained"               , totalSCAward.ToString());

		SafeTrackOm("race", TTUtils.CombineDictionaries(raceParam.Dictionary,
															GetGlobalEventProperties()));

		// The same region-and-index id as race_id is sent to Adjust under LevelProgress.
		TrackAdjustEvent("LevelProgress", "current_level", RegionDataManager.Instance.CUR_REGION + mission.idx.ToString("##"));

		// Send a GA progression event
		GAProgressionStatus status = GAProgressionStatus.Start;
		if (action == RaceAction.Win)
			status = GAProgressionStatus.Complete;
		else if (action == RaceAction.Start || action == RaceAction.Restart)
			status = GAProgressionStatus.Start;
		else if (action == RaceAction.Quit || action == RaceAction.Lose)
			status = GAProgressionStatus.Fail;
		
		GameAnalytics.NewProgressionEvent(status, RegionDataManager.Instance.CUR_REGION + mission.type + " " + mission.idx.ToString("##"));
	}

	public void TrackTapjoyEvent(string action, TTStoreItemTag location, int cashGained, int premiumGained)
	{
		var arg_params  = new OmniataDictionary();
		arg_params.Add("action"              , action.ToString());
		arg_params.Add("location"			 , location.ToString());
		arg_params.Add("hc_gained"			 , premiumGained.ToString());
		arg_params.Add("sc_gained"			 , cashGained.ToString());
		SafeTrackOm("tapjoy", TTUtils.CombineDictionaries(arg_params.Dictionary,
															 GetGlobalEventProperties()));
	}

	#region Omniata Helpers
	/// <summary>
	/// Nulls are skipped. Dictionary.Add throws on a repeated name, so each global may be set only
	/// once.
	/// </summary>
	void SetGlobalEventProperty(string propName, string value)
	{
		if(globalEventProps == null)
		{
			globalEventProps = new Dictionary<string, string>();
		}

		if(value != null)
		{
			globalEventProps.Add(propName, value);
		}
	}

	void SetDeviceProperty(string propName, string value)
	{
		if(deviceProperties == null)
		{
			deviceProperties = new Dictionary<string, string>();
		}

		if(value != null)
		{
			deviceProperties.Add(propName, value);
		}
	}

	/// <summary>
	/// Builds a new map for each event: the static globals plus total game time and balances.
	/// Requires globalEventProps to exist, which Initialize ensures.
	/// </summary>
	Dictionary<string, string>  GetGlobalEventProperties()
	{
		// Dynamic global properties
		var playerProps = new OmniataDictionary();

		var user = UserDataManager.Instance.userData;
		playerProps.Add("total_game_time", user.elapsedGameTime.ToString());
		// Reports the previous cached balance and only then refreshes it. If cash was 100 when
		// cached and is now 150, this event sends "100" and the next one sends "150".
		playerProps.Add("hc_balance", _cachedPremium);
		playerProps.Add("sc_balance", _cachedCash);
		_cachedCash = user.cash.ToString();
		_cachedPremium = user.premium.ToString();

		return TTUtils.CombineDictionaries(globalEventProps, playerProps.Dictionary);
	}
	#endregion

	#region Adjust
	/// <summary>
	/// Sends an IapBuy event; usdCost is in cents (299 becomes 2.99 USD). receipt_data is left out
	/// of the callback parameters.
	/// </summary>
	public void TrackAdjustIAPEvent(int usdCost, Dictionary<string, string> parameters = null)
	{
		AdjustEvent adjustEvent = new AdjustEvent(GetAdjustTokenFromEventName("IapBuy"));

		// Custom params
		if(parameters != null)
		{
			foreach (KeyValuePair<string, string> pair in parameters)
			{
				if(pair.Key != "receipt_data")
				{
					adjustEvent.addCallbackParameter(pair.Key, pair.Value);
				}
			}
		}

		adjustEvent.setRevenue(usdCost/100.0, "USD");
		// Every Adjust event in this class adds the Android id as the andi parameter.
		adjustEvent.addCallbackParameter("andi", TTNativeUtils.Instance.GetAndroidId());
		Adjust.trackEvent(adjustEvent);
	}

	public void TrackAdjustEvent(string eventName, Dictionary<string, string> parameters = null)
	{
		Logger.Debug("[Adjust] sending event: " + eventName);

		AdjustEvent adjustEvent = new AdjustEvent(GetAdjustTokenFromEventName(eventName));

		// Custom params
		if(parameters != null)
		{
			foreach (KeyValuePair<string, string> pair in parameters)
			{
				adjustEvent.addCallbackParameter(pair.Key, pair.Value);
			}
		}

		adjustEvent.addCallbackParameter("andi", TTNativeUtils.Instance.GetAndroidId());

		Adjust.trackEvent(adjustEvent);
	}

	/// <summary>
	/// Sends a single value under the fixed key event_name_sub.
	/// </summary>
	public void TrackAdjustEvent(string eventName, string param)
	{
		Logger.Debug("[Adjust] sending event: " + eventName);
		
		AdjustEvent adjustEvent = new AdjustEvent(GetAdjustTokenFromEventName(eventName));
		adjustEvent.addCallbackParameter("event_name_sub", param);
		adjustEvent.addCallbackParameter("andi", TTNativeUtils.Instance.GetAndroidId());

		Adjust.trackEvent(adjustEvent);
	}

	public void TrackAdjustEvent(string eventName, string key, string val)
	{
		Logger.Debug("[Adjust] sending event: " + eventName);

		AdjustEvent adjustEvent = new AdjustEvent(GetAdjustTokenFromEventName(eventName));
		adjustEvent.addCallbackParameter(key, val);
		adjustEvent.addCallbackParameter("andi", TTNativeUtils.Instance.GetAndroidId());

		Adjust.trackEvent(adjustEvent);
	}

	/// <summary>
	/// Resolves to the Android token only; unknown names, or a missing table, fall back to the
	/// CustomEvent Android token.
	/// </summary>
	private string GetAdjustTokenFromEventName(string evtName)
	{
		string token = "ADJUST_ANDROID_TOKEN_CUSTOMEVENT";
		if(_adjustEvents != null && _adjustEvents.ContainsKey(evtName))
		{
			token = _adjustEvents[evtName].androidToken;
		}

		Logger.Debug("Sending Adjust event " + evtName + " as token " + token);
		return token;
	}
	#endregion

	#region Omniata Event Tracking
	/// <summary>
	/// Delivers the event only after a successful launch; otherwise it logs a warning and the event
	/// is lost, not queued.
	/// </summary>
	private void SafeTrackOm(string eventName, Dictionary<string, string> eventParams)
	{	
		if (Omniata.Instance != null && _hasLaunched)
		{
			Omniata.Instance.TrackOm(eventName, eventParams);
			return;
		}

		Logger.Warning("Trying to track om for " + eventName + " when Omniata isn't ready, haslaunched = " + _hasLaunched);
	}

	private void SafeTrackOmLoad(Dictionary<string, string> eventParams)
	{
		if (Omniata.Instance != null && _hasLaunched)
		{
			Omniata.Instance.TrackOmLoad(eventParams);
			return;
		}
		
		Logger.Warning("Trying to trackomload when Omniata isn't ready, haslaunched = "  + _hasLaunched);
	}

	/// <summary>
	/// Same gate as SafeTrackOm, for revenue events.
	/// </summary>
	private void SafeTrackOmRevenue(double total, string currencyCode, Dictionary<string, string> eventParams)
	{
		if (Omniata.Instance != null && _hasLaunched)
		{
			Omniata.Instance.TrackOmRevenue(total, currencyCode, eventParams);
			return;
		}
		Logger.Warning("Trying to track omrevenue when Omniata isn't ready, haslaunched = " + _hasLaunched);
	}
	#endregion
}

/// <summary>
/// Holds one Adjust event's name with its iOS and Android tokens; entries are built in
/// PopulateAdjustTokens.
/// </summary>
public class TTAdjustEvent
{
	public string name;
	public string iosToken;
	public string androidToken;
}

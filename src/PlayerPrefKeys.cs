/// <summary>
/// Holds the fixed string keys under which the game saves local values: audio settings,
/// notification counters, tutorial flags, debug switches, purchase totals and stakes-mode state.
/// Each key is just a shared name, so readers and writers agree only as long as both use these
/// members. Changing a value means any data already saved under the old text is no longer found.
/// </summary>
public static class PlayerPrefKeys
{
    /// <summary>
    /// The keys are static readonly fields, not const, so they cannot appear in switch case labels
    /// or attribute arguments.
    /// </summary>
    public static readonly string FacebookId = "facebookId";
    public static readonly string GameCenterId = "gamecenter.id";
    public static readonly string DeviceId = "device_id";
    public static readonly string SettingMusic = "setting.music";
    public static readonly string SettingSFX = "setting.sfx";
    public static readonly string LoadingTipIndex = "loadingTipIndex";
    public static readonly string CurLocalEnergyNotifIndex = "curLocalEnergyNotifIndex";
    public static readonly string CurTrainingActivityNotifIndex = "curTrainingActivityNotifIndex";
    public static readonly string SnsSubscriptionInfo = "snsSubscriptionInfo";
    public static readonly string SkipFTUE = "skip_ftue";
    public static readonly string SetHorseToMission = "set_horse_to_mission";
    public static readonly string ResetUser = "resetUser";
    public static readonly string WipeData = "wipeData";
    public static readonly string SkipGameplay = "skip_gameplay";
    public static readonly string DebugRace = "debug_race";
    public static readonly string ForceDailyBonus = "force_daily_bonus";
    public static readonly string HasRedeemedDebugGift = "hasRedeemedDebugGift";
    public static readonly string UseOldMap = "useOldMap";
    public static readonly string TotalCashPurchased = "user.total_cash_purchased";
    public static readonly string LearnedStartMechanic = "learnedStartMechanic";
    public static readonly string LearnedWhipMechanic = "learnedWhipMechanic";
    public static readonly string RateVersion = "rateVersion";
    public static readonly string LastEnergyFill = "lastEnergyFill";
    public static readonly string LanguagePref = "user.languagepref";
    public static readonly string FirstTimeEnergyGrant = "firstTimeEnergyGrant";
    public static readonly string IsFirstTimeOfferAvailable = "isFirstTimeOfferAvailable";
    public static readonly string DynamicDifficultyFudge = "dynamicDifficultyFudge";
    public static readonly string DailyBonusNotifIndex = "dailyBonusNotifIndex";
    /// <summary>
    /// Unlike the other values, this one ends in a period, so on its own it is a prefix rather than
    /// a complete key.
    /// </summary>
    public static readonly string UpgradeProgress = "upgrade.progress.";

    // Stakes specific
    public static readonly string CurrentLeaderboardExpirationDateTime = "CurrentLeaderboardExpirationDateTime";
    /// <summary>
    /// In this group each value spells the same text as its member name, but renaming the member
    /// leaves the stored text unchanged.
    /// </summary>
    public static readonly string HasLearnedAboutOnlineStakes = "HasLearnedAboutOnlineStakes";
    public static readonly string HasLeaderboardAwardsPending = "HasLeaderboardAwardsPending";
    public static readonly string NumWagerBuybacksToday = "NumWagerBuybacksToday";
    public static readonly string AllInCooldownTime = "AllInCooldownTime";
    public static readonly string UniqueLocalNotifId = "UniqueLocalNotifId";
    public static readonly string CountryCodeOverride = "CountryCodeOverride";
}

/*
 * Holds the remotely tuned settings that TTRuntime reads from the "runtime_vars" entry with
 * Json.NET's ToObject. A Required.Always member missing from that JSON makes ToObject throw, and
 * TTRuntime catches that and keeps its previous Variables. Required.Default members may be omitted
 * and keep their initializers. The initializers are the values TTRuntime uses when it builds this
 * object with new before any data is parsed.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// Runtime variables we will be adjusting remotely.
/// </summary>
public class TTRuntimeVars {
    // version control
    [JsonProperty(Required=Required.Always)]
    public bool oneUpgradeAtATime;

    // currently uneditable
    [JsonProperty(Required=Required.Always)]
    public int latestAppleVersion;

    /// <summary>
    /// Required.Always: if this key is absent, the whole object fails to deserialize, not just this
    /// field.
    /// </summary>
    [JsonProperty(Required=Required.Always)]
    public int latestAndroidVersion; 

    [JsonProperty(Required=Required.Always)]
    public bool forceUpgradeAppleVersion;

    [JsonProperty(Required=Required.Always)]
    public bool forceUpgradeAndroidVersion;

    // ads and energy stuff

    [JsonProperty(Required=Required.Always)]
    public int maxWatchToEarnPerSession = 12;

    /// <summary>
    /// For Always members, a successful parse takes the value from the JSON, so an initializer like
    /// 10 matters only for the object built with new.
    /// </summary>
    [JsonProperty(Required=Required.Always)]
    public int minBetweenEnergyRecharge = 10;

    // difficulty

    [JsonProperty(Required=Required.Always)]
    public float dynamicDifficultyBump = 2.0f; 
    
    //
    // Derby special stuff
    // 
    [JsonProperty(Required=Required.Always)]
    public string raceDealStartDate = "2016-05-01 00:00:00Z"; 

    /// <summary>
    /// Kept as raw strings. TTRuntime.GetRuntimeDateTime can parse such a string and returns the
    /// supplied fallback when TTDateTime.TryParse fails.
    /// </summary>
    [JsonProperty(Required=Required.Always)]
    public string raceDealEndDate = "2016-05-03 00:00:00Z"; 

    [JsonProperty(Required=Required.Always)]
    public string raceDealRaceId = "derby"; 

    [JsonProperty(Required=Required.Always)]
    public string raceDealRaceName = "DERBY"; 

    //
    // Stakes Race Tuning
    // 
    [JsonProperty(Required=Required.Always)]
    public float stakesCpuBaseAttr1 = 5f; 

    /// <summary>
    /// The four stakes attributes are separate required keys; each must be present in the JSON.
    /// </summary>
    [JsonProperty(Required=Required.Always)]
    public float stakesCpuBaseAttr2 = 5f; 

    [JsonProperty(Required=Required.Always)]
    public float stakesCpuBaseAttr3 = 5f; 

    [JsonProperty(Required=Required.Always)]
    public float stakesCpuBaseAttr4 = 5f; 

    [JsonProperty(Required=Required.Always)]
    public float stakesBaseDifficultyMult = 5f; 

    //
    // Store stuff
    //

    [JsonProperty(Required=Required.Always)]
    public bool shouldShowLowerPriceOffers = true; 

    //switcher to turn on the new map
    [JsonProperty(Required=Required.Always)]
    public bool shouldUseNewMap = true; 

    //
    // Ad Stuff
    // 
    [JsonProperty(Required=Required.Always)]
    public bool enableAdsForEnergy = true; 

    [JsonProperty(Required=Required.Always)]
    public bool enableAdsForMysteryBox = true; 

    [JsonProperty(Required=Required.Always)]
    public bool enableAdsForFoalToAdult = true;

    //
    // Debug
    //
    [JsonProperty(Required=Required.Always)]
    public string debugExperimentName = "offline";

	//
	// Double Cash/Premium Stuff
	// 
	[JsonProperty(Required=Required.Default)]
	public int tapjoyButtonPlacementPremium = 10;
	
	/// <summary>
	/// Required.Default: JSON without this key still parses, and the field keeps 10.
	/// </summary>
	[JsonProperty(Required=Required.Default)]
	public int tapjoyButtonPlacementCash = 10;
	  
    
    //
    // For when we can safely add variables AND THEY ARE NOT REQUIRED! Optional vars that won't break older clients!
    //
    [JsonProperty(Required=Required.Default)]
    public int runtimeDataVersion = 1;


    //
    // Exchange rates
    // 
    [JsonProperty(Required=Required.Always)]
    public float exchangeRateHorsehoesPerDollar = 0.2f;
    
    [JsonProperty(Required=Required.Always)]
    public float exchangeRateCashPerDollar = 560f;
    
    // wager buy-back amount and times per day allowed
	[JsonProperty(Required=Required.Default)]
    public int wagerBuyBackTimesPerDay = 10;
    
	[JsonProperty(Required=Required.Default)]
    public float wagerBuyBackPercentage = 0.5f;
    
	[JsonProperty(Required=Required.Default)]
    public int wagerBuyBackCap = 150000;

	[JsonProperty(Required=Required.Default)]
	public int leaderboardExpirationAwardWaitMinutes = 60;

	[JsonProperty(Required=Required.Default)]
	public bool allInBetsAllowed = true;

	[JsonProperty(Required=Required.Default)]
	public int allInBetCooldownInMinutes = 60;

	[JsonProperty(Required=Required.Default)]
	public int allInBetPremiumCost = 10;

	/// <summary>
	/// Unsigned, so this value can exceed the int maximum of 2,147,483,647, up to 4,294,967,295.
	/// </summary>
	[JsonProperty(Required=Required.Default)]
	public uint allInBetCap = 10000000;

	/// <summary>
	/// Optional like the other Default members, so data without this key keeps true.
	/// </summary>
	[JsonProperty(Required=Required.Default)]
	public bool allInBetsAllowedVersionTwo = true;
}  

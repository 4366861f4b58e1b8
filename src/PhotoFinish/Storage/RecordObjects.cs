using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

#region AWS Storage

/// <summary>
/// Fields are nullable so that a value missing from the JSON deserializes as null rather than 0 or
/// false.
/// </summary>
public class HorseRecord
{
    public string name;
    public string jockeyname;
    /// <summary>
    /// The legacy PlayerPrefs loader never fills attr5.
    /// </summary>
    public float? attr1, attr2, attr3, attr4, attr5;     // max attributes
    public float? minAttr1, minAttr2, minAttr3, minAttr4;
    public int? number;

    // strings that get converted to enums
    public string jockeycolor, horsecolor, jockeyskin, mane, tail, breed;

    // switch to Horse.Tier when in proper
    public int? tier;

    // converted to Horse.LifeStage
    public string lifeStage;        // prenatal, unborn, infant, adult
    /// <summary>
    /// Both dates are null for horses reset in locked regions, and are filled from the install date
    /// for adult horses that lacked them.
    /// </summary>
    public string bornDate;         // info for adult horses
    public string adultDate;        // info for adult horses

    // horsegen when available
    public int? maxForm;

    public bool? completedSecretTrainingOne;
    public bool? completedSecretTrainingTwo;
    public int? totalTrainingSessions;

    // hybrid appearance
    public string hybridtextureone;
    public string hybridtexturetwo;
    public string hybridcolormodstring;
    public float? hybridblendamount;

    // horse genetics
    public Dictionary<string, Int32> upgradeLevelIndexes;
    /// <summary>
    /// Holds race counts, earnings and best times for one horse.
    /// </summary>
    public HorseStatsRecord stats;
}

// now these values... they're all nullable
public class HorseStatsRecord
{
    public int? starts;
    public int? firsts;
    public int? seconds;
    public int? thirds;
    public int? totalEarnings;
    public float? fastestSprint;
    public float? fastestFull;
    public int? horseValue;

    // fixed stat
    public int? majorRacesWon;
    public int? championshipRacesWon;
}

public class LocalizationRecord
{
	// localization
	public string language;        // language ENUM value
}

/// <summary>
/// The PlayerPrefs loader leaves trainingManager null.
/// </summary>
public class MainRecord
{
    public UserRecord user;
    public UserHorseManagerRecord horseManagerRecord;
    public RegionDataManagerRecord regionDataManagerRecord;
    public LocalizationRecord localization;
    public UpgradeManagerRecord upgradeManager;
    public TrainingManagerRecord trainingManager;
}

public class RegionDataManagerRecord
{
    public Int32? currentRegionIdx;

    /// <summary>
    /// Keyed by region index starting at 1, matching the horse dictionary.
    /// </summary>
    public Dictionary<int, RegionRecord> regions;
}

public class RegionRecord
{
    public Int32? index;
    public Int32? curIdxAmateur;
    public Int32? curIdxMajor;
    public Int32? curIdxTraining;
    public Int32? curIdxFTUE;
    public Int32? curIdxChampionship;

    /// <summary>
    /// A null isLocked is not treated as locked when horses are loaded.
    /// </summary>
    public bool? isLocked;

    // player has seen the popup saying we got him out of the defeated state
    public bool? sawDefeatedPopup;

    // for breeding unlocks
    public bool? sawBreedingPopup;

	// for championship mode unlocks
	public bool? sawChampionshipUnlockedPopup;
}

public class TrainingActivityRecord
{
    // json serializes this way instead of in a non-readable format
    public string completionDate;

    // training state
    public string state;

	// stat rewards from the training
	public float[] rewards;
}

public class TrainingManagerRecord
{
    public Dictionary<string, TrainingActivityRecord> inProgressTraining;
}

public class UpgradeManagerRecord
{
    // for legacy saving only
    [Obsolete("use inProgressUpgrades2")]
    public Dictionary<string, UpgradeRecord> inProgressUpgrades;
    
    // call this going forward
    public List<UpgradeRecord> inProgressUpgrades2;
}

public class UpgradeRecord
{
    public int? tier;
    public string category;

    // json serializes this way instead of in a non-readable format
    public string completionDate;
}

public class UserHorseManagerRecord
{
    public int? activeHorseTier;

    // horse
    public Dictionary<int, HorseRecord> horses;
}

public class UserRecord
{
    public string deviceId;

    // facebook
    public string facebookId, firstName, lastName, nickName, profilePicUrl, gender, email;
    /// <summary>
    /// A nullable int, so that null (age not saved) stays distinct from an age of 0.
    /// </summary>
    public int? age;

    // account
    public uint? cash, cascading;
    public int? premium, freeSpins;       // formerly gems
    public int? energy;
    public int? xp;
    public int? totalCashPurchased, totalPremiumPurchased, highestIAPSpend, totalIAPSpend;      // lifetime spends and highest
    public string installDate, lastBonusDate;
    public int? totalMissions;

    // app identification
    public string parseObjectId;

    // old save data but still applicable
    public string ownedJockeyParts, equippedJockeyParts;
    public int? ftuePhaseIndex;
    public bool? gotFreeFacebookStuff;
    public bool? learnedStartMechanic;      // no need to learn a mechanic twice
    public bool? learnedWhipMechanic;
    public string rateVersion;      // to rate each game version one time
    public string lastEnergyFill;       // last time we granted 1 energy (name is wrong)
    public float? elapsedGameTime;      // cumulative gametime measurement

    // offers
    public bool? firstTimeEnergyGrant;
    public bool? isFirstTimeOfferAvailable;
    public bool? isFirstTimeEnergyBundleAvailable;

    // needed for IAP regions
    public bool? isNewUser;

    // android permissions
    public bool? hasDeniedAndroidPermissions;

    // targeted IAP offers
    public int? latestTargetedOfferTier;

    public float? dynamicDifficultyFudge;

    public int? dailyBonusNotifIndex;

    // crowns for the championship
    public int? raceCrowns;

    public string lastCrownBoxClaimDate;

    public List<string> purchasedHorseTextures;
    public List<string> unlockedHorseTextures;

    public bool? hasSeenChampionshipModeBootPopup;

	public int? consecutiveDaysPlayed;
	public int? adsWatchedToday;
	public int? wagerAttempts;
	public int? winStreak;
	
	public int? prenatal;

    // redeemed codes
    public List<string> usedCodes;
}
#endregion

#region Unity Storage

namespace PhotoFinish.Storage
{
    /// <summary>
    /// The three ARNs of one SNS subscription, stored together as JSON under
    /// PlayerPrefKeys.SnsSubscriptionInfo.
    /// </summary>
    public class SubscriptionRecord
    {
        public string endpointArn;
        public string topicArn;
        public string subscriptionArn;
    }

    public class SubscriptionRecords
    {
        /// <summary>
        /// Drops every record with this subscription ARN and rewrites the list even when nothing
        /// matched.
        /// </summary>
        public static void Remove(string subscriptionArn)
        {
            List<SubscriptionRecord> records = Get();
            List<SubscriptionRecord> updatedRecords = new List<SubscriptionRecord>();
            foreach (SubscriptionRecord record in records)
            {
                if (record.subscriptionArn != subscriptionArn)
                {
                    updatedRecords.Add(record);
                }
            }

            Set(updatedRecords);
        }

        /// <summary>
        /// There is no duplicate check, so adding the same ARN twice stores two records. Remove
        /// drops both.
        /// </summary>
        public static void Add(string endpointArn, string topicArn, string subscriptionArn)
        {
            SubscriptionRecord record = new SubscriptionRecord
            {
                endpointArn = endpointArn,
                topicArn = topicArn,
                subscriptionArn = subscriptionArn
            };

            List<SubscriptionRecord> records = Get();
            records.Add(record);
            Set(records);
        }

        /// <summary>
        /// Returns a fresh list each call: empty when the key is missing or the JSON is "null".
        /// Changes persist only through Set.
        /// </summary>
        public static List<SubscriptionRecord> Get()
        {
            List<SubscriptionRecord> records = null;
            if (PlayerPrefs.HasKey(PlayerPrefKeys.SnsSubscriptionInfo))
            {
                string rawJson = PlayerPrefs.GetString(PlayerPrefKeys.SnsSubscriptionInfo);
                Logger.Debug("Loading subscription records: " + rawJson);
                records = JsonConvert.DeserializeObject<List<SubscriptionRecord>>(rawJson);
            }

            if (records == null)
            {
                records = new List<SubscriptionRecord>();
            }

            return records;
        }

        private static void Set(List<SubscriptionRecord> records)
        {
            // The whole list is rewritten on every change.
            string rawJson = JsonConvert.SerializeObject(records);
            Logger.Debug("Saving subscription records: " + rawJson);
            PlayerPrefs.SetString(PlayerPrefKeys.SnsSubscriptionInfo, rawJson);
        }
    }
}
#endregion

/*
 * Tracks timed upgrades and applies them when their timers finish. At Start it scans every tier's
 * upgrades, resolves any already complete, and starts a one-second polling coroutine for each
 * still running. It then applies upgrade time overrides from local and later downloaded dynamic
 * data. BeginUpgrade starts an upgrade together with its poller. When a poller finds its upgrade
 * complete, it marks it finished, and RaiseUpgradeFinished adds that upgrade's attribute boosts to
 * the tier's horse, advances the level, records the spend for analytics and fires
 * OnTimedUpgradeFinished.
 */
using UnityEngine;
using System.Collections;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System;

public class TimedUpgradeManager : MonoBehaviour
{
    #region INSTANCE
    public static TimedUpgradeManager Instance; 
    #endregion

    #region EVENTS
    public delegate void TimedUpgradeFinishedHandler(int tier, string category);
    /// <summary>
    /// Static, so subscribers stay attached across instances.
    /// </summary>
    public static event TimedUpgradeFinishedHandler OnTimedUpgradeFinished; 
    #endregion

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // Upgrades already complete at startup are applied immediately inside this scan and get no
        // poller.
        CheckForAllUpgradesInProgress();
        OnDataDownloaded(TTDynamicData.GetLocalDynamicData());
        TTDynamicData.OnDataDownloaded += OnDataDownloaded;
    }

    // Clean up any bound leftovers
    void OnDestroy()
    {
        TTDynamicData.OnDataDownloaded -= OnDataDownloaded;
    }

    void OnDataDownloaded(Dictionary<string, JObject> friendlyDictionary)
    {
        if (friendlyDictionary.ContainsKey("upgrade_time_overrides"))
        {
            Logger.Info("OnDataDownloaded ... found upgrade_time_overrides", "cyan");
            try
            {
                Dictionary<string, DynamicUpgradeTimeOverride> tempDict = friendlyDictionary["upgrade_time_overrides"].ToObject<Dictionary<string, DynamicUpgradeTimeOverride>>();

                // Overrides are pushed into UpgradeManager; the dictionary itself is not kept.
                UpdateUpgradeDetailsFromDict(tempDict);
            }
            catch (Exception e)
            {
                Logger.Exception(e);
            }
        }
        else
        {
            Logger.Warning("No upgrade_time_overrides found.");
        }
    }

    //this should be called by each tier to update their values based off newer omniata data
    public void UpdateUpgradeDetailsFromDict(Dictionary<string, DynamicUpgradeTimeOverride> upgradeList)
    {
        if (upgradeList != null && upgradeList.Count > 0)
        {
            UpgradeManager uMan = UpgradeManager.Instance;
            foreach (KeyValuePair<string, DynamicUpgradeTimeOverride> keyPair in upgradeList)
            {
                if (uMan != null)
                {
                    // tierX_upgradeY_levelZ
                    string potentialID = keyPair.Key;
                    // Keys take the form tier1_upgrade2_level3; a key that does not split into
                    // exactly three parts is skipped without a warning.
                    string[] numericalValuesString = potentialID.Split('_');

                    if (numericalValuesString.Length == 3)
                    {
                        int tier = -1;
                        int category = -1;
                        int level = -1;
                        int time = -1;

                        // Example: "tier1_upgrade2_level3" gives tier 1, category 2 and level 3;
                        // Replace removes every occurrence of the prefix text, not only a leading
                        // one.
                        string checkString1 = numericalValuesString[0].Replace("tier", string.Empty);
                        string checkString2 = numericalValuesString[1].Replace("upgrade", string.Empty);
                        string checkString3 = numericalValuesString[2].Replace("level", string.Empty);

                        bool success1 = int.TryParse(checkString1, out tier);
                        bool success2 = int.TryParse(checkString2, out category);
                        bool success3 = int.TryParse(checkString3, out level);

                        if (success1 && success2 && success3)
                        {

                            DynamicUpgradeTimeOverride tempValue = keyPair.Value;
                            if (tempValue != null)
                            {
                                //if no time is given, do nothing
                                if (tempValue.time != null)
                                {
                                    // A null time leaves the upgrade's existing time unchanged;
                                    // the value is passed through as given.
                                    time = tempValue.time.Value;
                                    uMan.ChangeTimeOnTimedUpgrade(tier, category, level, time);
                                }
                            }
                        }
                        else
                        {
                            Logger.Warning("Failed to parse upgrade id for - " + potentialID);
                        }
                    }
                }
                else
                {
                    // Logged once per key when UpgradeManager.Instance is null, and no override is
                    // applied.
                    Logger.Warning("Error parsing timed upgrade - " + keyPair.Key.ToString());
                }
            }
        }
    }

    public bool AreAnyUpgradesInProgress()
    {
        bool anyInProgress = false;
        // Tiers run from 1 through MAX_REGIONS inclusive.
        for (int i = 1; i <= RegionDataManager.Instance.MAX_REGIONS; i++)
        {
            List<string> upgradeListByTier = UpgradeManager.Instance.GetUpgradesList(i);

            foreach (string curUpgrade in upgradeListByTier)
            {
                // The |= keeps checking every remaining upgrade even after one is found in
                // progress.
                anyInProgress |= UpgradeManager.IsUpgradeInProgress(i, curUpgrade);
            }
        }
        return anyInProgress;
    }

    public void BeginUpgrade(Upgrade upgrade)
    {
        UpgradeManager.BeginUpgrade(upgrade);
        // A second poller for the same upgrade does not apply it twice, because after
        // MarkUpgradeFinished the in-progress check returns true without raising again.
        StartCoroutine(ListenForUpgradeFinish(upgrade.tier, upgrade.category));
    }

    private void CheckForAllUpgradesInProgress()
    {
        for (int i = 1; i <= RegionDataManager.Instance.MAX_REGIONS; i++)
        {
            List<string> upgradeListByTier = UpgradeManager.Instance.GetUpgradesList(i);

            foreach (string curUpgrade in upgradeListByTier)
            {
                StartProcessingForUpgrade(i, curUpgrade);
            }
        }
    }

    private void StartProcessingForUpgrade(int tier, string category)
    {
        // Upgrades not in progress are skipped, and those already complete are resolved
        // synchronously inside CheckIfUpgradeFinished.
        if (UpgradeManager.IsUpgradeInProgress(tier, category))
        {
            if (!CheckIfUpgradeFinished(tier, category))
            {
                StartCoroutine(ListenForUpgradeFinish(tier, category));
            }
        }
    }

    private bool CheckIfUpgradeFinished(int tier, string category)
    {
        bool upgradeFinished = false;

        if (!UpgradeManager.IsUpgradeInProgress(tier, category))
        {
            upgradeFinished = true;
        }
        else
        {
            if (UpgradeManager.IsUpgradeComplete(tier, category))
            {
                // Marking the upgrade finished before raising sends later checks down the
                // not-in-progress branch, so the boosts are applied once.
                UpgradeManager.MarkUpgradeFinished(tier, category);
                RaiseUpgradeFinished(tier, category, true);
                upgradeFinished = true;
            }
        }

        return upgradeFinished;
    }

    private IEnumerator ListenForUpgradeFinish(int tier, string category)
    {
        while (true)
        {
            if (CheckIfUpgradeFinished(tier, category))
            {
                break;
            }
            yield return new WaitForSeconds(1.0f);
        }
    }

    public static void RaiseUpgradeFinished(int tier, string category, bool whileAway = false)
    {
        //Get the upgrade cards
        Upgrade upgrade = UpgradeManager.Instance.GetNextUpgrade(tier, category);
        // GetNextUpgrade is read before AdvanceUpgradeLevel, so the boosts and costs come from the
        // upgrade returned before the level moves on.
        if (upgrade != null) //they should be existing
        {
            Logger.Info(string.Format("Processing timed upgrade [{0},{1},{2}]", upgrade.tier, upgrade.category, upgrade.level), "cyan");
            Horse horse = UserHorseManager.GetHorseByTier(upgrade.tier);
            // Boosts are added to the horse's current attributes, so each call stacks them once
            // more.
            horse.attr1 += upgrade.boost_attr1;
            horse.attr2 += upgrade.boost_attr2;
            horse.attr3 += upgrade.boost_attr3;
            horse.attr4 += upgrade.boost_attr4;

            //Actually update the upgrade level
            UpgradeManager.Instance.AdvanceUpgradeLevel(upgrade.tier, upgrade.category);

            // The spend is recorded as premium when a premium cost exists and as cash otherwise,
            // never both.
            if (upgrade.cost_premium > 0)
            {
                TTAnalyticsManager.Instance.TrackResourceEvent("sink", "premium", upgrade.cost_premium, "Upgrade", upgrade.name + upgrade.level);
            }
            else
            {
                TTAnalyticsManager.Instance.TrackResourceEvent("sink", "cash", upgrade.cost_cash, "Upgrade", upgrade.name + upgrade.level);
            }
        }
        else
        {
            Logger.Error(string.Format("RaiseUpgradeFinished on an invalid upgrade: [{0},{1}]", tier, category));
        }
        // The event fires even when the upgrade lookup failed.
        if (OnTimedUpgradeFinished != null)
        {
            Logger.Debug("*** OnTimedUpgradeFinished - whileaway=" + whileAway);
            OnTimedUpgradeFinished(tier, category);
        }
    }
}

/// <summary>
/// Deserialized from each upgrade_time_overrides entry; time is nullable, so a missing value means
/// no change.
/// </summary>
public class DynamicUpgradeTimeOverride
{
    /// <summary>
    /// Required.Default lets time be missing or null without a serialization error.
    /// </summary>
    [JsonProperty(Required = Newtonsoft.Json.Required.Default)]
    public int? time;
}

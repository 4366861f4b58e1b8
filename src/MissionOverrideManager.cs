/*
 * Applies mission reward overrides from dynamic data to the region mission tables. Awake runs the
 * handler once on the locally stored data and then subscribes, so each later download applies the
 * overrides again. Each key names a tier, a mission type and a race index, and its integer value
 * becomes that mission's reward. Keys that fail to parse and unknown tiers are skipped with a
 * warning; missing race indices are skipped without one.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class MissionOverrideManager : MonoBehaviour {

    public static MissionOverrideManager Instance;

    void Awake() {
        Instance = this;

        OnDataDownloaded(TTDynamicData.GetLocalDynamicData());

        TTDynamicData.OnDataDownloaded += OnDataDownloaded;
    }

    void OnDestroy() {
        TTDynamicData.OnDataDownloaded -= OnDataDownloaded;
    }

    void OnDataDownloaded(Dictionary<string, JObject> friendlyDictionary) {
        if(friendlyDictionary.ContainsKey("mission_reward_overrides")) {
            Logger.Info("OnDataDownloaded ... found mission_reward_overrides", "cyan");
            
            try {
                var missionRewardOverrides = friendlyDictionary["mission_reward_overrides"];
                // The section must deserialize to string keys with int values; any other shape
                // throws, and the catch logs it before any mission is changed.
                var missionList = missionRewardOverrides.ToObject<Dictionary<string, int>>();
                
                UpdateMissionDetailsFromDict(missionList);
            }
            catch(Exception e) {
                Logger.Exception(e);
            }
        }
        else {
            Logger.Warning("No mission_reward_overrides found.");
        }
    }

    public void UpdateMissionDetailsFromDict(Dictionary<string, int> missionList) {

        RegionDataManager rdm = RegionDataManager.Instance;

        // Nothing happens if the list is empty or RegionDataManager has no instance yet.
        if(missionList != null && missionList.Count > 0 && rdm != null) {
            foreach(var missionPair in missionList) {
                string key = missionPair.Key;
                int value = missionPair.Value;

                // A key must split into exactly three parts: for example, "tier2_X_race3" gives
                // tier 2, type X and race 3 once the "tier" and "race" prefixes are removed.
                string[] keyParts = key.Split('_');

                if(keyParts.Length == 3) {
                    int tier = -1;
                    int race = -1;

                    string tierStr = keyParts[0].Replace("tier", string.Empty);
                    string raceTypeStr = keyParts[1];
                    string raceStr = keyParts[2].Replace("race", string.Empty);

                    bool successTierStr = int.TryParse(tierStr, out tier);
                    bool successRaceTypeStr = RaceType.IsStringRaceType(raceTypeStr);
                    bool successRaceStr = int.TryParse(raceStr, out race);

                    if(successTierStr && successRaceTypeStr && successRaceStr) {
                        RegionData regionData = rdm.GetRegionDataForTier(tier);

                        if(regionData != null) {
                            // The type part chooses the dictionary, and onlinestakes keys update
                            // TrainingMissions. A type that passes IsStringRaceType but matches no
                            // case changes nothing.
                            switch(raceTypeStr) {
                                case TTMissionTypes.championship:
                                    SafelyModifyMission(regionData.ChampionshipMissions, race, value);
                                    break;
                                case TTMissionTypes.circuit:
                                    SafelyModifyMission(regionData.AmateurMissions, race, value);
                                    break;
                                case TTMissionTypes.ftue:
                                    SafelyModifyMission(regionData.FTUEMissions, race, value);
                                    break;
                                case TTMissionTypes.major:
                                    SafelyModifyMission(regionData.MajorMissions, race, value);
                                    break;
                                case TTMissionTypes.onlinestakes:
                                    SafelyModifyMission(regionData.TrainingMissions, race, value);
                                    break;
                            }

                        }
                        else {
                            Logger.Warning("No region data found for tier " + tier);
                        }

                    }
                    else {
                        Logger.Warning("Failed to parse mission id - "+key);
                    }
                }
                else {
                    Logger.Warning("Error parsing mission override - " + missionPair.Key.ToString());
                }


            }
        }

    }

    /// <summary>
    /// Only an existing race index is updated: the stored entry is read, its reward is set to the
    /// amount cast to uint, and it is stored back under the same key. Absent indices are ignored.
    /// </summary>
    void SafelyModifyMission(Dictionary<int, Mission> dictionary, int raceIdx, int amount) {
        Mission m = new Mission();

        if(dictionary.ContainsKey(raceIdx)) {
            m = dictionary[raceIdx];

            m.reward = (uint)amount;
            dictionary[raceIdx] = m;
        }

    }

}

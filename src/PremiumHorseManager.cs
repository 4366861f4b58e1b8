/*
 * Loads premium horse skin definitions from the "premium_horses" dynamic data section and answers
 * queries about them. Start applies the locally stored data, and each later download replaces the
 * dictionary. A horse's rarity integer is a draw weight, with smaller numbers being rarer. It is
 * summed into cumulative keys for weighted texture draws and bucketed into PremiumHorseRarity
 * tiers for tier-based picks and colours.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class PremiumHorse {
    /// <summary>
    /// Required.Always makes deserialization throw if the field is missing, and OnDataDownloaded
    /// catches and logs that.
    /// </summary>
    [JsonProperty(Required = Required.Always)]
    public int rarity;
    [JsonProperty(Required = Required.Always)]
    public int unlockCost;
    [JsonProperty(Required = Required.Always)]
    public int costCash;
    [JsonProperty(Required = Required.Always)]
    public int costPremium;

    [JsonProperty(Required = Required.Default)]
    public string description;

    // this is just a container for the setup, not part of the data
    public string id;
}

public class PremiumHorseManager : MonoBehaviour {

    public static PremiumHorseManager Instance;

	private Dictionary<string, PremiumHorse> _premiumHorses;
	private Dictionary<int, string> _premiumHorseTextureNamesByRarity;
	private int _maxRareTextureIndex;

	void Awake() {
		Instance = this;
	}

	void Start() {
        OnDataDownloaded(TTDynamicData.GetLocalDynamicData());

        TTDynamicData.OnDataDownloaded += OnDataDownloaded;
	}

    void OnDestroy() {
        TTDynamicData.OnDataDownloaded -= OnDataDownloaded;
    }

    void OnDataDownloaded(Dictionary<string, JObject> friendlyDictionary) {
        Logger.Info("OnDataDownloaded ...", "cyan");
        
        if(friendlyDictionary.ContainsKey("premium_horses")) {
            Logger.Info("OnDataDownloaded ... found premium_horses", "cyan");
            
            try {
                var specialHorses = friendlyDictionary["premium_horses"];
                _premiumHorses = specialHorses.ToObject<Dictionary<string, PremiumHorse>>();

                foreach(var horse in _premiumHorses) {
                    // id is not in the JSON, so it is copied from each dictionary key.
                    horse.Value.id = horse.Key;
                }

                GenerateHorseTextureRarityDictionary();
            }
            catch(Exception e) {
                Logger.Exception(e);
            }
        }
        else {
            Logger.Warning("No premium_horses found.");
        }
    }

	private void GenerateHorseTextureRarityDictionary() {
		if(_premiumHorses != null) {
			_maxRareTextureIndex = 0;
			_premiumHorseTextureNamesByRarity = new Dictionary<int, string>();
			foreach(var kvp in _premiumHorses) {
				// Keys are running totals, so rarities 100, 20 and 5 give keys 100, 120 and 125,
				// and _maxRareTextureIndex ends at 125. A horse with rarity 0 repeats a key and
				// makes Add throw, which the caller's catch logs.
				_maxRareTextureIndex += kvp.Value.rarity;
				_premiumHorseTextureNamesByRarity.Add(_maxRareTextureIndex, kvp.Key);
			}
		}
		else {
			Logger.Error("NO PREMIUM HORSE TEXTURES FOUND");
		}
	}

    public List<string> GetPremiumHorseTextureNames() {
        List<string> retvals = new List<string>();
        if(_premiumHorses != null) {
            foreach(KeyValuePair<string, PremiumHorse> kvp in _premiumHorses) {
                Logger.Info(kvp.Key, "cyan");
                retvals.Add(kvp.Key);
            }
        }
        return retvals;
    }

    /// <summary>
    /// id is set again from the key on each horse before it is returned.
    /// </summary>
    public List<PremiumHorse> GetPremiumHorseTextures() {
        List<PremiumHorse> retvals = new List<PremiumHorse>();
        if(_premiumHorses != null) {
            foreach(KeyValuePair<string,PremiumHorse> kvp in _premiumHorses) {
                var premiumHorse = kvp.Value;
                premiumHorse.id = kvp.Key;
                retvals.Add(premiumHorse);
            }
        }
        return retvals;
    }

    public int GetNumberOfPremiumHorseTextures() {
        int retVal = 0;
        if(_premiumHorses != null) {
            retVal = _premiumHorses.Count;
        }
        return retVal;
    }

    public PremiumHorse GetPremiumHorseFromId(string name) {
        if(_premiumHorses != null && _premiumHorses.ContainsKey(name)) {
            PremiumHorse ph = _premiumHorses[name];
            // Returns the stored instance, so callers share it with the dictionary.
            ph.id = name;
            return ph;
        } else {
            Logger.Error("Didn't find GetPremiumHorseFromName:: "+name);
        }
        return null;
    }

	public Color GetColorFromRarity(PremiumHorseRarity rarity) {
		Color retVal = Color.white;

		// Each tier maps to a fixed RGB colour, and any other value stays white.
		switch(rarity) {
			case PremiumHorseRarity.VERY_COMMON:
				retVal = UIUtils.GetSpriteColorFromRGB(86, 181, 222);
				break;
			case PremiumHorseRarity.COMMON:
				retVal = UIUtils.GetSpriteColorFromRGB(0, 88, 119);
				break;
			case PremiumHorseRarity.UNCOMMON:
				retVal = UIUtils.GetSpriteColorFromRGB(159, 227, 104);
				break;
			case PremiumHorseRarity.SPECIAL:
				retVal = UIUtils.GetSpriteColorFromRGB(255, 224, 110);
				break;
			case PremiumHorseRarity.RARE:
				retVal = UIUtils.GetSpriteColorFromRGB(255, 167, 74);
				break;
			case PremiumHorseRarity.VERY_RARE:
				retVal = UIUtils.GetSpriteColorFromRGB(253, 89, 95);
				break;
			case PremiumHorseRarity.EPIC:
				retVal = UIUtils.GetSpriteColorFromRGB(157, 69, 181);
				break;
		}

		return retVal;
	}

    public PremiumHorseRarity GetRarityFromPremiumHorse(PremiumHorse ph) {
        PremiumHorseRarity retVal = PremiumHorseRarity.VERY_COMMON;

        // Thresholds are inclusive upper bounds: 15 is above 10 and at most 20, so it is RARE,
        // while anything above 250 is VERY_COMMON.
        if(ph.rarity <= 2) {
            retVal = PremiumHorseRarity.EPIC;
        } else if(ph.rarity <= 10) {
            retVal = PremiumHorseRarity.VERY_RARE;
        } else if(ph.rarity <= 20) {
            retVal = PremiumHorseRarity.RARE;
        } else if(ph.rarity <= 40) {
            retVal = PremiumHorseRarity.SPECIAL;
        } else if(ph.rarity <= 80) {
            retVal = PremiumHorseRarity.UNCOMMON;
        } else if(ph.rarity <= 250) {
            retVal = PremiumHorseRarity.COMMON;
        } else {
            retVal = PremiumHorseRarity.VERY_COMMON;
        }

        return retVal;
    }

    /// <summary>
    /// Collects every horse in the requested tier, skipping ones the user has unlocked when
    /// onlyGetLockedHorses is true. It returns one at random, or null when none qualify or no data
    /// is loaded.
    /// </summary>
    public PremiumHorse GetRandomHorseOfRarity(PremiumHorseRarity rarity, bool onlyGetLockedHorses = false) {

        List<PremiumHorse> options = new List<PremiumHorse>();
        PremiumHorse retVal = null;

        if(_premiumHorses != null && _premiumHorses.Count > 0) {
            foreach(KeyValuePair<string, PremiumHorse> kvp in _premiumHorses) {
                PremiumHorse ph = kvp.Value;
                if(this.GetRarityFromPremiumHorse(ph) == rarity) {
                    if(onlyGetLockedHorses) {
                        if(!UserDataManager.Instance.userData.unlockedHorseTextures.Contains(ph.id)) {
                            options.Add(ph);
                        }
                    }
                    else {
                        options.Add(ph);
                    }
                }
            }

            // pick a random one from that rarity
            int randPick = UnityEngine.Random.Range(0, options.Count);
            if(options.Count > 0)
                retVal = options[randPick];
        }

        return retVal;
    }

    public List<string> GetListOfUnlockedHorseTextureNames() {
        List<string> retVal = new List<string>();

        if(_premiumHorses != null) {
            foreach(KeyValuePair<string, PremiumHorse> kvp in _premiumHorses) {
                // Horses with an unlock cost of zero or less count as unlocked without being
                // owned.
                if(UserDataManager.Instance.userData.unlockedHorseTextures.Contains(kvp.Key) || kvp.Value.unlockCost <= 0) {
                    retVal.Add(kvp.Key);
                }
            }
        }

        return retVal;
    }

	public string GetRandomPremiumHorseTexture() {
		// Returned unchanged when the weight table was never built.
		string retval = "Horse_Zebra_White";
		if(_premiumHorseTextureNamesByRarity != null) {
			string msg = string.Empty;
			foreach(var kvp in _premiumHorseTextureNamesByRarity) {
				msg += "[" + kvp.Key + "] " + kvp.Value + "\n";
			}
			Logger.Debug(msg);
			// With a total of 125, a roll of 110 is below 120 but not below 100, so the second
			// horse is picked; larger rarity values are picked more often.
			int rand = UnityEngine.Random.Range(0, _maxRareTextureIndex);
			foreach(var kvp in _premiumHorseTextureNamesByRarity) {
				if(rand < kvp.Key) {
					Logger.Info(rand + "  rolled --  GOT THIS ONE -> " + kvp.Value, "cyan");
					retval = kvp.Value;
					break;
				}
			}
		}
		else {
			Logger.Error("Oh no, no premium horse texture");
		}
		return retval;
	}
}

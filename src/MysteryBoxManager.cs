/*
 * Loads mystery box definitions from a tilde-separated text asset and draws boxes at random by
 * weight within a class. A box can hold cash, premium currency and a premium horse skin. The
 * skin's rarity is rolled from the box class, and a horse the user has not unlocked is chosen
 * through PremiumHorseManager, once at load and again each time a box is drawn. The class also
 * tracks the daily crown box cooldown from the user's last claim date and rolls the class shown by
 * the HUD spinner.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class MysteryBoxManager : MonoBehaviour {

    public static int MAX_CROWNS = 10;

    public static MysteryBoxManager Instance;
	private List<MysteryBox> _mysteryBoxDefinitions;

	void Awake() {
        Instance = this;
		_mysteryBoxDefinitions = new List<MysteryBox>();
	}

	void Start() {
		LoadMysteryBoxData();
	}

    void Update() {
        
    }

    public int GetSecondsUntilCrownBoxAvailable() {
        int retVal = -1;

        var timePassed = (TTDateTime.Now - UserDataManager.Instance.userData.lastCrownBoxClaimDate);

        int secondsOfCooldown = ((int) TimeSpan.FromDays(1).TotalSeconds);

        // The cooldown is one day, or 86400 seconds. After 3600 seconds it returns 82800, and once
        // a full day has passed it returns -1.
        if(timePassed.TotalSeconds < secondsOfCooldown) {
            retVal = secondsOfCooldown - Convert.ToInt32(timePassed.TotalSeconds);
        }

        return retVal;
    }

    // NOTE: we ADD to what gets subtracted, so use NEGATIVE
    public void ReduceMysteryBoxTimer(int secs) {
        var newTime = UserDataManager.Instance.userData.lastCrownBoxClaimDate;
        // The claim date moves back by secs, so a secs of 600 cuts the remaining cooldown by 600
        // seconds, while a negative value lengthens it.
        newTime = newTime.AddSeconds(-secs);
        UserDataManager.Instance.userData.lastCrownBoxClaimDate = newTime;
    }

	private void LoadMysteryBoxData() {
		string[] lines = TextAssetManager.Instance.MYSTERYBOX_DATA.text.Split("\n"[0]);
		foreach(string line in lines) {
			string[] cols = line.Split('~');
			// Column 8 is read, so lines with fewer than nine columns, such as blank lines, are
			// skipped.
			if(cols.Length > 8) {
				MysteryBox newBox = CreateMysteryBoxFromLine(cols);
				_mysteryBoxDefinitions.Add(newBox);
			}
		}
	}

	private MysteryBox CreateMysteryBoxFromLine(string[] line) {

		// Columns are read as follows: 0 is the id, 1 the class, 2 and 3 the cash amount and
		// sprite, 4 and 5 the premium amount and sprite, 6 the weight, and a non-empty column 8
		// asks for a horse skin.
		MysteryBox newBox = new MysteryBox();
		newBox.CollectibleRewards = new List<CollectibleReward>();
		newBox.Id = line[0];
		newBox.Class = GetClassFromString(line[1]);

		if(line[2] != string.Empty) {
			CollectibleReward add = new CollectibleReward();
			add.Amount = Helpers.IntFromString(line[2]);
			Collectible newitem = new Collectible();
			newitem.ItemType = CollectibleType.Cash;
			newitem.SpriteName = line[3];
			add.Item = newitem;
			newBox.CollectibleRewards.Add(add);
		}
		if(line[4] != string.Empty) {
			CollectibleReward add = new CollectibleReward();
			add.Amount = Helpers.IntFromString(line[4]);
			Collectible newitem = new Collectible();
			newitem.ItemType = CollectibleType.Premium;
			newitem.SpriteName = line[5];
			add.Item = newitem;
			newBox.CollectibleRewards.Add(add);
		}

        if(!String.IsNullOrEmpty(line[8])) {
            PremiumHorseRarity rarity = ConvertCollectibleClassToHorseRarity(newBox.Class);

            // give me a random horse of the RARITY specified, overwriting argument
            PremiumHorse horseSkin = PremiumHorseManager.Instance.GetRandomHorseOfRarity(rarity, true);

            // If PremiumHorseManager has no data yet, or the user owns every horse of the rolled
            // rarity, no skin reward is added. GetBoxFromClass cannot add one later, because it
            // only rerolls existing skin rewards.
            if(horseSkin != null) {
                CollectibleReward add = new CollectibleReward();
                add.Amount = 1;
                Collectible newitem = new Collectible();
                newitem.ItemType = CollectibleType.HorseSkin;
                newitem.SpriteName = horseSkin.id;
                newitem.HorseSkin = horseSkin;
                add.Item = newitem;
                newBox.CollectibleRewards.Add(add);
            }
        }

		newBox.Weight = Helpers.IntFromString(line[6]);
		return newBox;
	}

    private PremiumHorseRarity ConvertCollectibleClassToHorseRarity(CollectibleClass colClass) {

        PremiumHorseRarity retVal = PremiumHorseRarity.VERY_COMMON;

        // The roll runs from 0 to 99. Below 10 (10%) gives two tiers above the class base, 10 to
        // 34 (25%) gives one tier above, and the rest (65%) gives the base. For Gold this means
        // RARE, SPECIAL or UNCOMMON.
        var ballRoll = UnityEngine.Random.Range(0, 100);

        switch(colClass) {
            case CollectibleClass.Basic:
                retVal = PremiumHorseRarity.VERY_COMMON;
                if(ballRoll < 10)
                    retVal = PremiumHorseRarity.UNCOMMON;
                else if(ballRoll < 35)
                    retVal = PremiumHorseRarity.COMMON;
                break;
            case CollectibleClass.Silver:
                retVal = PremiumHorseRarity.COMMON;
                if(ballRoll < 10)
                    retVal = PremiumHorseRarity.SPECIAL;
                else if(ballRoll < 35)
                    retVal = PremiumHorseRarity.UNCOMMON;
                break;
            case CollectibleClass.Gold:
                retVal = PremiumHorseRarity.UNCOMMON;
                if(ballRoll < 10)
                    retVal = PremiumHorseRarity.RARE;
                else if(ballRoll < 35)
                    retVal = PremiumHorseRarity.SPECIAL;
                break;
            case CollectibleClass.Platinum:
                retVal = PremiumHorseRarity.SPECIAL;
                if(ballRoll < 10)
                    retVal = PremiumHorseRarity.VERY_RARE;
                else if(ballRoll < 35)
                    retVal = PremiumHorseRarity.RARE;
                break;
            case CollectibleClass.Legendary:
                retVal = PremiumHorseRarity.RARE;
                if(ballRoll < 10)
                    retVal = PremiumHorseRarity.EPIC;
                else if(ballRoll < 35)
                    retVal = PremiumHorseRarity.VERY_RARE;
                break;
        }

        return retVal;
    }

	private CollectibleClass GetClassFromString(string str) {
		CollectibleClass retval = CollectibleClass.Basic;
		// Matching ignores case, and any unrecognised string becomes Basic.
		switch(str.ToLower()) {
            case "silver":
                retval = CollectibleClass.Silver;
                break;
            case "gold":
                retval = CollectibleClass.Gold;
                break;
			case "platinum":
				retval = CollectibleClass.Platinum;
				break;
            case "legendary":
                retval = CollectibleClass.Legendary;
                break;
			case "basic":
			default:
				retval = CollectibleClass.Basic;
				break;
		}
		return retval;
	}

	public MysteryBox GetBoxFromClass(CollectibleClass colclass) {
		int totalWeight = 0;
		Dictionary<int, MysteryBox> boxesByWeight = new Dictionary<int, MysteryBox>();
		foreach(var m in _mysteryBoxDefinitions) {
            if(m.Class == colclass) {
                totalWeight += m.Weight;
                // Keys are running weight totals, so weights 5, 3 and 2 give keys 5, 8 and 10. A
                // zero weight after the first box repeats a key and makes Add throw.
                boxesByWeight.Add(totalWeight, m);
            }
		}

		MysteryBox retval = new MysteryBox();
		// With a total of 10, a roll of 6 is below 8 but not below 5, so the second box is chosen.
		// If no box has this class, the default new MysteryBox is kept.
		int rollValue = UnityEngine.Random.Range(0, totalWeight);
		foreach(var weightedBox in boxesByWeight) {
			if(rollValue < weightedBox.Key) {
				retval = weightedBox.Value;
                Logger.Info("[MysteryBox] Keno Ball Number is -> " + rollValue + ", returning " + retval.Id, "cyan");
				break;
			}
		}

		// Skin rewards are rerolled on every draw, so each box gives a fresh locked horse of a
		// freshly rolled rarity.
		foreach(var reward in retval.CollectibleRewards) {
			if(reward.Item.ItemType == CollectibleType.HorseSkin) {
				PremiumHorse horseSkin = PremiumHorseManager.Instance.GetRandomHorseOfRarity(ConvertCollectibleClassToHorseRarity(retval.Class), true);
				if(horseSkin != null) {
					reward.Item.SpriteName = horseSkin.id;
					reward.Item.HorseSkin = horseSkin;
				}
			}
		}

		return retval;
	}

	public MysteryBox GetProgressiveBonusBoxForUser() {
        Logger.Warning("THIS SHOULD BE A BOX BASED ON USER CONSEC DAYS PLAYED!");
        return GetBoxFromClass(CollectibleClass.Silver);
	}

    // use this for the Bronze, Silver, Silver, Silver, Gold spinner on HUD (i.e. generic box)
    public CollectibleClass GetHudMysteryBoxLevel() {
        CollectibleClass retVal = CollectibleClass.Basic;

        // A roll of 9 (10%) gives Gold, 7 or 8 (20%) gives Silver, and 0 to 6 (70%) gives Basic.
        int rollValue = UnityEngine.Random.Range(0, 10);

        if(rollValue == 9) {
            retVal = CollectibleClass.Gold;
        } else if(rollValue >= 7) {
            retVal = CollectibleClass.Silver;
        } else {
            retVal = CollectibleClass.Basic;
        }

        Logger.Debug("BOX CLASS = " + retVal.ToString());
        return retVal;
    }

}

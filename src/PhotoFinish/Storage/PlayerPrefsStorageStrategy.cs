using System;
using System.Collections.Generic;
using UnityEngine;

namespace PhotoFinish.Storage
{
	/// <summary>
	/// Reads the older PlayerPrefs save into a MainRecord. Data is only ever loaded here; SaveData
	/// just logs an error.
	/// </summary>
	public class PlayerPrefsStorageStrategy : StorageStrategy
	{
		private Action<bool> _onSyncCb;

		public PlayerPrefsStorageStrategy(Action<bool> callback)
		{
			_onSyncCb = callback;
		}

		public void SaveData(MainRecord record)
		{
			Logger.Error("Should not be calling Save on PlayerPrefsStorageStrategy!");
		}

		public void SynchronizeData()
		{
			// Nothing needs syncing, so the callback always reports success right away.
			_onSyncCb(true);
		}

		public MainRecord LoadData()
		{

			MainRecord record = new MainRecord();

			LoadUserRecord(record);
			// Order matters: the horse loader reads regionDataManagerRecord.regions and
			// user.installDate, so users and regions must be loaded before horses.
			LoadRegionDataManagerRecord(record);
			LoadHorseManagerRecord(record);
			LoadLocalizationRecord(record);
			LoadUpgradeManagerRecord(record);

			return record;
		}

		private void LoadUserRecord(MainRecord record)
		{
			record.user = new UserRecord();

			record.user.deviceId = PlayerPrefs.GetString(PlayerPrefKeys.DeviceId, "legacyUnused");
			record.user.xp = PlayerPrefs.GetInt("xp", 0);
			record.user.totalCashPurchased = PlayerPrefs.GetInt(PlayerPrefKeys.TotalCashPurchased, 0);
			record.user.totalPremiumPurchased = PlayerPrefs.GetInt("user.total_premium_purchased", 0);
			// When a date key is missing, the current unbiased time is stored as its string
			// instead.
			record.user.installDate = PlayerPrefs.GetString("install_date", UnbiasedTime.Instance.Now().ToString());
			record.user.totalMissions = PlayerPrefs.GetInt("total_missions", 0);
			record.user.lastBonusDate = PlayerPrefs.GetString("last_bonus_date", UnbiasedTime.Instance.Now().ToString());
			record.user.parseObjectId = PlayerPrefs.GetString("parse_object_id");
			record.user.ownedJockeyParts = PlayerPrefs.GetString("owned_jockey_parts");
			record.user.equippedJockeyParts = PlayerPrefs.GetString("equipped_jockey_parts");
			record.user.facebookId = PlayerPrefs.GetString("facebook_id");
			// With no default given, a missing key loads as 0.
			record.user.age = PlayerPrefs.GetInt("age");

			// stored as crypto if possible
			if (!CryptoPlayerPrefs.HasKey("cash"))
			{
				uint cash = (uint)PlayerPrefs.GetInt("cash", 0);
				record.user.cash = cash;
			}
			else
			{
				uint cash = (uint)CryptoPlayerPrefs.GetInt("cash");
				record.user.cash = cash;
			}

			// stored as crypto if possible
			if (!CryptoPlayerPrefs.HasKey("premium"))
			{
				// A missing plain premium or energy value starts at 10.
				int premium = PlayerPrefs.GetInt("premium", 10);
				record.user.premium = premium;
			}
			else
			{
				int premium = CryptoPlayerPrefs.GetInt("premium");
				record.user.premium = premium;
			}

			// stored as crypto if possible
			if (!CryptoPlayerPrefs.HasKey("energy"))
			{
				int energy = PlayerPrefs.GetInt("energy", 10);
				record.user.energy = energy;
			}
			else
			{
				int energy = CryptoPlayerPrefs.GetInt("energy");
				record.user.energy = energy;
			}

			record.user.gotFreeFacebookStuff = PlayerPrefs.GetInt("gotFreeFacebookStuff", 0) != 0;
			record.user.ftuePhaseIndex = PlayerPrefs.GetInt("ftuePhaseIndex", 0);
			record.user.learnedStartMechanic = PlayerPrefs.GetInt(PlayerPrefKeys.LearnedStartMechanic, 0) != 0;
			record.user.learnedWhipMechanic = PlayerPrefs.GetInt(PlayerPrefKeys.LearnedWhipMechanic, 0) != 0;
			record.user.rateVersion = PlayerPrefs.GetString(PlayerPrefKeys.RateVersion);
			record.user.lastEnergyFill = PlayerPrefs.GetString(PlayerPrefKeys.LastEnergyFill, UnbiasedTime.Instance.Now().ToString());
			record.user.firstTimeEnergyGrant = PlayerPrefs.GetInt(PlayerPrefKeys.FirstTimeEnergyGrant, 0) != 0;
			record.user.isFirstTimeOfferAvailable = PlayerPrefs.GetInt(PlayerPrefKeys.IsFirstTimeOfferAvailable, 0) != 0;
			record.user.dynamicDifficultyFudge = PlayerPrefs.GetFloat(PlayerPrefKeys.DynamicDifficultyFudge, 0f);

			// Handling case where player's notfications were initialized.
			record.user.dailyBonusNotifIndex = PlayerPrefs.GetInt(PlayerPrefKeys.DailyBonusNotifIndex, 0);
		}

		private void LoadHorseManagerRecord(MainRecord record)
		{
			// Only a non-null true matches here. Comparing a null bool? to true gives false, so a
			// null isLocked never resets a horse.
			bool lockedToken = true;     // to handle our hack - "1" means it's locked

			record.horseManagerRecord = new UserHorseManagerRecord();

			record.horseManagerRecord.activeHorseTier = PlayerPrefs.GetInt("activeHorseTier", 1);
			record.horseManagerRecord.horses = new Dictionary<int, HorseRecord>();
			// Regions and horses are keyed 1 through MAX_REGIONS inclusive, never 0.
			for (int idx = 1; idx <= RegionDataManager.Instance.MAX_REGIONS; idx++)
			{
				// convert the horses to a record format
				record.horseManagerRecord.horses[idx] = LoadHorseData(idx).GenerateRecord();

				// for existing players, there may be adult horses unlocked (and unspent from breeding) in locked regions
				// yes... it's a hack
				bool? horseForLockedRegion = record.regionDataManagerRecord.regions[idx].isLocked;
				if (horseForLockedRegion == lockedToken && horseForLockedRegion != null)
				{
					// A horse in a still-locked region goes back to unborn and loses both dates,
					// whatever was saved for it.
					record.horseManagerRecord.horses[idx].lifeStage = Horse.LifeStage.UNBORN.ToString();
					record.horseManagerRecord.horses[idx].bornDate = null;
					record.horseManagerRecord.horses[idx].adultDate = null;
				}
				else if (record.horseManagerRecord.horses[idx].lifeStage == Horse.LifeStage.ADULT.ToString())
				{
					// primarily targeting prenatal saves where we got some immediate horses
					// and somehow they were missing attributes?
					if (record.horseManagerRecord.horses[idx].bornDate == null)
					{
						// Adult horses with no dates get the install date for both, so later code
						// never sees a null date on an adult.
						record.horseManagerRecord.horses[idx].bornDate = record.user.installDate;
					}

					if (record.horseManagerRecord.horses[idx].adultDate == null)
					{
						record.horseManagerRecord.horses[idx].adultDate = record.user.installDate;
					}
				}
			}
		}

		private void LoadRegionDataManagerRecord(MainRecord mainRecord)
		{
			// now, let's get into the real segment of data...
			RegionDataManagerRecord data = new RegionDataManagerRecord();

			data.currentRegionIdx = PlayerPrefs.GetInt("region.curRegion", 1);
			data.regions = new Dictionary<int, RegionRecord>();

			// we'll handle the rest of the logic afterwards
			for (int idx = 1; idx <= RegionDataManager.Instance.MAX_REGIONS; idx++)
			{
				RegionRecord rData = new RegionRecord();
				rData.index = idx;

				// the player should only be able to move to this region if he has one of the horses mature
				bool isLocked = false;
				// A missing lock key counts as locked (1), but region 1 is never locked.
				int lockedVal = PlayerPrefs.GetInt("region." + idx + ".isLocked", 1);
				if (lockedVal == 1 && idx > 1)
				{
					isLocked = true;
				}
				rData.isLocked = isLocked;
				rData.curIdxFTUE = PlayerPrefs.GetInt("region." + idx + ".curIdxFTUE", 1);
				rData.curIdxAmateur = PlayerPrefs.GetInt("region." + idx + ".curIdxAmateur", 1);
				rData.curIdxMajor = PlayerPrefs.GetInt("region." + idx + ".curIdxMajor", 1);
				var currentTrainingIndex = PlayerPrefs.GetInt("region." + idx + ".curIdxTraining", 1);

				// v1.2.0 hotfix for this value being broken.
				if (currentTrainingIndex == 0)
				{
					currentTrainingIndex = 1;
				}

				rData.curIdxTraining = currentTrainingIndex;

				// "heal" the player state from bugs to re-lock horses from region that was worked on
				int majorIndex = PlayerPrefs.GetInt("region." + idx + ".curIdxMajor");
				int amateurIndex = PlayerPrefs.GetInt("region." + idx + ".curIdxAmateur");
				int trainingIndex = PlayerPrefs.GetInt("region." + idx + ".curIdxTraining");

				bool previousRegionDefeated = false;
				// A previous region with curIdxMajor of exactly 11 counts as defeated, which
				// unlocks this region.
				if (idx > 1 && PlayerPrefs.GetInt("region." + (idx - 1) + ".curIdxMajor") == 11)
				{
					previousRegionDefeated = true;
				}

				// if the user advanced in a region's race progression, it was indeed "unlocked" and will stay such
				if (majorIndex > 1 || amateurIndex > 1 || trainingIndex > 1 || previousRegionDefeated)
				{
					rData.isLocked = false;
				}

				// These keys have no dot after "region" (for example "region2.sawDefeatedPopup")
				// and must match the stored names exactly.
				rData.sawDefeatedPopup = PlayerPrefs.GetInt("region" + idx + ".sawDefeatedPopup", 0) != 0;
				rData.sawBreedingPopup = PlayerPrefs.GetInt("region" + idx + ".sawBreedingPopup", 0) != 0;

				// add this entry to our regions
				data.regions[idx] = rData;
			}

			// remember to save our record back to the MainRecord object
			mainRecord.regionDataManagerRecord = data;
		}

		private void LoadLocalizationRecord(MainRecord mainRecord)
		{
			LocalizationRecord data = new LocalizationRecord();

			// The stored int is cast to iLoc.Language and saved by name. An int with no matching
			// member comes out as its digits.
			data.language = ((iLoc.Language)PlayerPrefs.GetInt(PlayerPrefKeys.LanguagePref, 0)).ToString();

			// remember to save our record back to the MainRecord object
			mainRecord.localization = data;
		}

		private void LoadUpgradeManagerRecord(MainRecord mainRecord)
		{
			UpgradeManagerRecord data = new UpgradeManagerRecord();
			data.inProgressUpgrades = new Dictionary<string, UpgradeRecord>();

			// Seven fixed ids are checked. Any id without a saved entry is skipped.
			LoadUpgradeRecord("Upgrade01", data.inProgressUpgrades);
			LoadUpgradeRecord("Upgrade02", data.inProgressUpgrades);
			LoadUpgradeRecord("Upgrade03", data.inProgressUpgrades);
			LoadUpgradeRecord("Upgrade04", data.inProgressUpgrades);
			LoadUpgradeRecord("Upgrade05", data.inProgressUpgrades);
			LoadUpgradeRecord("Upgrade06", data.inProgressUpgrades);
			LoadUpgradeRecord("Upgrade07", data.inProgressUpgrades);

			mainRecord.upgradeManager = data;
		}

		private void LoadUpgradeRecord(string upgradeId, Dictionary<string, UpgradeRecord> inProgressRecords)
		{
			// The stored value is "date,minutes". For example, a saved date plus 90 gives a
			// completion 90 minutes later, labelled UTC.
			string dateString = GetDateStringFromUpgrade(upgradeId);
			double importTime = GetImportTimeFromUpgrade(upgradeId);

			// an empty string if there is no record in-progress for an upgrade.
			if (dateString != string.Empty)
			{
				UpgradeRecord completedUpgradeData = new UpgradeRecord();

				// DateTime.Parse uses the current culture and throws FormatException on text it
				// can't read.
				DateTime completionDate = DateTime.Parse(dateString).AddMinutes(importTime);

				// we better get back a known date (we're adding to a known date....)
				completionDate = DateTime.SpecifyKind(completionDate, DateTimeKind.Utc);
				completedUpgradeData.completionDate = RecordUtils.Serialize(new TTDateTime(completionDate));

				// Dictionary.Add throws on a duplicate key, so each upgrade id may be loaded only
				// once.
				inProgressRecords.Add(upgradeId, completedUpgradeData);
			}
		}

		/// <summary>
		/// Both helpers split the same preference on commas. Only the first two fields are used.
		/// </summary>
		private string GetDateStringFromUpgrade(string upgradeId)
		{
			string upgradeString = string.Empty;
			upgradeString = PlayerPrefs.GetString(PlayerPrefKeys.UpgradeProgress + upgradeId);

			if (upgradeString != string.Empty)
			{
				// we have to parse out our date and our import time... it's in one string
				string[] attributes = upgradeString.Split(',');
				if (attributes.Length > 1)
				{
					upgradeString = attributes[0];
				}
				else
				{
					Logger.Error("NO COMMA IN THE SAVE FILE BROSKI");
				}
			}

			return upgradeString;
		}

		private double GetImportTimeFromUpgrade(string upgradeId)
		{
			string upgradeString = string.Empty;
			upgradeString = PlayerPrefs.GetString(PlayerPrefKeys.UpgradeProgress + upgradeId);

			double importTime = -1f;
			if (upgradeString != string.Empty)
			{
				// we have to parse out our date and our import time... it's in one string
				string[] attributes = upgradeString.Split(',');
				if (attributes.Length > 1)
				{
					// double.Parse throws if the second field isn't a number.
					importTime = double.Parse(attributes[1]);
				}
				else
				{
					Logger.Error("NO COMMA IN THE SAVE FILE BROSKI");
				}
			}

			return importTime;
		}

		private Horse LoadHorseData(int tier)
		{
			// is this horse being used. This prefskey should exist if there is data about the horse
			string attr1Key = "horse" + tier + ".attr1";

			// Whether attr1 exists decides between a saved horse and the constructor's default
			// horse for that tier.
			if (PlayerPrefs.HasKey(attr1Key))
			{
				return GetHorseWithAttribs(tier.ToString());
			}
			else
			{
				Logger.Debug("<color=green>Getting Default Horse for tier " + tier + "</color>");

				Horse horseInstance = new Horse(tier);

				return horseInstance;
			}
		}

		private Horse GetHorseWithAttribs(string tier)
		{
			Horse horseInstance = new Horse(int.Parse(tier));
			horseInstance.lifeStage = Horse.LifeStage.ADULT;     // a saved horse is grown up, as the import expects

			// Each missing key falls back to the value the Horse constructor set.
			horseInstance.attr1 = PlayerPrefs.GetFloat("horse" + tier + ".attr1", horseInstance.attr1);
			horseInstance.attr2 = PlayerPrefs.GetFloat("horse" + tier + ".attr2", horseInstance.attr2);
			horseInstance.attr3 = PlayerPrefs.GetFloat("horse" + tier + ".attr3", horseInstance.attr3);

			// check if this is crypto
			string attr4 = "horse" + tier + ".attr4";
			if (CryptoPlayerPrefs.HasKey(attr4))
			{
				horseInstance.attr4 = CryptoPlayerPrefs.GetFloat(attr4);
			}
			else
			{
				horseInstance.attr4 = PlayerPrefs.GetFloat(attr4, horseInstance.attr4);
			}

			horseInstance.minAttr1 = PlayerPrefs.GetFloat("horse" + tier + ".minAttr1", horseInstance.minAttr1);
			horseInstance.minAttr2 = PlayerPrefs.GetFloat("horse" + tier + ".minAttr2", horseInstance.minAttr2);
			horseInstance.minAttr3 = PlayerPrefs.GetFloat("horse" + tier + ".minAttr3", horseInstance.minAttr3);
			horseInstance.minAttr4 = PlayerPrefs.GetFloat("horse" + tier + ".minAttr4", horseInstance.minAttr4);
			horseInstance.breed = PlayerPrefs.GetString("horse" + tier + ".breed", horseInstance.breed);
			horseInstance.number = PlayerPrefs.GetInt("horse" + tier + ".number", horseInstance.number);
			horseInstance.name = PlayerPrefs.GetString("horse" + tier + ".name", horseInstance.name);
			horseInstance.jockeyname = PlayerPrefs.GetString("horse" + tier + ".jockeyname", horseInstance.jockeyname);
			horseInstance.jockeycolor = PlayerPrefs.GetString("horse" + tier + ".jockeycolor", horseInstance.jockeycolor);
			horseInstance.horsecolor = PlayerPrefs.GetString("horse" + tier + ".horsecolor", horseInstance.horsecolor);
			horseInstance.jockeyskin = PlayerPrefs.GetString("horse" + tier + ".jockeyskin", horseInstance.jockeyskin);
			horseInstance.mane = PlayerPrefs.GetString("horse" + tier + ".mane", horseInstance.mane);
			horseInstance.tail = PlayerPrefs.GetString("horse" + tier + ".tail", horseInstance.tail);
			horseInstance.tier = PlayerPrefs.GetInt("horse" + tier + ".tier", horseInstance.tier);

			// again, crypto if possible
			if (CryptoPlayerPrefs.HasKey("horse" + tier + ".curIdxUpgrade1"))
			{
				// Upgrade slot 1 prefers the encrypted key. Every slot defaults to level 1.
				horseInstance.SetNextUpgradeLevel("1", CryptoPlayerPrefs.GetInt("horse" + tier + ".curIdxUpgrade1"));
			}
			else
			{
				horseInstance.SetNextUpgradeLevel("1", PlayerPrefs.GetInt("horse" + tier + ".curIdxUpgrade1", 1));
			}

			horseInstance.SetNextUpgradeLevel("2", PlayerPrefs.GetInt("horse" + tier + ".curIdxUpgrade2", 1));
			horseInstance.SetNextUpgradeLevel("3", PlayerPrefs.GetInt("horse" + tier + ".curIdxUpgrade3", 1));
			horseInstance.SetNextUpgradeLevel("4", PlayerPrefs.GetInt("horse" + tier + ".curIdxUpgrade4", 1));
			horseInstance.SetNextUpgradeLevel("5", PlayerPrefs.GetInt("horse" + tier + ".curIdxUpgrade5", 1));
			horseInstance.SetNextUpgradeLevel("6", PlayerPrefs.GetInt("horse" + tier + ".curIdxUpgrade6", 1));
			horseInstance.SetNextUpgradeLevel("7", PlayerPrefs.GetInt("horse" + tier + ".curIdxUpgrade7", 1));

			horseInstance.stats.starts = PlayerPrefs.GetInt("horse" + tier + ".statStarts", 0);
			horseInstance.stats.firsts = PlayerPrefs.GetInt("horse" + tier + ".statFirsts", 0);
			horseInstance.stats.seconds = PlayerPrefs.GetInt("horse" + tier + ".statSeconds", 0);
			horseInstance.stats.thirds = PlayerPrefs.GetInt("horse" + tier + ".statThirds", 0);
			horseInstance.stats.fastestFull = PlayerPrefs.GetFloat("horse" + tier + ".statFastestFull", 999);
			horseInstance.stats.fastestSprint = PlayerPrefs.GetFloat("horse" + tier + ".statFastestSprint", 999);
			horseInstance.stats.totalEarnings = PlayerPrefs.GetInt("horse" + tier + ".statTotalEarnings", 0);

			// The tier-5 correction must run before ComputeMaxAttributeValues, so the max values
			// are derived from the corrected minimums. It checks the tier read from prefs, not the
			// tier passed in.
			horseInstance = CheckAndFixIncorrectTierFiveHorse(horseInstance);
			horseInstance.ComputeMaxAttributeValues();

			return horseInstance;
		}

		// tier 5 horse was being loaded in incorrecly so we're copying the min values
		// doing this at all times will allow us to hotfix existing horses
		private Horse CheckAndFixIncorrectTierFiveHorse(Horse horse)
		{
			if (horse.tier == 5)
			{
				// This is an exact float comparison: only a tier-5 horse with minAttr2 of exactly
				// 200 gets all four minimums set to 500.
				if (horse.minAttr2 == 200)      // the incorrect value loaded into attr2
				{
					horse.minAttr1 = 500f;
					horse.minAttr2 = 500f;
					horse.minAttr3 = 500f;
					horse.minAttr4 = 500f;
				}
			}

			return horse;
		}

		public void DeleteData()
		{
			// DeleteAll wipes every PlayerPrefs key, including the SNS subscription list stored by
			// SubscriptionRecords.
			PlayerPrefs.DeleteAll();
		}
	}
}

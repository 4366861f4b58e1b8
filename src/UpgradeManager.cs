/*
 * Loads the upgrade table from UPGRADE_DATA in Awake and tracks timed upgrades in progress for
 * each horse tier and category. A horse's next level comes from its Horse object, and the matching
 * table row gives the boosts, costs and duration. The static methods go through Instance, so they
 * depend on Awake having run. In-progress records are saved and restored through WriteRecord and
 * ReadRecord, and each start or finish calls PersistentData.SetDirty.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using PhotoFinish.Storage;

// The horses' upgrades (from UPGRADE_DATA), and the ones in progress.
public class UpgradeManager : MonoBehaviour, RecordWriter
{
	/// <summary>
	/// The static in-progress methods read _inProgress through this field.
	/// </summary>
	public static UpgradeManager Instance;

	/// <summary>
	/// One entry for each tier, category and level row of the table.
	/// </summary>
	List<Upgrade> _upgrades = new List<Upgrade>();
	/// <summary>
	/// Nothing stops two records for the same tier and category; lookups return the first one.
	/// </summary>
	List<UpgradeRecord> _inProgress = new List<UpgradeRecord>();

	void Awake()
	{
		Instance = this;
		// Needs TextAssetManager.Instance to exist before this Awake runs.
		LoadUpgradeData(TextAssetManager.Instance.UPGRADE_DATA.text);
	}

	// One upgrade level a line: name~tier~category~level~boost_attr1~boost_attr2~boost_attr3~boost_attr4~cost_cash~cost_premium~import_time (minutes)
	void LoadUpgradeData(string data)
	{
		foreach (string line in data.Split('\n'))
		{
			// Trim strips a trailing carriage return from CRLF text. Blank or short lines are
			// skipped, and a non-numeric field makes Parse throw, which stops the load.
			string[] cols = line.Trim().Split('~');
			if (cols.Length < 11)
			{
				continue;
			}
			Upgrade upgrade = new Upgrade();
			upgrade.name = cols[0];
			upgrade.tier = int.Parse(cols[1]);
			upgrade.category = cols[2];
			upgrade.level = int.Parse(cols[3]);
			// Invariant culture makes "1.5" parse the same way on every device locale.
			upgrade.boost_attr1 = float.Parse(cols[4], CultureInfo.InvariantCulture);
			upgrade.boost_attr2 = float.Parse(cols[5], CultureInfo.InvariantCulture);
			upgrade.boost_attr3 = float.Parse(cols[6], CultureInfo.InvariantCulture);
			upgrade.boost_attr4 = float.Parse(cols[7], CultureInfo.InvariantCulture);
			upgrade.cost_cash = int.Parse(cols[8]);
			upgrade.cost_premium = int.Parse(cols[9]);
			// Minutes; BeginUpgrade adds this to the current time.
			upgrade.import_time = int.Parse(cols[10]);
			_upgrades.Add(upgrade);
		}
	}

	/// <summary>
	/// Distinct categories of a tier, in the order they first appear in the table.
	/// </summary>
	public List<string> GetUpgradesList(int tier)
	{
		List<string> categories = new List<string>();
		foreach (Upgrade upgrade in _upgrades)
		{
			if (upgrade.tier == tier && !categories.Contains(upgrade.category))
			{
				categories.Add(upgrade.category);
			}
		}
		return categories;
	}

	// The level the horse of that tier can have next in that category; null once it has them all.
	public Upgrade GetNextUpgrade(int tier, string category)
	{
		int level = UserHorseManager.GetHorseByTier(tier).GetNextUpgradeLevel(category);
		// Null when the horse is past the table: with levels 1 to 3 listed, a next level of 4
		// finds nothing.
		return _upgrades.Find(upgrade => upgrade.tier == tier && upgrade.category == category && upgrade.level == level);
	}

	public void AdvanceUpgradeLevel(int tier, string category)
	{
		Horse horse = UserHorseManager.GetHorseByTier(tier);
		// Moves the stored level up by one, e.g. from 2 to 3, without checking the table for that
		// level.
		horse.SetNextUpgradeLevel(category, horse.GetNextUpgradeLevel(category) + 1);
	}

	public void ChangeTimeOnTimedUpgrade(int tier, int category, int level, int time)
	{
		// The int category matches only its plain ToString form, so 3 matches "3" but not "03".
		// The change edits the shared row, so later BeginUpgrade calls use the new time.
		Upgrade upgrade = _upgrades.Find(u => u.tier == tier && u.category == category.ToString() && u.level == level);
		if (upgrade != null)
		{
			upgrade.import_time = time;
		}
	}

	// Of the active horse's next upgrades that raise the attribute and that the player can pay, the one that raises it most.
	public Upgrade GetBestAffordableUpgradeForAttribute(string attribute)
	{
		User user = UserDataManager.Instance.userData;
		Upgrade best = null;
		foreach (Upgrade upgrade in GetNextUpgradesForAttribute(attribute))
		{
			// Both costs must be covered. A strict greater-than keeps the earlier upgrade on a tie
			// of equal boosts.
			bool affordable = upgrade.cost_cash <= user.cash && upgrade.cost_premium <= user.premium;
			if (affordable && (best == null || GetBoost(upgrade, attribute) > GetBoost(best, attribute)))
			{
				best = upgrade;
			}
		}
		return best;
	}

	public Upgrade GetAnyAvailableUpgradeForAttribute(string attribute)
	{
		List<Upgrade> upgrades = GetNextUpgradesForAttribute(attribute);
		// The first in table category order, with affordability not checked.
		return upgrades.Count > 0 ? upgrades[0] : null;
	}

	List<Upgrade> GetNextUpgradesForAttribute(string attribute)
	{
		int tier = UserHorseManager.GetActiveHorseTier();
		List<Upgrade> upgrades = new List<Upgrade>();
		foreach (string category in GetUpgradesList(tier))
		{
			Upgrade upgrade = GetNextUpgrade(tier, category);
			// Skips categories that are fully upgraded, that do not raise the attribute, or that
			// already have an upgrade running.
			if (upgrade != null && GetBoost(upgrade, attribute) > 0 && !IsUpgradeInProgress(tier, category))
			{
				upgrades.Add(upgrade);
			}
		}
		return upgrades;
	}

	/// <summary>
	/// An attribute name outside the four returns 0, so GetNextUpgradesForAttribute leaves it out.
	/// </summary>
	static float GetBoost(Upgrade upgrade, string attribute)
	{
		switch (attribute)
		{
			case Helpers.ATTR1: return upgrade.boost_attr1;
			case Helpers.ATTR2: return upgrade.boost_attr2;
			case Helpers.ATTR3: return upgrade.boost_attr3;
			case Helpers.ATTR4: return upgrade.boost_attr4;
		}
		return 0f;
	}

	static UpgradeRecord FindInProgress(int tier, string category)
	{
		return Instance._inProgress.Find(record => record.tier == tier && record.category == category);
	}

	public static bool IsUpgradeInProgress(int tier, string category)
	{
		return FindInProgress(tier, category) != null;
	}

	public static bool IsUpgradeComplete(int tier, string category)
	{
		UpgradeRecord record = FindInProgress(tier, category);
		// Passes TTDateTime.MinValue as the default for the stored completion date.
		return record != null && TTDateTime.Now >= RecordUtils.GetValueOrDefault(record.completionDate, TTDateTime.MinValue);
	}

	public static void MarkUpgradeFinished(int tier, string category)
	{
		// Removes the first match; when there is none, Remove gets null, returns false and changes
		// nothing.
		Instance._inProgress.Remove(FindInProgress(tier, category));
		PersistentData.SetDirty(false);
	}

	public static void BeginUpgrade(Upgrade upgrade)
	{
		UpgradeRecord record = new UpgradeRecord();
		record.tier = upgrade.tier;
		record.category = upgrade.category;
		// Stored serialized: an import_time of 30 gives a completion date 30 minutes from now.
		record.completionDate = RecordUtils.Serialize(TTDateTime.Now.AddMinutes(upgrade.import_time));
		Instance._inProgress.Add(record);
		PersistentData.SetDirty(false);
	}

	public void WriteRecord(MainRecord mainRecord)
	{
		UpgradeManagerRecord record = new UpgradeManagerRecord();
		// A copy, so later changes to _inProgress do not change the written record.
		record.inProgressUpgrades2 = new List<UpgradeRecord>(_inProgress);
		mainRecord.upgradeManager = record;
	}

	// Old saves keep one upgrade per category ("Upgrade01".."Upgrade07"), for the horse that was active.
	public void ReadRecord(MainRecord mainRecord)
	{
		UpgradeManagerRecord record = mainRecord.upgradeManager;
		if (record == null)
		{
			return;
		}
		_inProgress = record.inProgressUpgrades2 != null ? new List<UpgradeRecord>(record.inProgressUpgrades2) : new List<UpgradeRecord>();
#pragma warning disable 618
		if (record.inProgressUpgrades != null)
		{
			foreach (KeyValuePair<string, UpgradeRecord> legacy in record.inProgressUpgrades)
			{
				// Legacy entries are given the tier of whichever horse is active when ReadRecord
				// runs.
				legacy.Value.tier = UserHorseManager.GetActiveHorseTier();
				// The key "Upgrade03" becomes "03", then 3, then "3"; a key without a number makes
				// int.Parse throw.
				legacy.Value.category = int.Parse(legacy.Key.Replace("Upgrade", string.Empty)).ToString();
				_inProgress.Add(legacy.Value);
			}
		}
#pragma warning restore 618
	}
}

/*
 * Keeps one Horse per tier, from 1 up to the region count (10 when no count is known), made in
 * Awake and reached through static calls on the single Instance. The active tier is the current
 * region when a RegionDataManager exists, otherwise the saved tier, clamped into range.
 * WriteRecord and ReadRecord carry every tier through the save; a read replaces only the tiers it
 * holds. SetNextTierHorse fills the slot after the active horse.
 */
using System.Collections.Generic;
using PhotoFinish.Storage;
using UnityEngine;

public class UserHorseManager : MonoBehaviour, RecordWriter
{
	public static UserHorseManager Instance;


	private Dictionary<int, Horse> _horses;
	private int _activeHorseTier;



	private void Awake()
	{
		Instance = this;
		_horses = new Dictionary<int, Horse>();
		_activeHorseTier = 1;

		// If RegionDataManager has no Instance yet, ten slots are made; if the count reported
		// later is larger, GetHorseByTier makes the missing horses on first use.
		for (int tier = 1; tier <= GetMaxTier(); tier++)
		{
			_horses[tier] = new Horse(tier);
		}
	}

	private static int GetMaxTier()
	{
		if (RegionDataManager.Instance != null && RegionDataManager.Instance.MAX_REGIONS > 0)
		{
			return RegionDataManager.Instance.MAX_REGIONS;
		}
		return 10;
	}



	// the active horse is the horse of the region the player is in
	public static int GetActiveHorseTier()
	{
		int tier = 1;
		if (RegionDataManager.Instance != null)
		{
			tier = RegionDataManager.Instance.CUR_REGION;
		}
		else if (Instance != null)
		{
			tier = Instance._activeHorseTier;
		}
		// A region of 0 becomes tier 1, and one past the maximum becomes the maximum.
		return Mathf.Clamp(tier, 1, GetMaxTier());
	}

	public static Horse GetActiveHorse()
	{
		return GetHorseByTier(GetActiveHorseTier());
	}

	public static Horse GetHorseByTier(int tier)
	{
		if (Instance == null)
		{
			return null;
		}

		if (tier < 1 || tier > GetMaxTier())
		{
			Logger.Warning("UserHorseManager: no horse slot for tier " + tier);
			return null;
		}

		Horse horse;
		// A missing or null slot gets a fresh horse, so a tier in range never returns null while
		// Instance exists.
		if (!Instance._horses.TryGetValue(tier, out horse) || horse == null)
		{
			horse = new Horse(tier);
			Instance._horses[tier] = horse;
		}
		return horse;
	}

	// the horse that is growing up, if there is one
	public static Horse GetFoalIfExists()
	{
		if (Instance == null)
		{
			return null;
		}

		for (int tier = 1; tier <= GetMaxTier(); tier++)
		{
			Horse horse = GetHorseByTier(tier);
			// Tiers are searched upwards, so the lowest-tier young horse is returned.
			if (horse.lifeStage == Horse.LifeStage.BABY || horse.lifeStage == Horse.LifeStage.FOAL)
			{
				return horse;
			}
		}
		return null;
	}

	// a newly bred horse goes into the slot after the active horse
	public static void SetNextTierHorse(Horse horse)
	{
		if (Instance == null || horse == null)
		{
			Logger.Error("UserHorseManager: cannot store the next tier horse");
			return;
		}

		int nextTier = GetActiveHorseTier() + 1;
		if (nextTier > GetMaxTier())
		{
			Logger.Error("UserHorseManager: there is no tier after " + GetActiveHorseTier());
			return;
		}

		if (horse.tier != nextTier)
		{
			Logger.Warning("UserHorseManager: horse of tier " + horse.tier + " stored as tier " + nextTier);
			horse.tier = nextTier;
		}

		Instance._horses[nextTier] = horse;
		PersistentData.SetDirty(false);
	}



	public void WriteRecord(MainRecord mainRecord)
	{
		UserHorseManagerRecord record = new UserHorseManagerRecord();
		// The saved tier is the computed one, so when regions exist it records the current region
		// rather than the field.
		record.activeHorseTier = GetActiveHorseTier();
		record.horses = new Dictionary<int, HorseRecord>();

		for (int tier = 1; tier <= GetMaxTier(); tier++)
		{
			record.horses[tier] = GetHorseByTier(tier).GenerateRecord();
		}

		mainRecord.horseManagerRecord = record;
	}

	public void ReadRecord(MainRecord mainRecord)
	{
		UserHorseManagerRecord record = mainRecord.horseManagerRecord;
		if (record == null)
		{
			return;
		}

		_activeHorseTier = RecordUtils.GetValueOrDefault(record.activeHorseTier, _activeHorseTier);

		if (record.horses == null)
		{
			Logger.Warning("UserHorseManager: the saved horse manager has no horses");
			return;
		}

		foreach (KeyValuePair<int, HorseRecord> pair in record.horses)
		{
			// A skipped tier keeps the horse made in Awake.
			if (pair.Key < 1 || pair.Key > GetMaxTier() || pair.Value == null)
			{
				Logger.Warning("UserHorseManager: ignoring saved horse for tier " + pair.Key);
				continue;
			}

			// The horse object is replaced, so any reference taken before loading still points to
			// the old one.
			Horse horse = new Horse(pair.Key);
			horse.ReadRecord(pair.Value);
			_horses[pair.Key] = horse;
		}
	}
}

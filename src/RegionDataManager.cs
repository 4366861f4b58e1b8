/*
 * Owns the ten RegionData objects, fills them with races from the MISSION_DATA text in Awake, and
 * answers questions about a region's progress, current race and popup flags. Many lookups take a
 * region in which a negative value stands for the region shown on the map. They all go through
 * GetRegionDataForTier, which gives null outside 1 to 10. Setters of saved state call
 * PersistentData.SetDirty before they assign. As a RecordWriter, the class copies progress and the
 * current region to and from the MainRecord. ReadRecord must come after Awake, because Awake
 * creates the regions it fills.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using PhotoFinish.Storage;

// The regions (tiers) of the map: their races from MISSION_DATA, and the player's place and progress in them.
public class RegionDataManager : MonoBehaviour, RecordWriter
{
	public static RegionDataManager Instance;

	/// <summary>
	/// OnRegionChange fires only when CUR_REGION really changes. OnViewRegionChange fires on every
	/// ChangeCurViewingRegion call, even when the region stays the same.
	/// </summary>
	public static event Action<int> OnRegionChange;
	public static event Action<int> OnViewRegionChange;

	const int REGION_COUNT = 10;
	/// <summary>
	/// The championship opens once the major index passes 4, which means four majors have been won.
	/// </summary>
	const int MAJORS_TO_UNLOCK_CHAMPIONSHIP = 4;
	/// <summary>
	/// This is the minimum number of fields a MISSION_DATA line needs; any extra fields are
	/// ignored.
	/// </summary>
	const int MISSION_DATA_COLUMNS = 14;

	Dictionary<int, RegionData> _regions;
	int _curRegion = 1;
	int _curViewingRegion = 1;

	public int MAX_REGIONS
	{
		get
		{
			return REGION_COUNT;
		}
	}

	// The region the player races in; its horse is the one of that tier.
	public int CUR_REGION
	{
		get
		{
			return _curRegion;
		}
		set
		{
			// Out-of-range values are clamped, so 0 becomes 1 and 12 becomes 10. Setting the
			// current value again returns early, so no save and no event follow.
			int region = Mathf.Clamp(value, 1, MAX_REGIONS);
			if (region == _curRegion)
			{
				return;
			}
			// The data is marked dirty before the assignment; the write itself happens later, in
			// PersistentData.Save.
			PersistentData.SetDirty(false);
			_curRegion = region;
			if (OnRegionChange != null)
			{
				OnRegionChange(_curRegion);
			}
		}
	}

	// The region shown on the map.
	public int CUR_VIEWING_REGION
	{
		get
		{
			return _curViewingRegion;
		}
	}

	void Awake()
	{
		Instance = this;

		_regions = new Dictionary<int, RegionData>();
		// The regions are keyed 1 to MAX_REGIONS. WriteRecord and the lookups rely on all ten keys
		// existing.
		for (int i = 1; i <= MAX_REGIONS; i++)
		{
			_regions[i] = new RegionData(i);
		}

		// Without MISSION_DATA the regions still exist but hold no races, so every current-race
		// lookup gives null.
		if (TextAssetManager.Instance != null && TextAssetManager.Instance.MISSION_DATA != null)
		{
			ParseMissionData(TextAssetManager.Instance.MISSION_DATA.text);
		}
		else
		{
			Logger.Error("RegionDataManager: no MISSION_DATA, the regions have no races");
		}
	}

	// One race a line: region~type~idx~objective~reward~energycost~req_attr1~req_attr2~req_attr3~req_attr4~req_attr5~lockedreqs~length~weather
	void ParseMissionData(string data)
	{
		int count = 0;
		string[] lines = data.Split('\n');
		for (int i = 0; i < lines.Length; i++)
		{
			// Trimming removes Windows line endings and padding. Blank lines and lines starting
			// with # are skipped.
			string line = lines[i].Trim('\r', ' ', '\t');
			if (line.Length == 0 || line.StartsWith("#"))
			{
				continue;
			}

			string[] cols = line.Split('~');
			if (cols.Length < MISSION_DATA_COLUMNS)
			{
				Logger.Warning("MISSION_DATA line " + (i + 1) + ": expected " + MISSION_DATA_COLUMNS + " columns, found " + cols.Length);
				continue;
			}

			// Any parse failure, such as a non-numeric reward or an unknown length name, skips
			// only that one line.
			try
			{
				Mission m = new Mission();
				m.region = int.Parse(cols[0], CultureInfo.InvariantCulture);
				m.type = cols[1].Trim();
				m.idx = int.Parse(cols[2], CultureInfo.InvariantCulture);
				m.objective = cols[3].Trim();
				m.reward = uint.Parse(cols[4], CultureInfo.InvariantCulture);
				m.energycost = int.Parse(cols[5], CultureInfo.InvariantCulture);
				m.req_attr1 = float.Parse(cols[6], CultureInfo.InvariantCulture);
				m.req_attr2 = float.Parse(cols[7], CultureInfo.InvariantCulture);
				m.req_attr3 = float.Parse(cols[8], CultureInfo.InvariantCulture);
				m.req_attr4 = float.Parse(cols[9], CultureInfo.InvariantCulture);
				m.req_attr5 = float.Parse(cols[10], CultureInfo.InvariantCulture);
				string locked = cols[11].Trim();
				// Only "1", or "true" in any letter case, makes the requirements locked; any other
				// value means they are only recommended.
				m.lockedreqs = locked == "1" || locked.Equals("true", StringComparison.OrdinalIgnoreCase);
				// Enum names are matched ignoring case, so both sprint and Sprint parse as SPRINT.
				m.length = (RaceType.RaceLength)Enum.Parse(typeof(RaceType.RaceLength), cols[12].Trim(), true);
				m.weather = (RaceType.RaceWeather)Enum.Parse(typeof(RaceType.RaceWeather), cols[13].Trim(), true);

				RegionData regionData = GetRegionDataForTier(m.region);
				if (regionData == null)
				{
					Logger.Warning("MISSION_DATA line " + (i + 1) + ": no region " + m.region);
					continue;
				}
				// IsStringRaceType accepts the same five types that GetMissions maps, so the
				// dictionary fetched below is never null.
				if (!RaceType.IsStringRaceType(m.type))
				{
					Logger.Warning("MISSION_DATA line " + (i + 1) + ": unknown race type " + m.type);
					continue;
				}
				if (m.idx < 1)
				{
					Logger.Warning("MISSION_DATA line " + (i + 1) + ": race index must be 1 or more");
					continue;
				}

				Dictionary<int, Mission> missions = regionData.GetMissions(m.type);
				// A repeated index overwrites the earlier race, and count still counts both lines.
				if (missions.ContainsKey(m.idx))
				{
					Logger.Warning("MISSION_DATA line " + (i + 1) + ": " + m.type + " race " + m.idx + " of region " + m.region + " given twice, the later one is kept");
				}
				missions[m.idx] = m;
				count++;
			}
			catch (Exception e)
			{
				Logger.Warning("MISSION_DATA line " + (i + 1) + " skipped: " + e.Message);
			}
		}
		Logger.Info("RegionDataManager: " + count + " races read from MISSION_DATA");
	}

	public RegionData GetRegionDataForTier(int tier)
	{
		RegionData regionData;
		if (_regions != null && _regions.TryGetValue(tier, out regionData))
		{
			return regionData;
		}
		return null;
	}

	int ResolveRegion(int region)
	{
		// Any negative value means the viewed region. Zero passes through unchanged and finds no
		// region.
		return region < 0 ? CUR_VIEWING_REGION : region;
	}

	#region regions
	// Shows a region on the map; an unlocked region also becomes the one the player races in.
	public void ChangeCurViewingRegion(int region)
	{
		// The viewed region is clamped to 1..10. The racing region follows it only when the viewed
		// region is unlocked, so browsing a locked region leaves CUR_REGION where it was.
		_curViewingRegion = Mathf.Clamp(region, 1, MAX_REGIONS);
		if (OnViewRegionChange != null)
		{
			OnViewRegionChange(_curViewingRegion);
		}

		if (!GetIsRegionLocked(_curViewingRegion))
		{
			CUR_REGION = _curViewingRegion;
		}
	}

	public void ChangeCurRegion(int region)
	{
		CUR_REGION = region;
	}

	// Moves the map on to the region after the one shown.
	public void NextRegion()
	{
		// Moving on from region 10 stays at 10, because ChangeCurViewingRegion clamps it again
		// anyway.
		ChangeCurViewingRegion(Mathf.Clamp(CUR_VIEWING_REGION + 1, 1, MAX_REGIONS));
	}

	public bool GetIsRegionLocked(int region)
	{
		RegionData regionData = GetRegionDataForTier(region);
		// A region outside 1..10 counts as locked.
		return regionData == null || regionData.isLocked;
	}

	public void SetRegionLockStatus(int region, bool locked)
	{
		RegionData regionData = GetRegionDataForTier(region);
		if (regionData == null)
		{
			Logger.Warning("SetRegionLockStatus: no region " + region);
			return;
		}
		// Region 1 cannot be locked, which matches the constructor and ReadRecord.
		if (region == 1 && locked)
		{
			Logger.Warning("SetRegionLockStatus: the first region stays unlocked");
			return;
		}
		PersistentData.SetDirty(false);
		regionData.isLocked = locked;
	}

	public int GetMaxRegionUnlocked()
	{
		// This gives the highest unlocked index, not a count of unlocked regions. If regions 1 and
		// 3 are unlocked and 2 is not, the result is 3; it is never below 1.
		int max = 1;
		for (int i = 1; i <= MAX_REGIONS; i++)
		{
			if (!GetIsRegionLocked(i))
			{
				max = i;
			}
		}
		return max;
	}

	// A region is beaten once all its major races are won; that unlocks the next one.
	public bool IsRegionDefeated(int region)
	{
		// Defeat is the same as the major index having passed the last major, as checked by
		// IsEventTypeComplete.
		return IsEventTypeComplete(TTMissionTypes.major, region);
	}
	#endregion

	#region progress
	// The 1-based index of the next race of that type in the region.
	public int GetCurRaceTypeIndexForRegion(string type, int region)
	{
		RegionData regionData = GetRegionDataForTier(ResolveRegion(region));
		if (regionData == null)
		{
			return 1;
		}
		return regionData.GetCurIdx(type);
	}

	public int GetCurrentMajorMissionIndex(int region)
	{
		return GetCurRaceTypeIndexForRegion(TTMissionTypes.major, region);
	}

	// Moves the region on to its next race of that type; online stakes start again after the last one.
	public void IncrementRaceTypeIndexForRegion(string type, int region)
	{
		RegionData regionData = GetRegionDataForTier(ResolveRegion(region));
		Dictionary<int, Mission> missions = regionData != null ? regionData.GetMissions(type) : null;
		if (missions == null)
		{
			Logger.Warning("IncrementRaceTypeIndexForRegion: no " + type + " races in region " + region);
			return;
		}

		// For a type with 6 races at index 6, the next index is 7, one past the end, and further
		// calls keep it at 7. Online stakes wrap back to 1 instead.
		int next = regionData.GetCurIdx(type) + 1;
		if (type == TTMissionTypes.onlinestakes && next > missions.Count)
		{
			next = 1;
		}
		else if (next > missions.Count + 1)
		{
			next = missions.Count + 1;
		}
		PersistentData.SetDirty(false);
		regionData.SetCurIdx(type, next);
	}

	// Online stakes never run out; the other types are complete once their last race is won.
	public bool IsEventTypeComplete(string type, int region)
	{
		RegionData regionData = GetRegionDataForTier(ResolveRegion(region));
		Dictionary<int, Mission> missions = regionData != null ? regionData.GetMissions(type) : null;
		// Online stakes are never complete, and a type with no races counts as not complete
		// either.
		if (missions == null || missions.Count == 0 || type == TTMissionTypes.onlinestakes)
		{
			return false;
		}
		// A type is complete when its index has passed the race count, for example index 7 with 6
		// races.
		return regionData.GetCurIdx(type) > missions.Count;
	}

	// The next race of that type is the last one.
	public bool IsLastEvent(string type, int region)
	{
		RegionData regionData = GetRegionDataForTier(ResolveRegion(region));
		Dictionary<int, Mission> missions = regionData != null ? regionData.GetMissions(type) : null;
		if (missions == null || missions.Count == 0)
		{
			return false;
		}
		// This is true only while the index equals the race count; once the last race is won it
		// becomes false again.
		return regionData.GetCurIdx(type) == missions.Count;
	}

	// Races won out of the races of that type, as "won/total".
	public string GetFriendlyCountStringForMissionProgress(string type, int region)
	{
		RegionData regionData = GetRegionDataForTier(ResolveRegion(region));
		Dictionary<int, Mission> missions = regionData != null ? regionData.GetMissions(type) : null;
		if (missions == null)
		{
			return string.Empty;
		}
		// The races won are the index minus one, clamped to 0..count. Index 4 of 6 gives "3/6",
		// and online stakes show 0 again after wrapping to 1.
		int won = Mathf.Clamp(regionData.GetCurIdx(type) - 1, 0, missions.Count);
		return won + "/" + missions.Count;
	}

	public bool IsChampionshipUnlockedInRegion(int region)
	{
		// Index 5 means four majors have been won, so the championship is unlocked from then on.
		return GetCurrentMajorMissionIndex(ResolveRegion(region)) > MAJORS_TO_UNLOCK_CHAMPIONSHIP;
	}

	public bool DidCompleteChampionshipInRegion(int region)
	{
		return IsEventTypeComplete(TTMissionTypes.championship, region);
	}
	#endregion

	#region missions
	Mission GetCurMission(string type, int region)
	{
		RegionData regionData = GetRegionDataForTier(ResolveRegion(region));
		Dictionary<int, Mission> missions = regionData != null ? regionData.GetMissions(type) : null;
		if (missions == null)
		{
			return null;
		}
		Mission mission;
		// TryGetValue leaves null when no race has that index, for example once the index is one
		// past the end.
		missions.TryGetValue(regionData.GetCurIdx(type), out mission);
		return mission;
	}

	// The circuit button gives the beginner sprints until the FTUE is done.
	public Mission GetCurAmateurMission(int region)
	{
		// FTUEManager decides which dictionary is read, so the FTUE must be set up before this is
		// called.
		return GetCurMission(FTUEManager.Instance.IsFtueDone() ? TTMissionTypes.circuit : TTMissionTypes.ftue, region);
	}

	// null once every major of the region is won; -1 is the region shown on the map.
	public Mission GetCurMajorMission(int region = -1)
	{
		return GetCurMission(TTMissionTypes.major, region);
	}

	public Mission GetCurChampionshipMission(int region)
	{
		return GetCurMission(TTMissionTypes.championship, region);
	}

	// The online-stakes race; an index left past the last race (older saves) starts the round again.
	public Mission GetCurTrainingMission(int region)
	{
		RegionData regionData = GetRegionDataForTier(ResolveRegion(region));
		if (regionData == null || regionData.TrainingMissions.Count == 0)
		{
			return null;
		}
		// The modulo folds any index back into 1..count. With 6 races, index 8 gives (7 % 6) + 1 =
		// 2, and index 6 gives 6.
		int idx = (regionData.curIdxTraining - 1) % regionData.TrainingMissions.Count + 1;
		Mission mission;
		regionData.TrainingMissions.TryGetValue(idx, out mission);
		return mission;
	}
	#endregion

	#region popups seen
	public bool HasSeenRegionDefeatedPopup(int region)
	{
		// The popup-flag methods take the region as it is given. A negative region is not
		// resolved, so here it reads as false and setters ignore it.
		RegionData regionData = GetRegionDataForTier(region);
		return regionData != null && regionData.sawDefeatedPopup;
	}

	public void SetHasSeenRegionDefeatedPopup(int region)
	{
		RegionData regionData = GetRegionDataForTier(region);
		if (regionData != null)
		{
			// Only existing regions are marked; the setters ignore any other region without
			// logging.
			PersistentData.SetDirty(false);
			regionData.sawDefeatedPopup = true;
		}
	}

	public bool HasSeenBreedingPopupInRegion(int region)
	{
		RegionData regionData = GetRegionDataForTier(region);
		return regionData != null && regionData.sawBreedingPopup;
	}

	public void SetHasSeenRegionBreedingPopup(int region)
	{
		RegionData regionData = GetRegionDataForTier(region);
		if (regionData != null)
		{
			PersistentData.SetDirty(false);
			regionData.sawBreedingPopup = true;
		}
	}

	public bool HasSeenChampionshipUnlockedPopup(int region)
	{
		RegionData regionData = GetRegionDataForTier(region);
		return regionData != null && regionData.sawChampionshipUnlockedPopup;
	}

	public void SetHasSeenChampionshipUnlockedPopup(int region)
	{
		RegionData regionData = GetRegionDataForTier(region);
		if (regionData != null)
		{
			PersistentData.SetDirty(false);
			regionData.sawChampionshipUnlockedPopup = true;
		}
	}
	#endregion

	#region RecordWriter
	public void WriteRecord(MainRecord mainRecord)
	{
		RegionDataManagerRecord record = new RegionDataManagerRecord();
		record.currentRegionIdx = _curRegion;
		record.regions = new Dictionary<int, RegionRecord>();
		for (int i = 1; i <= MAX_REGIONS; i++)
		{
			// This indexes keys 1..MAX_REGIONS directly, which works because Awake creates all of
			// them.
			record.regions[i] = _regions[i].GenerateRecord();
		}
		mainRecord.regionDataManagerRecord = record;
	}

	public void ReadRecord(MainRecord mainRecord)
	{
		RegionDataManagerRecord record = mainRecord.regionDataManagerRecord;
		// A save without region data keeps the Awake defaults: region 1 is current and is the only
		// unlocked region.
		if (record == null)
		{
			return;
		}

		if (record.regions != null)
		{
			foreach (KeyValuePair<int, RegionRecord> pair in record.regions)
			{
				RegionData regionData = GetRegionDataForTier(pair.Key);
				if (regionData == null || pair.Value == null)
				{
					// Unknown region keys and null entries are logged and skipped, and regions
					// missing from the save keep their defaults.
					Logger.Warning("RegionDataManager: saved region " + pair.Key + " ignored");
					continue;
				}
				regionData.ReadRecord(pair.Value);
			}
		}

		// A missing current region reads as 1, and the value is clamped to 1..10. It is assigned
		// to the field directly, so no event fires and nothing is marked dirty. The map view then
		// starts on the same region.
		_curRegion = Mathf.Clamp(RecordUtils.GetValueOrDefault(record.currentRegionIdx, 1), 1, MAX_REGIONS);
		_curViewingRegion = _curRegion;
	}
	#endregion
}

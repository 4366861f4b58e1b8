/*
 * Holds one region's races in five dictionaries keyed by race index, along with one progress index
 * for each race type. Three switch methods map a type string to the matching dictionary or index,
 * and the manager uses them for all reads and writes. GenerateRecord and ReadRecord copy only the
 * progress indexes and popup flags to and from a RegionRecord, so the races themselves are
 * untouched.
 */
using System.Collections.Generic;

// One region (tier): its races by type and 1-based race index, and the player's progress in it.
public class RegionData
{
	public int index;

	public Dictionary<int, Mission> AmateurMissions = new Dictionary<int, Mission>();
	public Dictionary<int, Mission> MajorMissions = new Dictionary<int, Mission>();
	public Dictionary<int, Mission> ChampionshipMissions = new Dictionary<int, Mission>();
	public Dictionary<int, Mission> FTUEMissions = new Dictionary<int, Mission>();
	/// <summary>
	/// The online-stakes races live here, because GetMissions maps onlinestakes to this dictionary
	/// and GetCurIdx maps it to curIdxTraining.
	/// </summary>
	public Dictionary<int, Mission> TrainingMissions = new Dictionary<int, Mission>();

	// The next race of each type, 1-based; one past the last race once the type is complete.
	public int curIdxAmateur = 1;
	public int curIdxMajor = 1;
	public int curIdxChampionship = 1;
	public int curIdxFTUE = 1;
	public int curIdxTraining = 1;

	public bool isLocked;
	public bool sawDefeatedPopup;
	public bool sawBreedingPopup;
	public bool sawChampionshipUnlockedPopup;

	public RegionData(int regionIndex)
	{
		index = regionIndex;
		// Only region 1 starts unlocked.
		isLocked = regionIndex > 1;
	}

	public Dictionary<int, Mission> GetMissions(string type)
	{
		switch (type)
		{
			case TTMissionTypes.circuit:
				return AmateurMissions;
			case TTMissionTypes.major:
				return MajorMissions;
			case TTMissionTypes.championship:
				return ChampionshipMissions;
			case TTMissionTypes.ftue:
				return FTUEMissions;
			case TTMissionTypes.onlinestakes:
				return TrainingMissions;
			// An unknown type gives null, so callers must check the result before using the
			// dictionary.
			default:
				return null;
		}
	}

	public int GetCurIdx(string type)
	{
		switch (type)
		{
			case TTMissionTypes.circuit:
				return curIdxAmateur;
			case TTMissionTypes.major:
				return curIdxMajor;
			case TTMissionTypes.championship:
				return curIdxChampionship;
			case TTMissionTypes.ftue:
				return curIdxFTUE;
			case TTMissionTypes.onlinestakes:
				return curIdxTraining;
			default:
				// An unknown type reads as the first race, and SetCurIdx ignores it.
				return 1;
		}
	}

	public void SetCurIdx(string type, int value)
	{
		switch (type)
		{
			case TTMissionTypes.circuit:
				curIdxAmateur = value;
				break;
			case TTMissionTypes.major:
				curIdxMajor = value;
				break;
			case TTMissionTypes.championship:
				curIdxChampionship = value;
				break;
			case TTMissionTypes.ftue:
				curIdxFTUE = value;
				break;
			case TTMissionTypes.onlinestakes:
				curIdxTraining = value;
				break;
		}
	}

	public RegionRecord GenerateRecord()
	{
		RegionRecord record = new RegionRecord();
		record.index = index;
		record.curIdxAmateur = curIdxAmateur;
		record.curIdxMajor = curIdxMajor;
		record.curIdxTraining = curIdxTraining;
		record.curIdxFTUE = curIdxFTUE;
		record.curIdxChampionship = curIdxChampionship;
		record.isLocked = isLocked;
		record.sawDefeatedPopup = sawDefeatedPopup;
		record.sawBreedingPopup = sawBreedingPopup;
		record.sawChampionshipUnlockedPopup = sawChampionshipUnlockedPopup;
		return record;
	}

	// Progress only: the races stay as MISSION_DATA and the reward overrides made them.
	public void ReadRecord(RegionRecord record)
	{
		// A missing saved index reads as 1, and any value below 1 is raised to 1, so a saved 0 or
		// -3 becomes 1.
		curIdxAmateur = System.Math.Max(1, RecordUtils.GetValueOrDefault(record.curIdxAmateur, 1));
		curIdxMajor = System.Math.Max(1, RecordUtils.GetValueOrDefault(record.curIdxMajor, 1));
		curIdxTraining = System.Math.Max(1, RecordUtils.GetValueOrDefault(record.curIdxTraining, 1));
		curIdxFTUE = System.Math.Max(1, RecordUtils.GetValueOrDefault(record.curIdxFTUE, 1));
		curIdxChampionship = System.Math.Max(1, RecordUtils.GetValueOrDefault(record.curIdxChampionship, 1));
		// With no saved lock flag, the default matches the constructor: every region above 1 is
		// locked.
		isLocked = RecordUtils.GetValueOrDefault(record.isLocked, index > 1);
		sawDefeatedPopup = RecordUtils.GetValueOrDefault(record.sawDefeatedPopup, false);
		sawBreedingPopup = RecordUtils.GetValueOrDefault(record.sawBreedingPopup, false);
		sawChampionshipUnlockedPopup = RecordUtils.GetValueOrDefault(record.sawChampionshipUnlockedPopup, false);

		// Region 1 stays unlocked even when the save says otherwise.
		if (index == 1)
		{
			isLocked = false;
		}
	}
}

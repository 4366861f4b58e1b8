using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

// The six horses of a race: the user's in "UserHorseContainer" and five CPU horses with SlingshotAI, one a lane.
public class HorseManager : MonoBehaviour
{
	public static HorseManager Instance;

	const int CPU_HORSE_COUNT = 5;
	const float WALK_IN_DISTANCE = 15f;
	const float WALK_IN_TIME = 3f;
	const float CPU_START_SHARE = 0.1f;
	const float PHOTO_FINISH_LEAD_TIME = 1f;
	const float PHOTO_FINISH_GAP = 0.5f;
	/// <summary>
	/// Indexed by CPU number 0 to 4, like CPU_NAMES. Both must hold CPU_HORSE_COUNT entries.
	/// </summary>
	static readonly float[] CPU_STRENGTH = { 0.9f, 0.95f, 1f, 1.05f, 1.1f };
	static readonly string[] CPU_NAMES = { "Silver Arrow", "Midnight Run", "Lucky Clover", "Red Comet", "Storm Chaser" };

	HorseController _userHorse;
	List<HorseController> _horses = new List<HorseController>();
	List<HorseController> _finishOrder;
	Dictionary<HorseController, float> _finishTimes;
	float _raceTime;
	bool _isRacing;
	bool _didPhotoFinish;

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		Mission mission = UserDataManager.Instance._activeMission;
		Horse userHorse = DebugRaceSimManager.IsEnabled() ? DebugRaceSimManager.CurConfig().UserHorse : UserHorseManager.GetActiveHorse();
		// Random.Range with ints excludes the upper bound, so this picks a lane from 0 to 5.
		int userLane = Random.Range(0, CPU_HORSE_COUNT + 1);

		_userHorse = CreateHorse("UserHorseContainer", false);
		_userHorse.SetHorse(userHorse, true, userLane);
		_horses.Add(_userHorse);

		int cpu = 0;
		// The CPU index only counts lanes the user does not hold, so it differs from the lane. The
		// horse number is lane + 1.
		for (int lane = 0; lane <= CPU_HORSE_COUNT; lane++)
		{
			if (lane == userLane)
			{
				continue;
			}
			HorseController hc = CreateHorse("CPUHorse" + (cpu + 1), true);
			hc.GetComponent<SlingshotAI>().UserHorseController = _userHorse;
			hc.SetHorse(CreateCpuHorse(mission, userHorse, cpu, lane), false, lane);
			_horses.Add(hc);
			cpu++;
		}

		foreach (HorseController hc in _horses)
		{
			LaneManager.Instance.SetHorseToLaneNumber(hc.laneNumber, hc.transform);
		}
	}

	// Made inactive so that a CPU horse's controller finds its AI when both wake.
	HorseController CreateHorse(string objectName, bool isCpu)
	{
		GameObject go = new GameObject(objectName);
		go.SetActive(false);
		go.transform.SetParent(transform, false);
		HorseController hc = isCpu ? go.AddComponent<SlingshotAI>().GetComponent<HorseController>() : go.AddComponent<HorseController>();
		go.SetActive(true);
		return hc;
	}

	// A CPU horse is as strong as the race asks, spread a little across the field and moved by the user's fudge;
	// in online stakes it is matched against the user's own horse.
	Horse CreateCpuHorse(Mission mission, Horse userHorse, int idx, int lane)
	{
		Horse h = new Horse(Horse.GeneticSource.Theoretical);
		h.name = CPU_NAMES[idx];
		h.number = lane + 1;
		// Debug races copy only the four attributes and apply no fudge.
		if (DebugRaceSimManager.IsEnabled())
		{
			Horse config = DebugRaceSimManager.CurConfig().CPUHorse;
			h.attr1 = config.attr1;
			h.attr2 = config.attr2;
			h.attr3 = config.attr3;
			h.attr4 = config.attr4;
			return h;
		}

		float fudge = UserDataManager.Instance.userData.dynamicDifficultyFudge;
		if (mission.type == TTMissionTypes.onlinestakes)
		{
			TTRuntimeVars vars = TTRuntime.Instance.Variables;
			// Stakes CPUs sit above the user's own attributes by a base times a multiplier, plus
			// the fudge.
			h.attr1 = userHorse.attr1 + vars.stakesCpuBaseAttr1 * vars.stakesBaseDifficultyMult + fudge;
			h.attr2 = userHorse.attr2 + vars.stakesCpuBaseAttr2 * vars.stakesBaseDifficultyMult + fudge;
			h.attr3 = userHorse.attr3 + vars.stakesCpuBaseAttr3 * vars.stakesBaseDifficultyMult + fudge;
			h.attr4 = userHorse.attr4 + vars.stakesCpuBaseAttr4 * vars.stakesBaseDifficultyMult + fudge;
		}
		else
		{
			// Example: a requirement of 200 at strength 1.1 gives 220, plus the fudge.
			h.attr1 = mission.req_attr1 * CPU_STRENGTH[idx] + fudge;
			h.attr2 = mission.req_attr2 * CPU_STRENGTH[idx] + fudge;
			h.attr3 = mission.req_attr3 * CPU_STRENGTH[idx] + fudge;
			h.attr4 = mission.req_attr4 * CPU_STRENGTH[idx] + fudge;
		}
		return h;
	}

	#region before the race
	public void StartHorsesWalkingToGate()
	{
		foreach (HorseController hc in _horses)
		{
			Vector3 gate = hc.transform.position;
			// Each horse starts 15 back along x and tweens to its gate over 3 seconds.
			hc.transform.position = gate - new Vector3(WALK_IN_DISTANCE, 0f, 0f);
			hc.transform.DOMove(gate, WALK_IN_TIME);
		}
	}

	public void StickHorsesInGate()
	{
		foreach (HorseController hc in _horses)
		{
			// Stops the walk-in tween, so it cannot move a horse after it has been snapped to the
			// gate.
			hc.transform.DOKill();
			hc.transform.position = LaneManager.Instance.GetLaneTransformsFromLaneNumber(hc.laneNumber)[0].position;
		}
	}

	public void HideCPUHorses()
	{
		foreach (HorseController hc in _horses)
		{
			if (!hc.IS_USER_HORSE)
			{
				hc.gameObject.SetActive(false);
			}
		}
	}
	#endregion

	#region the race
	// The gates open: the user's start result gives its horse a running start.
	public void StartRace(Helpers.RaceStartResult startResult)
	{
		StickHorsesInGate();
		_raceTime = 0f;
		_isRacing = true;
		foreach (HorseController hc in _horses)
		{
			// CPU horses always leave with 0.1, the same as a GOOD start.
			hc.StartRunning(hc.IS_USER_HORSE ? GetStartShare(startResult) : CPU_START_SHARE);
		}
		if (DebugRaceSimManager.IsEnabled())
		{
			StartCoroutine(SimulateWhips(DebugRaceSimManager.CurConfig()));
		}
	}

	// The share of its top speed a horse leaves the gate with, as good as its start; also the start bonus's share of the reward.
	public static float GetStartShare(Helpers.RaceStartResult startResult)
	{
		switch (startResult)
		{
			case Helpers.RaceStartResult.PERFECT:
				return 0.3f;
			case Helpers.RaceStartResult.GREAT:
				return 0.2f;
			case Helpers.RaceStartResult.GOOD:
				return 0.1f;
			default:
				return 0f;
		}
	}

	// The debug simulation whips the user horse as its configuration says, with the HUD's power for that distance.
	IEnumerator SimulateWhips(DebugRaceSimConfig config)
	{
		// A delay of zero or less means the simulation never whips.
		while (_isRacing && config.DelayBetweenWhips > 0f)
		{
			yield return new WaitForSeconds(config.DelayBetweenWhips);
			float d = config.WhipDistFromPerfect;
			float power = 1.2f;
			// Power by distance from perfect: over 28 either way gives 0.3, over 20 or under -3
			// gives 0.7, over 3 gives 1.05, and -3 to 3 gives 1.2.
			if (d > 28f || d < -28f)
			{
				power = 0.3f;
			}
			else if (d > 20f || d < -3f)
			{
				power = 0.7f;
			}
			else if (d > 3f)
			{
				power = 1.05f;
			}
			_userHorse.UserHorseWhip(power);
		}
	}

	void Update()
	{
		if (!_isRacing)
		{
			return;
		}
		_raceTime += Time.deltaTime;

		// On a tie the earlier horse stays leader, and the user horse is first in the list.
		HorseController leader = _horses[0];
		foreach (HorseController hc in _horses)
		{
			if (hc.GetRaceProgress() > leader.GetRaceProgress())
			{
				leader = hc;
			}
		}

		// A full race passes the line once on its first lap; it counts from half way.
		if (!FinishLine.Instance.IsActive() && leader.GetRaceProgress() > 0.5f)
		{
			FinishLine.Instance.Activate();
		}

		// A close finish for the user horse is slowed down for the photo.
		if (!_didPhotoFinish && FinishLine.Instance.IsActive() && _userHorse.GetTimeToFinish() < PHOTO_FINISH_LEAD_TIME)
		{
			_didPhotoFinish = true;
			foreach (HorseController hc in _horses)
			{
				if (hc != _userHorse && Mathf.Abs(hc.GetTimeToFinish() - _userHorse.GetTimeToFinish()) < PHOTO_FINISH_GAP)
				{
					InGameFlowManager.Instance.SetState(InGameFlowManager.FlowState.PhotoFinish);
					break;
				}
			}
		}
	}

	// The user is across: the horses still running are timed from their distance left at their speed.
	public void OnUserHorseFinished()
	{
		_isRacing = false;
		_finishTimes = new Dictionary<HorseController, float>();
		foreach (HorseController hc in _horses)
		{
			// Example: at a race time of 60 with 2.5 seconds still to run, a horse is timed at
			// 62.5.
			_finishTimes[hc] = FinishLine.Instance.HasCrossed(hc) ? FinishLine.Instance.GetTime(hc) : _raceTime + hc.GetTimeToFinish();
			hc.StopRunning();
		}
		_finishOrder = new List<HorseController>(_horses);
		// List.Sort is not stable, so horses with equal times can come out in either order.
		_finishOrder.Sort((a, b) => _finishTimes[a].CompareTo(_finishTimes[b]));
		InGameFlowManager.Instance.OnRaceFinished();
	}
	#endregion

	#region results
	public bool IsRacing()
	{
		return _isRacing;
	}

	public float GetRaceTime()
	{
		return _raceTime;
	}

	public List<HorseController> GetAllHorses()
	{
		return _horses;
	}

	public HorseController GetUserHorseController()
	{
		return _userHorse;
	}

	public List<HorseController> GetFinishOrder()
	{
		return _finishOrder;
	}

	/// <summary>
	/// Only valid after OnUserHorseFinished has filled the times.
	/// </summary>
	public float GetFinishTime(HorseController hc)
	{
		return _finishTimes[hc];
	}

	// 1-based place of the user horse.
	public int GetUserPlace()
	{
		return _finishOrder.IndexOf(_userHorse) + 1;
	}

	// "N-1": the field's strength against the horse's own (Speed, Acceleration, Stamina and Finish together).
	public int GetOdds(HorseController horse)
	{
		float total = 0f;
		foreach (HorseController hc in _horses)
		{
			total += GetStrength(hc.horse);
		}
		float mine = GetStrength(horse.horse);
		// Example: six horses of strength 400 each give a total of 2400, so 2000 / 400 = 5. Odds
		// never drop below 1.
		return Mathf.Max(1, Mathf.RoundToInt((total - mine) / mine));
	}

	public static float GetStrength(Horse h)
	{
		return h.attr1 + h.attr2 + h.attr3 + h.attr4;
	}
	#endregion
}

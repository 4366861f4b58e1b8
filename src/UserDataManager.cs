using System;
using System.Collections;
using UnityEngine;

// Owns the player's User; it is saved through PersistentData.
public class UserDataManager : MonoBehaviour
{
	public static UserDataManager Instance;

	public User userData;
	public Mission _activeMission;

	// The daily bonus comes back this long after the last one (the wheel's timer counts to it).
	private const double DAILY_BONUS_HOURS = 23d;

	void Awake()
	{
		Instance = this;
		userData = new User();
	}

	// Runs once the save is loaded.
	void Start()
	{
		StartCoroutine(DailyBonusCheck());
	}

	// Each second: play time counts down the first-time offer; a new day of play gives a free spin of the wheel and
	// the day's ads, and a missed day starts the count of days again.
	IEnumerator DailyBonusCheck()
	{
		while (true)
		{
			float checkTime = Time.time;
			yield return new WaitForSeconds(1f);
			userData.elapsedGameTime += Time.time - checkTime;

			TimeSpan sinceBonus = TTDateTime.Now - userData.lastBonusDate;
			if (sinceBonus.TotalHours >= DAILY_BONUS_HOURS)
			{
				userData.consecutiveDaysPlayed = sinceBonus.TotalHours < DAILY_BONUS_HOURS + 24d ? userData.consecutiveDaysPlayed + 1 : 1;
				userData.freeSpins = 1;
				userData.adsWatchedToday = 0;
				userData.lastBonusDate = TTDateTime.Now;
				Logger.Info("[UserDataManager] Daily bonus: day " + userData.consecutiveDaysPlayed, "cyan");
			}
		}
	}

	// The active race is won: its progress moves on and its reward, with the race's bonuses, is paid.
	public void CompleteActiveMission(RaceType.RaceBonus bonuses = null)
	{
		RegionDataManager.Instance.IncrementRaceTypeIndexForRegion(_activeMission.type, _activeMission.region);
		uint total = _activeMission.reward + (bonuses != null ? bonuses.GetTotal() : 0);
		ResourceManager.Instance.AddCash((int)total, ResourceManager.Category.RaceReward, GetAnalyticsCodeForActiveMission());
		userData.totalMissions++;
		if (_activeMission.type == TTMissionTypes.ftue)
		{
			userData.ftuePhaseIndex++;
		}
	}

	// For example "R1-circuit-2": the region, type and number of the active race.
	public string GetAnalyticsCodeForActiveMission()
	{
		if (_activeMission == null)
		{
			return string.Empty;
		}
		return "R" + _activeMission.region + "-" + _activeMission.type + "-" + _activeMission.idx;
	}

	// The jockey wears the pumpkin head (a part named in the space-separated equipped list).
	public bool IsPumpkinHeadEquipped()
	{
		return (" " + userData.equippedJockeyParts + " ").Contains(" pumpkinhead ");
	}
}

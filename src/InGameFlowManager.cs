using UnityEngine;
using PhotoFinish.Storage;

// The race's states, from the intro to the results, and the way back to the map.
public class InGameFlowManager : MonoBehaviour
{
	public static InGameFlowManager Instance;

	public enum FlowState
	{
		Intro,
		Countdown,
		Race,
		PhotoFinish,
		PostRace
	}

	const float RESULTS_DELAY = 2f;
	/// <summary>
	/// Each point of odds above 1 adds 2% of the reward: reward 1000 at odds 5 gives 1000 × 4 ×
	/// 0.02 = 80; at odds 1 the bonus is 0.
	/// </summary>
	const float ODDS_BONUS_SHARE_PER_POINT = 0.02f;

	FlowState _state;
	bool _hasState;
	bool _isPaused;
	uint _raceWinnings;
	float _timeScaleBeforePause = 1f;

	void Awake()
	{
		Instance = this;
		LoadingScreenScript.OnLoadComplete += HandleOnLoadComplete;
	}

	void OnDestroy()
	{
		LoadingScreenScript.OnLoadComplete -= HandleOnLoadComplete;
	}

	void HandleOnLoadComplete()
	{
		// Unsubscribes at once so that a later load, such as Finish's load of Main, does not start
		// the intro again.
		LoadingScreenScript.OnLoadComplete -= HandleOnLoadComplete;
		SetState(FlowState.Intro);
		// The debug sim still starts and ends the intro, then goes straight on to the countdown.
		if (DebugRaceSimManager.IsEnabled())
		{
			SetState(FlowState.Countdown);
		}
	}

	public void SetState(FlowState state)
	{
		// The first call has nothing to end; without the flag it would end an Intro that never
		// started, since _state defaults to Intro.
		if (_hasState)
		{
			EndState(_state);
		}
		_state = state;
		_hasState = true;
		Logger.Info("[InGameFlowManager] state " + state, "cyan");

		switch (state)
		{
			case FlowState.Intro:
				// A wager left from an earlier race never carries over; only one set after the
				// intro starts is paid for at the gates.
				UserDataManager.Instance._activeMission.wager = null;
				IntroState.Instance.StateStart();
				break;
			case FlowState.Countdown:
				CountdownState.Instance.StateStart();
				break;
			case FlowState.Race:
				StartRace();
				break;
			case FlowState.PhotoFinish:
				PhotoFinishState.Instance.StateStart();
				break;
			case FlowState.PostRace:
				PostRaceState.Instance.StateStart();
				break;
		}
	}

	void EndState(FlowState state)
	{
		switch (state)
		{
			case FlowState.Intro:
				IntroState.Instance.StateEnd();
				break;
			case FlowState.Countdown:
				CountdownState.Instance.StateEnd();
				break;
			// Leaving the photo finish always puts the time scale back to 1, whatever that state
			// set.
			case FlowState.PhotoFinish:
				PhotoFinishState.Instance.StateEnd();
				TTUtils.SetTimeScale(1f);
				break;
			case FlowState.PostRace:
				PostRaceState.Instance.StateEnd();
				break;
		}
	}

	// The gates open: the HUD shows, the horses run and the wager's bet is taken.
	void StartRace()
	{
		Mission mission = UserDataManager.Instance._activeMission;
		if (mission.wager != null)
		{
			Wager wager = mission.wager;
			string id = UserDataManager.Instance.GetAnalyticsCodeForActiveMission();
			if (wager.BetAmount > 0)
			{
				ResourceManager.Instance.DeductCash((int)wager.BetAmount, "Wager", id);
			}
			if (wager.PremiumCost > 0)
			{
				ResourceManager.Instance.DeductPremium(wager.PremiumCost, "Wager", id);
				// Only a premium bet starts the all-in cooldown; its end time is kept as text in
				// PlayerPrefs.
				TTDateTime cooldownEnd = TTDateTime.Now.AddMinutes(TTRuntime.Instance.Variables.allInBetCooldownInMinutes);
				PlayerPrefs.SetString(PlayerPrefKeys.AllInCooldownTime, cooldownEnd.ToString());
			}
			// Counted once for each race run with a wager, even when both of its costs are 0.
			UserDataManager.Instance.userData.wagerAttempts++;
		}

		ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_GAMEPLAYHUD, ScreenTweens.NONE);
		if (IntroCameraManager.Instance != null)
		{
			IntroCameraManager.Instance.OnRaceStart();
		}
		HorseManager.Instance.StartRace(Helpers.instance._raceStartResult);
		if (AudioManager.instance != null)
		{
			AudioManager.instance.PlayGateOpenSound();
			AudioManager.instance.PlayGallopSound();
		}
	}

	// The user horse is across: the race is settled and saved, then the results show.
	public void OnRaceFinished()
	{
		HorseManager hm = HorseManager.Instance;
		HorseController user = hm.GetUserHorseController();
		int place = hm.GetUserPlace();
		float time = hm.GetFinishTime(user);
		bool didWin = place == 1;

		if (DebugRaceSimManager.IsEnabled())
		{
			DebugRaceSimManager.ReportRaceResult(didWin, GetSimReport());
		}
		else
		{
			// The debug sim settles nothing: no stats, cash, leaderboard or save.
			SettleRace(place, time, hm.GetOdds(user));
		}
		// Invoke finds these methods by name, so renaming Finish or ShowResults breaks this
		// without an error. After 2 s the debug sim goes back to Main; otherwise the results show.
		Invoke(DebugRaceSimManager.IsEnabled() ? "Finish" : "ShowResults", RESULTS_DELAY);
	}

	void ShowResults()
	{
		SetState(FlowState.PostRace);
	}

	void SettleRace(int place, float time, int odds)
	{
		UserDataManager udm = UserDataManager.Instance;
		Mission mission = udm._activeMission;
		Horse horse = UserHorseManager.GetActiveHorse();
		bool didWin = place == 1;

		RaceType.RaceBonus bonuses = new RaceType.RaceBonus();
		if (didWin)
		{
			bonuses.Start = (uint)(mission.reward * HorseManager.GetStartShare(Helpers.instance._raceStartResult));
			bonuses.Odds = (uint)(mission.reward * (odds - 1) * ODDS_BONUS_SHARE_PER_POINT);
			if (mission.wager != null)
			{
				bonuses.Wager = mission.GetWagerWinnings();
				ResourceManager.Instance.AddCash((int)bonuses.Wager, "Wager", udm.GetAnalyticsCodeForActiveMission());
			}
			udm.CompleteActiveMission(bonuses);
		}

		horse.stats.starts++;
		if (place == 1)
		{
			horse.stats.firsts++;
			if (mission.type == TTMissionTypes.major)
			{
				horse.stats.majorRacesWon++;
			}
			else if (mission.type == TTMissionTypes.championship)
			{
				horse.stats.championshipRacesWon++;
			}
		}
		else if (place == 2)
		{
			horse.stats.seconds++;
		}
		else if (place == 3)
		{
			horse.stats.thirds++;
		}
		if (didWin)
		{
			horse.stats.totalEarnings += (int)(mission.reward + bonuses.GetTotal());
		}
		if (mission.length == RaceType.RaceLength.FULL)
		{
			// Min can only lower the record, so a stored 0 would never be replaced.
			horse.stats.fastestFull = Mathf.Min(horse.stats.fastestFull, time);
		}
		else
		{
			horse.stats.fastestSprint = Mathf.Min(horse.stats.fastestSprint, time);
		}
		// A loss resets the streak; the difficulty fudge rises by bump on a win and falls by it on
		// a loss, with no bound here.
		udm.userData.winStreak = didWin ? udm.userData.winStreak + 1 : 0;
		float bump = TTRuntime.Instance.Variables.dynamicDifficultyBump;
		udm.userData.dynamicDifficultyFudge += didWin ? bump : -bump;
		_raceWinnings = didWin ? mission.reward + bonuses.GetTotal() + bonuses.Wager : 0;
		if (mission.type == TTMissionTypes.onlinestakes)
		{
			// On a loss this reports 0.
			LeaderboardInterface.ReportScore(_raceWinnings);
		}

		TTAnalyticsManager.Instance.TrackRaceEvent(didWin ? TTEventNames.RaceAction.Win : TTEventNames.RaceAction.Lose, bonuses, mission.wager, didWin);
		PersistentData.SetDirty(true);
	}

	// The numbers DebugRaceSimManager writes for the user and cpu_horse_1..5.
	OmniataDictionary GetSimReport()
	{
		OmniataDictionary report = new OmniataDictionary();
		HorseManager hm = HorseManager.Instance;
		int cpu = 0;
		foreach (HorseController hc in hm.GetAllHorses())
		{
			string key = hc.IS_USER_HORSE ? "user_horse" : "cpu_horse_" + (++cpu);
			// A horse missing from the finish order has IndexOf -1, so its position reads 0.
			report.Add(key + "_finishpos", (hm.GetFinishOrder().IndexOf(hc) + 1).ToString());
			report.Add(key + "_finishtime", hm.GetFinishTime(hc).ToString("0.000"));
			report.Add(key + "_speed", hc._physics_top_speed.ToString());
			report.Add(key + "_accel", hc._physics_accel.ToString());
			report.Add(key + "_attribs", HorseManager.GetStrength(hc.horse).ToString());
		}
		return report;
	}

	// The cash the user won in this race: reward, bonuses and wager.
	public uint GetRaceWinnings()
	{
		return _raceWinnings;
	}

	public void TogglePause()
	{
		_isPaused = !_isPaused;
		if (_isPaused)
		{
			// Saved so that unpausing restores a slowed time scale rather than 1.
			_timeScaleBeforePause = Time.timeScale;
			TTUtils.SetTimeScale(0f);
		}
		else
		{
			TTUtils.SetTimeScale(_timeScaleBeforePause);
		}
	}

	// Back to the Main scene through the loading screen; the map opens once it is loaded.
	public void Finish()
	{
		// A pause or a photo finish may have left time slowed or stopped.
		TTUtils.SetTimeScale(1f);
		UserDataManager.Instance._activeMission.wager = null;
		Helpers.instance.SCENE_TO_LOAD = "Main";
		// Subscribed before the loading screen opens, so the completion is not missed.
		LoadingScreenScript.OnLoadComplete += HandleOnMainLoaded;
		ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_LOADING, ScreenTweens.NONE);
	}

	/// <summary>
	/// Static, so it does not depend on this manager once the Main scene replaces it; it
	/// unsubscribes itself so it runs once.
	/// </summary>
	static void HandleOnMainLoaded()
	{
		LoadingScreenScript.OnLoadComplete -= HandleOnMainLoaded;
		ScreenManager.Instance.InitializeNewScreen(Helpers.instance.IS_DEBUG_RACE ? Screens.SCREEN_DEBUGRACE : Screens.SCREEN_MAP, ScreenTweens.NONE);
		// Set after the map opens, so Back from the map goes to the main menu.
		ScreenManager.Instance.ResetLastScreen(Screens.SCREEN_MAINMENU);
		if (HUDScript.Instance != null)
		{
			HUDScript.Instance.ShowHUD();
		}
	}
}

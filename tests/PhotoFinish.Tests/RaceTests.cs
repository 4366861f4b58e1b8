/*
 * Plays races end to end in a GameSession: from the main menu and map, through loading and the
 * intro, to the run, results, payouts, wagers, crowns, majors, pause and camera, and what survives
 * a restart. OpenMainMenu writes a returning player's save, logs in, closes the IAP screen and
 * backdates the crown-box claim. With strong set, it also raises the active horse's attr1 and
 * attr2. LoadRace skips the map by setting the active mission and opening the loading screen for
 * the Gameplay scene. StartRace dismisses the intro and checks the HUD, and RunToResults waits in
 * game time for the results screen.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityStandIn;
using Xunit;

// The race, from PLAY on the map to the results, the reward, the progress and the save.
[Collection("Game")]
public class RaceTests
{
	// A returning player on the main menu whose crown box is ready; strong: the active horse outruns tier 1.
	static void OpenMainMenu(GameSession game, bool strong, uint cash = 1500)
	{
		// Cash is a parameter so the refused-wager test can start at 300.
		File.WriteAllText(Path.Combine(game.DataPath, "save.json"),
			"{\"user\":{\"age\":30,\"isNewUser\":false,\"ftuePhaseIndex\":3,\"cash\":" + cash + ",\"premium\":25,\"energy\":7,\"nickName\":\"Rider\"}}");
		game.Restart();
		game.Send("IntroScreen", "OnGuestLogin");
		game.Send("IAPScreen", "OnExitScreen");
		// A claim 48 hours back leaves the box ready. The crown test later sets it to now to make
		// the box cool down.
		game.User.lastCrownBoxClaimDate = TTDateTime.Now.AddHours(-48);
		if (strong)
		{
			Horse horse = UserHorseManager.GetActiveHorse();
			horse.attr1 = 600f;
			horse.attr2 = 600f;
		}
	}

	// The race the map's PLAY would start, loaded through the loading screen.
	static void LoadRace(GameSession game, Mission mission)
	{
		// The mission is set before the loading screen opens, so the Gameplay scene starts this
		// race.
		UserDataManager.Instance._activeMission = mission;
		HUDScript.Instance.HideHUD();
		Helpers.instance.SCENE_TO_LOAD = "Gameplay";
		ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_LOADING, "TWEEN_NONE");
		game.Wait(2f);
	}

	static void StartRace(GameSession game)
	{
		game.Send("RaceIntroScreen", "OnContinueClicked");
		// 3.5 s of game time must be enough for the intro to give way to the gameplay HUD.
		game.Wait(3.5f);
		Assert.True(game.IsShown("GameplayHud"));
	}

	static void RunToResults(GameSession game)
	{
		// The race must finish within 120 one-second game waits, or the assert fails.
		for (int i = 0; i < 120 && !game.IsShown("RaceFinishFull"); i++)
		{
			game.Wait(1f);
		}
		Assert.True(game.IsShown("RaceFinishFull"));
	}

	[Fact]
	public void ACircuitRaceFromTheMapIsRunWonPaidAndKeptAfterARestart()
	{
		using (GameSession game = new GameSession())
		{
			OpenMainMenu(game, true);
			game.Send("MainMenuScreen", "OnPlayButtonClicked");
			game.Wait(2f);
			Mission mission = UserDataManager.Instance._activeMission;
			Assert.Equal("circuit", mission.type);
			// PLAY on the map with the barn button spends one energy (7 to 6) and opens the race
			// intro.
			game.Send("MapScreenScroll", "OnPlayButtonClicked", game.Find("BarnButton"));
			game.Wait(4f);
			Assert.Equal(6, game.User.energy);
			Assert.True(game.IsShown("RaceIntroScreen"));

			StartRace(game);
			game.Wait(3f);
			// Three seconds in, the race clock has moved and the progress marker has left its
			// start.
			Assert.NotEqual("0.00", game.Label("TimeElapsed"));
			Assert.True(game.Find("Marker").transform.localPosition.x > -200f);
			// The whip is sent twice, once through Send and once by SendMessage on the HUD object;
			// afterwards the user's horse must have a positive whip boost.
			game.Send("GameplayHud", "OnWhipButtonPressed");
			game.Find("GameplayHud").SendMessage("OnWhipButtonPressed");
			Assert.True(HorseManager.Instance.GetUserHorseController()._physics_whip_boost > 0f);

			RunToResults(game);
			// The six result rows must hold six different names.
			string[] names = Enumerable.Range(1, 6).Select(i => game.Find("Row" + i).transform.Find("NameLabel").GetComponent<UILabel>().text).ToArray();
			Assert.Equal(6, names.Distinct().Count());
			Assert.Equal("Dash", names[0]);
			Assert.Equal("1", game.Find("Row1").transform.Find("PlaceLabel").GetComponent<UILabel>().text);
			// A finish time reads as 00, two digits and three digits, separated by colons.
			Assert.Matches(@"^00:\d\d:\d\d\d$", game.Find("Row6").transform.Find("TimeLabel").GetComponent<UILabel>().text);
			// The win pays at least the mission reward on top of the starting 1500.
			Assert.True(game.User.cash >= 1500 + mission.reward);
			// Winning moves region 1's circuit index to 2.
			Assert.Equal(2, RegionDataManager.Instance.GetCurRaceTypeIndexForRegion("circuit", 1));
			uint cash = game.User.cash;

			game.Send("RaceFinishFull", "OnContinueClicked");
			game.Wait(2f);
			Assert.True(game.IsShown("MapScreenScroll"));

			// After the restart, cash, the circuit index and the horse's stats come back from the
			// save.
			game.Restart();
			Assert.Equal(cash, game.User.cash);
			Assert.Equal(2, RegionDataManager.Instance.GetCurRaceTypeIndexForRegion("circuit", 1));
			Assert.Equal(1, UserHorseManager.GetActiveHorse().stats.starts);
			Assert.Equal(1, UserHorseManager.GetActiveHorse().stats.firsts);
			Assert.True(UserHorseManager.GetActiveHorse().stats.fastestSprint < 999f);
		}
	}

	[Fact]
	public void TheMapGivesTheBeginnerSprintUntilTheLastIsWonThenShowsEverything()
	{
		using (GameSession game = new GameSession())
		{
			OpenMainMenu(game, true);
			// Puts the player back in the tutorial at index 2, so the map hides the major event
			// and offers Beginner Sprint 2.
			game.User.ftuePhaseIndex = 2;
			RegionDataManager.Instance.GetRegionDataForTier(1).curIdxFTUE = 2;
			game.Send("MainMenuScreen", "OnPlayButtonClicked");
			game.Wait(2f);
			Assert.False(game.IsShown("MajorEventButton"));
			game.Send("MapScreenScroll", "OnPlayButtonClicked", game.Find("EventInfoPane"));
			game.Wait(4f);
			Assert.Equal("Beginner Sprint 2", game.Label("RaceNameLabel"));

			StartRace(game);
			RunToResults(game);
			game.Send("RaceFinishFull", "OnContinueClicked");
			game.Wait(2f);
			// Winning the last beginner sprint ends the tutorial, shows the major event and makes
			// USA Circuit 1 the active mission.
			Assert.True(FTUEManager.Instance.IsFtueDone());
			Assert.True(game.IsShown("MajorEventButton"));
			Assert.Equal("USA Circuit 1", UserDataManager.Instance._activeMission.objective);
		}
	}

	[Fact]
	public void AWonWagerPaysItsWinnings()
	{
		using (GameSession game = new GameSession())
		{
			OpenMainMenu(game, true);
			Mission mission = RegionDataManager.Instance.GetCurAmateurMission(1);
			LoadRace(game, mission);
			// The small wager bets exactly the mission reward, and starting the race takes it,
			// leaving 1500 − reward.
			game.Send("SmallWager", "OnComponentClicked");
			Assert.Equal(mission.reward, mission.wager.BetAmount);
			StartRace(game);
			Assert.Equal(1500 - mission.reward, game.User.cash);

			RunToResults(game);
			// Although the bet left 1500 − reward, a win ends at least 2 × reward above 1500.
			Assert.True(game.User.cash >= 1500 + mission.reward * 2);
			Assert.Equal(1, game.User.wagerAttempts);
		}
	}

	[Fact]
	public void ALostWagerIsGone()
	{
		using (GameSession game = new GameSession())
		{
			OpenMainMenu(game, false);
			Mission mission = RegionDataManager.Instance.GetCurAmateurMission(1);
			LoadRace(game, mission);
			game.Send("SmallWager", "OnComponentClicked");
			StartRace(game);
			// A CPU horse is recorded as crossing at time 0, so the user's weak horse cannot win.
			FinishLine.Instance.RecordCrossing(HorseManager.Instance.GetAllHorses().First(hc => !hc.IS_USER_HORSE), 0f);
			RunToResults(game);

			// After the loss, the fudge is −2, the bet stays gone, the circuit index stays at 1,
			// and the horse has one start with no wins.
			Assert.Equal(-2f, game.User.dynamicDifficultyFudge);
			Assert.Equal(1500 - mission.reward, game.User.cash);
			Assert.Equal(1, RegionDataManager.Instance.GetCurRaceTypeIndexForRegion("circuit", 1));
			Assert.Equal(1, UserHorseManager.GetActiveHorse().stats.starts);
			Assert.Equal(0, UserHorseManager.GetActiveHorse().stats.firsts);
		}
	}

	[Fact]
	public void AWagerThePlayerCannotAffordIsRefused()
	{
		using (GameSession game = new GameSession())
		{
			OpenMainMenu(game, true, 300);
			Mission mission = RegionDataManager.Instance.GetCurAmateurMission(1);
			LoadRace(game, mission);
			// With 300 cash the big wager is refused, so no wager is set and starting the race
			// takes nothing.
			game.Send("BigWager", "OnComponentClicked");
			Assert.Null(mission.wager);
			StartRace(game);
			Assert.Equal(300u, game.User.cash);
		}
	}

	[Fact]
	public void TheAllInWagerCostsHorseshoesAndThenCoolsDown()
	{
		using (GameSession game = new GameSession())
		{
			OpenMainMenu(game, true);
			Mission mission = RegionDataManager.Instance.GetCurAmateurMission(1);
			LoadRace(game, mission);
			// The all-in wager bets all 1500 cash. Starting the race empties cash and takes
			// premium from 25 to 15.
			game.Tap("AllInWager");
			Assert.Equal(1500u, mission.wager.BetAmount);
			StartRace(game);
			Assert.Equal(0u, game.User.cash);
			Assert.Equal(15, game.User.premium);
			RunToResults(game);
			game.Send("RaceFinishFull", "OnContinueClicked");
			game.Wait(2f);

			// The next amateur race shows the cooldown, and another all-in tap sets no wager.
			LoadRace(game, RegionDataManager.Instance.GetCurAmateurMission(1));
			Assert.True(game.IsShown("CooldownComponent"));
			game.Tap("AllInWager");
			Assert.Null(UserDataManager.Instance._activeMission.wager);
		}
	}

	[Fact]
	public void PauseStopsAndResumesTheRaceAndTheCameraToggleSwitchesTheViewLabel()
	{
		using (GameSession game = new GameSession())
		{
			OpenMainMenu(game, false);
			LoadRace(game, RegionDataManager.Instance.GetCurAmateurMission(1));
			StartRace(game);

			// While paused, the clock label stays the same over 2 s; a second click resumes it.
			game.Send("GameplayHud", "OnPauseClicked");
			string clock = game.Label("TimeElapsed");
			game.Wait(2f);
			Assert.Equal(clock, game.Label("TimeElapsed"));
			game.Send("GameplayHud", "OnPauseClicked");
			Assert.NotEqual(clock, game.Label("TimeElapsed"));

			// Each toggle switches the view label between BROADCAST VIEW and STANDARD VIEW.
			game.Send("GameplayHud", "OnCameraToggled", game.Find("CameraToggleButton"));
			Assert.Equal("BROADCAST VIEW", game.Label("ViewLabel"));
			game.Send("GameplayHud", "OnCameraToggled", game.Find("CameraToggleButton"));
			Assert.Equal("STANDARD VIEW", game.Label("ViewLabel"));
		}
	}

	[Fact]
	public void WinningAMajorOpensTheTrophyThenTheMapWithTheNextMajor()
	{
		using (GameSession game = new GameSession())
		{
			OpenMainMenu(game, true);
			LoadRace(game, RegionDataManager.Instance.GetCurMajorMission(1));
			// A major starts from its own intro screen instead of StartRace.
			game.Send("MajorRaceIntroScreen", "OnTapToContinue");
			game.Wait(3.5f);
			RunToResults(game);

			// The major win sets the fudge to 2 and counts one major won.
			Assert.Equal(2f, game.User.dynamicDifficultyFudge);
			Assert.Equal(1, UserHorseManager.GetActiveHorse().stats.majorRacesWon);
			// Continuing opens the trophy screen without the CPU horses. Leaving it returns to the
			// map with major index 2 next.
			game.Send("RaceFinishFull", "OnContinueClicked");
			Assert.Equal("USA MAJOR 1 CHAMPION", game.Label("RaceNameLabel"));
			Assert.False(game.IsShown("CPUHorse1"));
			game.Send("MajorWinScreen", "OnExitScreen");
			game.Wait(2f);
			Assert.True(game.IsShown("MapScreenScroll"));
			Assert.Equal(2, RegionDataManager.Instance.GetCurMajorMission(1).idx);
		}
	}

	[Fact]
	public void AMajorRaceCountsDownWithNoAudioManager()
	{
		using (GameSession game = new GameSession())
		{
			OpenMainMenu(game, true);
			LoadRace(game, RegionDataManager.Instance.GetCurMajorMission(1));
			AudioManager audio = AudioManager.instance;
			// The instance is null only while OnTapToContinue runs and is restored right after.
			// The countdown must still reach the HUD within 5 s.
			AudioManager.instance = null;
			game.Find("MajorRaceIntroScreen").GetComponent<MajorRaceIntroScreenScript>().OnTapToContinue();
			AudioManager.instance = audio;
			game.Wait(5f);
			Assert.True(game.IsShown("GameplayHud"));
		}
	}

	[Fact]
	public void AWinAddsThreeCrownsUnlessTheCrownBoxIsCoolingDown()
	{
		using (GameSession game = new GameSession())
		{
			OpenMainMenu(game, true);
			LoadRace(game, RegionDataManager.Instance.GetCurAmateurMission(1));
			StartRace(game);
			RunToResults(game);
			// A win takes crowns from 0 to 3, which the results bar and then the map bar show as
			// 3/10.
			Assert.Equal(3, game.User.raceCrowns);
			game.Wait(8f);
			Assert.Equal("3/10", game.Label("MysteryBoxHud/MysteryBoxBar/SegmentStatusLabel"));
			game.Send("RaceFinishFull", "OnContinueClicked");
			game.Wait(2f);
			Assert.Equal("3/10", game.Label("MysteryBoxComponent/MysteryBoxBar/SegmentStatusLabel"));

			// A claim dated now makes the box cool down, so the second win leaves the crowns at 3.
			game.User.lastCrownBoxClaimDate = TTDateTime.Now;
			LoadRace(game, RegionDataManager.Instance.GetCurAmateurMission(1));
			StartRace(game);
			RunToResults(game);
			Assert.Equal(3, game.User.raceCrowns);
		}
	}

	[Fact]
	public void TheDebugRaceScreenRacesEachConfigurationWithItsReportAndComesBack()
	{
		using (GameSession game = new GameSession())
		{
			// The flag is set before StartWithSave, so login opens the debug race select screen
			// with its two configurations.
			PlayerPrefs.SetInt(PlayerPrefKeys.DebugRace, 1);
			game.StartWithSave();
			game.Send("IntroScreen", "OnGuestLogin");
			Assert.Equal("Tier 1: Top horse against tier 1\nTier 1: Even field, late whips\n", game.Label("ConfigsLabel"));
			game.Send("DebugRaceSelectScreen", "OnStartClicked");
			game.Wait(4f);
			Assert.Equal(600f, game.Find("UserHorseContainer").GetComponent<HorseController>().horse.attr1);
			// Runs until the debug simulation turns itself off, for at most 120 s of game time.
			for (int i = 0; i < 120 && DebugRaceSimManager.IsEnabled(); i++)
			{
				game.Wait(1f);
			}

			Assert.True(game.IsShown("DebugRaceSelectScreen"));
			// aggregate.txt has one line per configuration: its name, a tab, then its results.
			string[] aggregate = File.ReadAllLines(Path.Combine(game.DataPath, "aggregate.txt"));
			Assert.StartsWith("Top horse against tier 1\tTrue", aggregate[0]);
			Assert.StartsWith("Even field, late whips\t", aggregate[1]);
			// Every other .txt in the data path is a per-race report. There must be two, and debug
			// races add no starts to the horse.
			string[] reports = Directory.GetFiles(game.DataPath, "*.txt").Where(f => Path.GetFileName(f) != "aggregate.txt").OrderBy(f => f).ToArray();
			Assert.Equal(2, reports.Length);
			Assert.Contains("User Horse,1,", File.ReadAllText(reports[0]));
			Assert.Equal(0, UserHorseManager.GetActiveHorse().stats.starts);
		}
	}
}

/*
 * Plays the region map, race selection, the stable and save loading through GameSession. Regions
 * builds the regionDataManagerRecord fragment that StartWithSave appends after ReturningUser, so a
 * test starts from stated progress such as curIdxAmateur or curIdxMajor. Play presses the map's
 * play button, and the asserts read whichever popup or screen answers it. The last test also sets
 * older PlayerPrefs keys and checks that they are imported into save.json only once.
 */
using System.IO;
using UnityEngine;
using UnityStandIn;
using Xunit;

// The map of regions and races, the stable, and the saved progress.
[Collection("Game")]
public class MapTests
{
	static string Regions(string regions, int current = 1)
	{
		// Regions("\"1\":{\"curIdxMajor\":5}") gives
		// ,"regionDataManagerRecord":{"currentRegionIdx":1,"regions":{"1":{"curIdxMajor":5}}}. The
		// leading comma joins it after the user record.
		return ",\"regionDataManagerRecord\":{\"currentRegionIdx\":" + current + ",\"regions\":{" + regions + "}}";
	}

	static void Play(GameSession game)
	{
		// The map object itself is passed as the message argument.
		game.Send("MapScreenScroll", "OnPlayButtonClicked", game.Find("MapScreenScroll"));
	}

	[Fact]
	public void TheMapShowsTheRegionsProgressAndPagesThroughAllTen()
	{
		using (GameSession game = new GameSession())
		{
			game.OpenMap(Regions("\"1\":{\"curIdxAmateur\":2}"));

			// An amateur index of 2 shows as 1/3, while majors with no progress show 0/5. The
			// amateur mission at index 2 pays 250.
			Assert.Equal("1/3", game.Label("AmateurEventButton/CountLabel"));
			Assert.Equal("0/5", game.Label("MajorEventButton/CountLabel"));
			Assert.Equal(250u, RegionDataManager.Instance.GetCurAmateurMission(2).reward);
			Assert.Equal("TIER 1/10 - USA", game.Label("LevelContainer/PageLabel"));
			// Pages 2 to 10 all show the lock icon. One more Next wraps round to page 1, and Prev
			// from page 1 wraps to page 10.
			for (int page = 2; page <= 10; page++)
			{
				game.Send("MapScreenScroll", "OnNextPageClicked");
				Assert.Equal(page, RegionDataManager.Instance.CUR_VIEWING_REGION);
				Assert.Equal("lockSmall", game.Find("AmateurEventButton/EventTypeIcon").GetComponent<UISprite>().spriteName);
			}
			game.Send("MapScreenScroll", "OnNextPageClicked");
			Assert.Equal("TIER 1/10 - USA", game.Label("LevelContainer/PageLabel"));
			game.Send("MapScreenScroll", "OnPrevPageClicked");
			Assert.Equal(10, RegionDataManager.Instance.CUR_VIEWING_REGION);
		}
	}

	[Fact]
	public void ARaceTypeShowsItsMissionAndEachRequirementItsPopup()
	{
		using (GameSession game = new GameSession())
		{
			game.OpenMap(Regions("\"1\":{\"curIdxMajor\":5}"));

			game.Send("MapScreenScroll", "OnMajorEventClicked");
			// With curIdxMajor 5, the selected race is "USA Major 5", paying 190. Its speed is
			// recommended at 130 and marked with the yellow box, while the championship requires a
			// finish of 130.
			Assert.Equal("USA Major 5", UserDataManager.Instance._activeMission.objective);
			Assert.Equal("190", game.Label("EventRewardAmountLabel"));
			game.Send("MapScreenScroll", "OnSpeedIconClicked");
			Assert.Equal("A speed of 130 is recommended.", game.Label("RequirementsPopup/Body"));
			Assert.Equal("ReqBoxYellow", game.Find("MyHorseReqIcon/Background").GetComponent<UISprite>().spriteName);

			game.Send("MapScreenScroll", "OnChampionsButtonClicked");
			game.Send("MapScreenScroll", "OnFinishIconClicked");
			Assert.Equal("A finish of 130 is required.", game.Label("RequirementsPopup/Body"));
		}
	}

	[Fact]
	public void PlayRefusesWhatTheRaceCannotTake()
	{
		using (GameSession game = new GameSession())
		{
			// A second user record with energy 1 follows the returning user, and with it the major
			// race shows OUT OF ENERGY.
			game.OpenMap(",\"user\":{\"energy\":1,\"ftuePhaseIndex\":3,\"age\":30,\"isNewUser\":false,\"firstTimeEnergyGrant\":true}");
			game.Send("MapScreenScroll", "OnMajorEventClicked");
			Play(game);
			Assert.Equal("OUT OF ENERGY", game.Label("Popup/Title"));
			game.Tap("CANCEL");

			// Each OpenMap rewrites save.json and restarts, so every block starts again from the
			// returning user.
			game.OpenMap();
			game.Send("MapScreenScroll", "OnChampionsButtonClicked");
			Play(game);
			Assert.Equal("Unlock the Championship Series by winning the first 4 Major Races!", game.Label("MiniPopup/Body"));
			game.Tap("OKAY");
			game.Send("MapScreenScroll", "OnMajorEventClicked");
			Play(game);
			// The default horse gets the PLAY ANYWAY popup for the major race, and UPGRADE opens
			// the upgrades screen.
			Assert.True(game.IsShown("Popup/PLAY ANYWAY"));
			game.Tap("UPGRADE");
			Assert.True(game.IsShown("UpgradesScreen"));

			// Regions 2 and 3 are unlocked, and tier 3 holds a foal born now that grows up in
			// eight hours. OKAY! closes a popup shown when the map opens.
			game.OpenMap(Regions("\"1\":{\"curIdxMajor\":5},\"2\":{\"isLocked\":false},\"3\":{\"isLocked\":false}")
				+ ",\"horseManagerRecord\":{\"horses\":{\"3\":{\"tier\":3,\"lifeStage\":\"FOAL\",\"bornDate\":\"" + TTDateTime.Now
				+ "\",\"adultDate\":\"" + TTDateTime.Now.AddHours(8) + "\"}}}");
			game.Tap("OKAY!");
			game.Send("MapScreenScroll", "OnChampionsButtonClicked");
			Play(game);
			Assert.Equal("NOT READY", game.Label("Popup/Title"));
			game.Tap("CANCEL");
			// Page 2 offers BREEDING and page 3 offers TRAINING for its foal. Page 4 is still
			// locked.
			game.Send("MapScreenScroll", "OnNextPageClicked");
			Play(game);
			Assert.True(game.Shows("BREEDING"));
			game.Send("MapScreenScroll", "OnNextPageClicked");
			Play(game);
			Assert.True(game.Shows("TRAINING"));
			game.Send("MapScreenScroll", "OnNextPageClicked");
			Play(game);
			Assert.Equal("This tier is locked. Win the previous tier first.", game.Label("MiniPopup/Body"));
		}
	}

	[Fact]
	public void TheFirstFreeRefillFillsTheStaminaBarAndABeginnerPagesToALockedTierAndBack()
	{
		using (GameSession game = new GameSession())
		{
			// Energy 0 without the first-time grant brings the free refill. After THANKS! the bar
			// is partway full, and two seconds later it is full.
			game.OpenMap(",\"user\":{\"energy\":0,\"ftuePhaseIndex\":3,\"age\":30,\"isNewUser\":false,\"firstTimeEnergyGrant\":false}");
			UISprite bar = game.Find("StaminaBar").GetComponent<UISprite>();
			Assert.Equal(0f, bar.fillAmount);
			game.Tap("THANKS!");
			Assert.InRange(bar.fillAmount, 0.1f, 0.9f);
			game.Wait(2f);
			Assert.Equal(1f, bar.fillAmount);

			// With ftuePhaseIndex 1, paging to the next tier and back returns the view to region
			// 1.
			game.StartWithSave(",\"user\":{\"energy\":7,\"ftuePhaseIndex\":1,\"age\":30,\"isNewUser\":false}");
			game.Send("IntroScreen", "OnGuestLogin");
			game.Send("MainMenuScreen", "OnPlayButtonClicked");
			game.Send("MapScreenScroll", "OnNextPageClicked");
			game.Send("MapScreenScroll", "OnPrevPageClicked");
			Assert.Equal(1, RegionDataManager.Instance.CUR_VIEWING_REGION);
		}
	}

	[Fact]
	public void TheStableShowsEachTiersHorseWithItsStatsAndValue()
	{
		using (GameSession game = new GameSession())
		{
			game.OpenMainMenu(",\"horseManagerRecord\":{\"horses\":{"
				+ "\"1\":{\"name\":\"Dash\",\"tier\":1,\"lifeStage\":\"ADULT\",\"stats\":{\"starts\":4,\"firsts\":2,\"totalEarnings\":900}},"
				+ "\"2\":{\"name\":\"Blaze\",\"tier\":2,\"lifeStage\":\"ADULT\",\"attr1\":300,\"stats\":{\"starts\":1,\"firsts\":1}}}}");
			game.Send("MainMenuScreen", "OnStableButtonClicked");

			Assert.Equal("Dash", game.Label("Horse1/HorseNameLabel"));
			Assert.Equal("Blaze", game.Label("Horse2/HorseNameLabel"));
			game.Send("Horse1", "OnPressed");
			Assert.Equal("Starts: 4", game.Label("StartsLabel"));
			Assert.Equal("1st: 2", game.Label("FirstsLabel"));
			string dashValue = game.Label("HorseValueLabel");
			game.Send("Horse2", "OnPressed");
			Assert.Equal("Starts: 1", game.Label("StartsLabel"));
			// The two horses' values differ, and Escape closes the stable back to the main menu.
			Assert.NotEqual(dashValue, game.Label("HorseValueLabel"));
			Engine.PressKey(KeyCode.Escape);
			game.Wait(1f);
			Assert.True(game.IsShown("MainMenuScreen"));
		}
	}

	[Fact]
	public void ADefeatedRegionUnlocksTheNextTheProgressAndHorsesAreSavedAndAnOldSaveIsImportedOnce()
	{
		using (GameSession game = new GameSession())
		{
			// curIdxMajor 6 is past the last of five majors, so the map shows TIER DEFEATED! and
			// LET'S GO! moves to region 2.
			game.OpenMap(Regions("\"1\":{\"curIdxMajor\":6}"));
			Assert.Equal("TIER DEFEATED!", game.Label("FTUEPopup/Title"));
			game.Tap("LET'S GO!");
			Assert.False(game.Shows("TIER DEFEATED!"));
			Assert.Equal(2, RegionDataManager.Instance.CUR_VIEWING_REGION);
			UserHorseManager.GetHorseByTier(1).name = "Comet";
			// The Wait lets the renamed horse be saved before Restart.
			game.Wait(1f);

			game.Restart();
			Assert.Equal(2, RegionDataManager.Instance.CUR_REGION);
			Assert.False(RegionDataManager.Instance.GetIsRegionLocked(2));
			Assert.Equal("5/5", RegionDataManager.Instance.GetFriendlyCountStringForMissionProgress(TTMissionTypes.major, 1));
			Assert.Equal("Comet", UserHorseManager.GetHorseByTier(1).name);
		}
		using (GameSession game = new GameSession())
		{
			// The second session starts with no save.json, so these older keys are imported on
			// boot.
			PlayerPrefs.SetString("device_id", "old-device");
			PlayerPrefs.SetInt("cash", 4321);
			PlayerPrefs.SetInt("horse1.attr1", 250);
			PlayerPrefs.SetString("horse1.name", "Old Timer");
			PlayerPrefs.SetInt("region.curRegion", 1);
			game.Restart();
			Assert.Equal(4321u, game.User.cash);
			Assert.Equal("Old Timer", UserHorseManager.GetHorseByTier(1).name);

			game.Wait(1f);
			// After the import has been saved, changing the old cash key has no effect, and
			// save.json exists.
			PlayerPrefs.SetInt("cash", 1);
			game.Restart();
			Assert.Equal(4321u, game.User.cash);
			Assert.True(File.Exists(Path.Combine(game.DataPath, "save.json")));
		}
	}
}

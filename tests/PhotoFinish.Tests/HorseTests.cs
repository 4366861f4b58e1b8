/*
 * Plays the horse features through GameSession: the appearance editor, breeding from the breeding
 * screen, foal training and growing up, timed upgrades, the name filter and the saved tint of a
 * hybrid. Foals are built directly by MakeFoal, and the screens are opened through ScreenManager
 * by Open. Time is moved by writing TTDateTime values on live objects or by rewriting dates in
 * save.json before a Restart. Most tests end with Leave, so their screens are replaced, and their
 * handlers dropped from the static events, before the session is disposed.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityStandIn;
using Xunit;

// The player's horses: appearance, breeding, foal training, growing up, upgrades and names.
[Collection("Game")]
public class HorseTests
{
	// the foal of tier 2, born the given hours ago, that grows up after eight hours
	static Horse MakeFoal(double hoursOld)
	{
		// Each minimum is set to its current attribute, so the template has no spread between the
		// two before GetNewBredHorse builds the foal from it and the active horse.
		Horse candidate = HorseTypeManager.Instance.GetHorseFromKey("2Standard");
		candidate.minAttr1 = candidate.attr1;
		candidate.minAttr2 = candidate.attr2;
		candidate.minAttr3 = candidate.attr3;
		candidate.minAttr4 = candidate.attr4;
		Horse foal = HorseTypeManager.Instance.GetNewBredHorse(candidate, UserHorseManager.GetActiveHorse());
		// The adult date is always eight hours after birth. MakeFoal(1) leaves seven hours to
		// grow, while MakeFoal(9) puts the adult date one hour in the past.
		foal.bornDate = TTDateTime.Now.AddSeconds(-hoursOld * 3600);
		foal.adultDate = foal.bornDate.AddSeconds(8 * 3600);
		// Registering the foal as the next tier's horse is what lets GetFoalIfExists and
		// GetHorseByTier(2) find it.
		UserHorseManager.SetNextTierHorse(foal);
		return foal;
	}

	// the screens go, so that their handlers leave the static events
	static void Leave(GameSession game)
	{
		Open(game, Screens.SCREEN_MAINMENU);
	}

	static void Open(GameSession game, string screen)
	{
		// InitializeNewScreen replaces the current screen, and the one-second Wait lets the change
		// finish before anything is looked up.
		ScreenManager.Instance.InitializeNewScreen(screen);
		game.Wait(1f);
	}

	[Fact]
	public void TheAppearanceIsSavedByContinueButNotALockedColor()
	{
		using (GameSession game = new GameSession())
		{
			// The save sets region 2's championship progress to 99 while region 1 stays current.
			// With this, the UnitedKingdom silk can be picked and Ireland still shows its lock
			// popup.
			game.OpenMainMenu(",\"regionDataManagerRecord\":{\"currentRegionIdx\":1,\"regions\":{\"2\":{\"curIdxChampionship\":99}}}");
			Open(game, Screens.SCREEN_HORSEAPPEARANCE);

			// A single space counts as no horse name and an empty string as no jockey name. Each
			// refusal popup is closed with OKAY before the next field is filled.
			game.Find("HorseNameLabel").GetComponent<UILabel>().text = " ";
			game.Send("HorseAppearanceScreen", "OnContinuePressed");
			Assert.Equal("Please enter a name for your horse.", game.Label("Body"));
			game.Tap("OKAY");
			game.Find("HorseNameLabel").GetComponent<UILabel>().text = "Thunder";
			game.Find("JockeyNameLabel").GetComponent<UILabel>().text = "";
			game.Send("HorseAppearanceScreen", "OnContinuePressed");
			Assert.Equal("Please enter a name for your jockey.", game.Label("Body"));
			game.Tap("OKAY");
			game.Find("JockeyNameLabel").GetComponent<UILabel>().text = "Ann";

			game.Send("HorseAppearanceScreen", "OnColorTap");
			game.Send("Country_Ireland", "OnIconPressed");
			Assert.Equal("Defeat the Championship Series in this country to unlock this Jockey Silk!", game.Label("Body"));
			game.Tap("OKAY");
			game.Send("Country_UnitedKingdom", "OnIconPressed");
			game.Send("HorseAppearanceScreen", "OnHorseColorTap");
			// Tapping the locked colour only shows the popup. Heart, tapped next, is the colour
			// that gets saved.
			game.Tap("Horse_Premium_Giraffe");
			Assert.Equal("This horse color is locked. Win it in a mystery box!", game.Label("Body"));
			game.Tap("OKAY");
			game.Tap("Horse_Premium_Heart");
			game.Send("HorseAppearanceScreen", "OnContinuePressed");

			Horse horse = UserHorseManager.GetActiveHorse();
			Assert.Equal("Thunder", horse.name);
			Assert.Equal("Ann", horse.jockeyname);
			Assert.Equal("Shirt_UnitedKingdom", horse.jockeycolor);
			Assert.Equal("Horse_Premium_Heart", horse.horsecolor);
			game.Restart();
			Assert.Equal("Thunder", UserHorseManager.GetActiveHorse().name);
			Assert.Equal("Horse_Premium_Heart", UserHorseManager.GetActiveHorse().horsecolor);
			Leave(game);
		}
	}

	[Fact]
	public void BreedingFromTheMapBuysTheNextTiersFoal()
	{
		using (GameSession game = new GameSession())
		{
			game.OpenMap();
			// With cash at 10000, the standard foal's 2,500 cost leaves 7500 once YES confirms.
			// The Waits let the screen and the purchase animation settle.
			game.User.cash = 10000;
			game.Send("MapScreenScroll", "OnGoToBreeding");
			game.Wait(5f);

			Assert.Equal("2,500", game.Label("StandardHorseButton/CostLabel"));
			Assert.Equal("10", game.Label("PremiumHorseButton/CostLabel"));
			game.Send("StandardHorseButton", "OnHorseButtonSelected");
			game.Tap("YES");
			Assert.Equal(7500u, game.User.cash);
			game.Wait(4f);
			game.Find("FinalNameLabel").GetComponent<UILabel>().text = "Comet";
			game.Send("HorseBreedingScreen", "OnFinalizeSelect");

			// The bought foal is stored as the tier 2 horse, and Restart shows its name was saved.
			Horse foal = UserHorseManager.GetHorseByTier(2);
			Assert.Equal(Horse.LifeStage.FOAL, foal.lifeStage);
			Assert.Equal("Comet", foal.name);
			Assert.Equal("standard", foal.breed);
			Assert.True(game.IsShown("FoalHomeScreen"));
			game.Restart();
			Assert.Equal("Comet", UserHorseManager.GetFoalIfExists().name);
			Leave(game);
		}
	}

	[Fact]
	public void WithoutEnoughHorseshoesTheShopIsOfferedAndRegeneratingCostsTwo()
	{
		using (GameSession game = new GameSession())
		{
			game.OpenMap();
			// From 3 horseshoes, regenerating costs 2 and leaves 1. That is below the premium
			// horse's price of 10, so the purchase is refused and tier 2 stays UNBORN.
			game.User.premium = 3;
			ScreenManager.Instance.ShowHorseBreedingScreen(false);
			game.Wait(5f);

			game.Send("HorseBreedingScreen", "OnRegenerateHorses");
			game.Tap("YES");
			Assert.Equal(1u, (uint)game.User.premium);
			game.Wait(5f);
			game.Send("PremiumHorseButton", "OnHorseButtonSelected");
			game.Tap("YES");
			Assert.Equal("You need more horseshoes to breed this horse.", game.Label("Body"));
			Assert.Equal(Horse.LifeStage.UNBORN, UserHorseManager.GetHorseByTier(2).lifeStage);
			game.Tap("GO TO SHOP");
			Assert.True(game.IsShown("IAPScreen"));
			Leave(game);
		}
	}

	[Fact]
	public void AHybridWithAChosenPatternBlendAndTintIsBought()
	{
		using (GameSession game = new GameSession())
		{
			game.OpenMap();
			// The hybrid costs 20 of these 25 horseshoes, which leaves the 5 checked further down.
			game.User.premium = 25;
			ScreenManager.Instance.ShowHorseBreedingScreen(false);
			game.Wait(5f);

			game.Send("HybridHorseButton", "OnHorseButtonSelected");
			game.Send("Horse_Premium_Heart", "OnBreedSelected");
			Assert.Equal("20", game.Label("HybridContainer/CostLabel"));
			// Setting a slider's value updates the preview material's _Blend before the purchase.
			// The 0.4 tint position becomes the colour given by GetSpriteColorFromRGB(122, 122,
			// 255).
			game.Find("BlendSlider").GetComponent<UISlider>().value = 0.5f;
			game.Find("ColorSlider").GetComponent<UISlider>().value = 0.4f;
			Assert.Equal(0.5f, BarnHelpers.Instance.HybridHorse.BodyRenderer.material.GetFloat("_Blend"));
			game.Send("HorseBreedingScreen", "OnHybridComplete");
			game.Tap("YES");
			game.Wait(4f);
			game.Send("HorseBreedingScreen", "OnFinalizeSelect");

			Horse foal = UserHorseManager.GetHorseByTier(2);
			Assert.Equal(5, game.User.premium);
			Assert.Equal("hybrid", foal.breed);
			// The new hybrid's colour name, customhybrid_1, also names its PNG file in the
			// HybridTextures folder.
			Assert.Equal("customhybrid_1", foal.horsecolor);
			Assert.Equal("Horse_Premium_Heart", foal.hybridtexturetwo);
			Assert.Equal(0.5f, foal.hybridblendamount);
			Assert.Equal(UIUtils.GetSpriteColorFromRGB(122, 122, 255), foal.hybridColorMod);

			// the baked look, a red pixel here, is read back after a restart
			byte[] look = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8DwHwAFBQIAX8jx0gAAAABJRU5ErkJggg==");
			// The baked file is overwritten with known bytes. After Restart, the manager's texture
			// re-encodes to exactly those bytes, which shows the texture is loaded from disk.
			File.WriteAllBytes(Path.Combine(game.DataPath, "HybridTextures", "customhybrid_1.png"), look);
			game.Restart();
			Assert.Equal(look, ((Texture2D)HybridTextureManager.Instance.GetHybridTexture("customhybrid_1")).EncodeToPNG());
			Leave(game);
		}
	}

	[Fact]
	public void FoalTrainingChargesCompletesAndRaisesTheFoalUpToItsMaxima()
	{
		using (GameSession game = new GameSession())
		{
			game.OpenMainMenu();
			// A foal one hour old has seven hours left before it grows up.
			Horse foal = MakeFoal(1);
			Open(game, Screens.SCREEN_FOALTRAINING);

			// Starting training01 takes cash from 1500 to 1000. While it runs, training02 stays
			// Locked, and the notification index goes above its default of 0.
			game.Send("FoalHomeScreen", "OnStartTraining", game.Find("training01"));
			TrainingActivity jog = FoalTrainingManager.GetActivityFromId("training01");
			Assert.Equal(1000u, game.User.cash);
			Assert.Equal(TrainingActivity.State.InProgress, jog.TrainingState);
			Assert.Equal(TrainingActivity.State.Locked, FoalTrainingManager.GetActivityFromId("training02").TrainingState);
			Assert.True(PlayerPrefs.GetInt(PlayerPrefKeys.CurTrainingActivityNotifIndex, 0) > 0);

			game.Restart();
			jog = FoalTrainingManager.GetActivityFromId("training01");
			Assert.Equal(TrainingActivity.State.InProgress, jog.TrainingState);
			// The completion date is moved one second into the past, and one second of play turns
			// InProgress into Complete without a relaunch.
			jog.CompletionDate = TTDateTime.Now.AddSeconds(-1);
			game.Wait(1f);
			Assert.Equal(TrainingActivity.State.Complete, jog.TrainingState);

			foal = UserHorseManager.GetFoalIfExists();
			float before = foal.attr1 + foal.attr2 + foal.attr3 + foal.attr4;
			// After Restart the game is back on the intro screen, so the guest login comes before
			// the training screen.
			game.Send("IntroScreen", "OnGuestLogin");
			Open(game, Screens.SCREEN_FOALTRAINING);
			game.Send("FoalHomeScreen", "OnClaimTraining", game.Find("training01"));
			Assert.True(game.IsShown("HorseRating"));
			Assert.True(foal.attr1 + foal.attr2 + foal.attr3 + foal.attr4 > before);
			Assert.True(foal.attr1 <= foal.maxAttr1 && foal.attr4 <= foal.maxAttr4);
			Assert.Equal(TrainingActivity.State.Unlocked, jog.TrainingState);

			// Instant finish costs 5 horseshoes (25 to 20) and lifts attr1 and attr4 to their
			// maxima, never past them.
			game.Send("FoalHomeScreen", "OnInstantFinish", game.Find("training03"));
			Assert.Equal(20, game.User.premium);
			Assert.Equal(foal.maxAttr1, foal.attr1);
			Assert.Equal(foal.maxAttr4, foal.attr4);
			Leave(game);
		}
	}

	[Fact]
	public void TheSecretTrainingsWorkOnlyInTheirTimeWindows()
	{
		using (GameSession game = new GameSession())
		{
			game.OpenMainMenu();
			Horse foal = MakeFoal(1);
			Open(game, Screens.SCREEN_FOALTRAINING);

			// At one hour old training06 is refused. At five hours old it starts, while training07
			// is still refused at that age.
			game.Send("FoalHomeScreen", "OnStartTraining", game.Find("training06"));
			Assert.Equal("This secret training is not open right now.", game.Label("Body"));
			game.Tap("OKAY");
			Assert.Equal(TrainingActivity.State.Unlocked, FoalTrainingManager.GetActivityFromId("training06").TrainingState);

			foal.bornDate = TTDateTime.Now.AddSeconds(-5 * 3600);
			foal.adultDate = foal.bornDate.AddSeconds(8 * 3600);
			game.Send("FoalHomeScreen", "OnStartTraining", game.Find("training06"));
			Assert.Equal(TrainingActivity.State.InProgress, FoalTrainingManager.GetActivityFromId("training06").TrainingState);
			GameObject button = game.Find("training06");
			// The button is switched off and back on around one second of play before the training
			// completes. The later label check reads the re-enabled button.
			button.SetActive(false);
			game.Wait(1f);
			button.SetActive(true);

			FoalTrainingManager.GetActivityFromId("training06").CompletionDate = TTDateTime.Now.AddSeconds(-1);
			game.Wait(1f);
			game.Send("FoalHomeScreen", "OnStartTraining", game.Find("training07"));
			Assert.Equal("This secret training is not open right now.", game.Label("Body"));
			game.Tap("OKAY");
			game.Send("FoalHomeScreen", "OnClaimTraining", game.Find("training06"));
			Assert.True(foal.completedSecretTrainingOne);
			// Once claimed, the secret training shows COMPLETE and refuses to start again.
			Assert.Equal("COMPLETE", game.Label("training06/LockedTimeLeftTitle"));
			game.Send("FoalHomeScreen", "OnStartTraining", game.Find("training06"));
			Assert.Equal("This secret training is not open right now.", game.Label("Body"));
			Leave(game);
		}
	}

	[Fact]
	public void AfterItsAdultDateTheFoalIsReadyOnTheCoverThenAnAdult()
	{
		using (GameSession game = new GameSession())
		{
			game.OpenMainMenu();
			// A nine-hour-old foal is already past its adult date, so the main menu timer reads
			// READY! after a second.
			Horse foal = MakeFoal(9);
			Open(game, Screens.SCREEN_MAINMENU);
			game.Wait(1f);
			Assert.Equal("READY!", game.Label("FoalTimerLabel"));

			game.Send("FoalPoppit", "OnFoalTapped");
			Assert.True(game.IsShown("MagazineCoverScreen"));
			Assert.Equal("Idle_01", game.Find("AlmostGrownUpFoal").GetComponent<Animation>().playing);
			Assert.Equal(Horse.LifeStage.FOAL, foal.lifeStage);
			// The foal becomes an adult only on Continue from the cover screen. After that,
			// GetFoalIfExists returns null.
			game.Send("MagazineCoverScreen", "OnContinueClicked");

			Assert.True(game.IsShown("FoalHomeScreen"));
			Assert.Equal(Horse.LifeStage.ADULT, foal.lifeStage);
			Assert.Null(UserHorseManager.GetFoalIfExists());
			game.Send("HUD", "OnBackButtonPress");
			Assert.True(game.IsShown("MainMenuScreen"));
			game.Restart();
			Assert.Equal(Horse.LifeStage.ADULT, UserHorseManager.GetHorseByTier(2).lifeStage);
			Leave(game);
		}
	}

	[Fact]
	public void AnUpgradeIsChargedAndRaisesTheHorseAfterItsTimeAcrossARestart()
	{
		using (GameSession game = new GameSession())
		{
			game.OpenMainMenu();
			Open(game, Screens.SCREEN_UPGRADES);
			float finish = UserHorseManager.GetActiveHorse().attr4;
			// The crop upgrade costs 300, so cash of 1500 becomes 1200. The second upgrade is
			// refused while the first runs, and it charges nothing.
			Assert.Equal("Crop Level 1: 300 HORSE BUCKS", game.Label("Upgrade1"));

			game.Send("UpgradesScreen", "OnUpgradeSelected", game.Find("Upgrade1"));
			game.Send("UpgradesScreen", "OnUpgradeSelected", game.Find("Upgrade2"));
			Assert.Equal("Another upgrade is in progress. Wait until it is done.", game.Label("MiniPopup/Body"));
			Assert.Equal(1200u, game.User.cash);
			Assert.True(UpgradeManager.IsUpgradeInProgress(1, "1"));
			Assert.Equal("Crop Level 1: In progress", game.Label("Upgrade1"));

			string save = Path.Combine(game.DataPath, "save.json");
			// Every completionDate in the save is rewritten to a past date. On Restart the upgrade
			// completes, adding 10 to attr4 and moving the next upgrade to level 2.
			File.WriteAllText(save, Regex.Replace(File.ReadAllText(save), "\"completionDate\":\\s*\"[^\"]*\"", "\"completionDate\":\"2000-01-01 00:00:00Z\""));
			game.Restart();
			game.Wait(1f);

			Assert.False(UpgradeManager.IsUpgradeInProgress(1, "1"));
			Assert.Equal(finish + 10, UserHorseManager.GetActiveHorse().attr4);
			Assert.Equal(2, UpgradeManager.Instance.GetNextUpgrade(1, "1").level);
			Leave(game);
		}
	}

	[Fact]
	public void TheProfanityFilterCensorsListedWordsAndLearnsAndForgetsWords()
	{
		using (GameSession game = new GameSession())
		{
			// A listed word keeps its first letter, and each remaining letter becomes an asterisk:
			// six letters give F plus five asterisks. A word not on the list comes back unchanged.
			Assert.Equal("F*****", TTProfanityFilter.GetCensoredWord("Fucker"));
			Assert.Equal("Dash", TTProfanityFilter.GetCensoredWord("Dash"));

			// The word is added in lowercase and found in mixed case after Restart, with its own
			// first letter kept. Removing it in mixed case works too.
			Assert.Equal("m*****", TTProfanityFilter.AddWordToProfaneDictionary("meanie"));
			game.Restart();
			Assert.Equal("M*****", TTProfanityFilter.GetCensoredWord("Meanie"));

			TTProfanityFilter.RemoveWordFromProfaneDictionary("Meanie");
			Assert.Equal("Meanie", TTProfanityFilter.GetCensoredWord("Meanie"));
			Leave(game);
		}
	}

	[Fact]
	public void AHybridsTintIsKeptAcrossARestartWhereDecimalsTakeACommaToo()
	{
		System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
		// de-DE writes decimals with a comma, so 0.5 and 0.25 must survive a save and load under
		// that culture. The finally block restores the culture for the tests that follow.
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
		try
		{
			using (GameSession game = new GameSession())
			{
				game.StartWithSave();
				UserHorseManager.GetActiveHorse().hybridColorMod = new Color(0.5f, 0.25f, 1f, 1f);
				// The Wait lets the changed tint be saved before Restart.
				game.Wait(1f);
				game.Restart();
				Assert.Equal(new Color(0.5f, 0.25f, 1f, 1f), UserHorseManager.GetActiveHorse().hybridColorMod);
			}
		}
		finally
		{
			System.Globalization.CultureInfo.CurrentCulture = culture;
		}
	}
}

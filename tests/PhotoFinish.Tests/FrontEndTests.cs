/*
 * Drives the start-up and front-end screens through GameSession, which boots the game in a fresh
 * data folder, sends named messages to active objects and runs game time after each one. The
 * asserts read which objects are active, popup and HUD labels, user fields and PlayerPrefs.
 * Several tests call Restart so that only what the game wrote to disk carries over. Each session
 * sits in a using block, so Dispose resets the engine and deletes that folder before the next test
 * in the "Game" collection starts.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityStandIn;
using Xunit;

// The start and the front end, played as the Player plays them.
[Collection("Game")]
public class FrontEndTests
{
	[Fact]
	public void TheGameStartsOnTheIntroScreen()
	{
		// No save.json exists yet, so the boot shows the intro screen, and the HUD labels for cash
		// and the foal timer are not active.
		using (GameSession game = new GameSession())
		{
			Assert.True(game.IsShown("IntroScreen"));
			Assert.True(Bootstrap.IsReady());
			Assert.False(game.IsShown("CashLabel"));
			Assert.False(game.IsShown("FoalTimerLabel"));
		}
	}

	// A second dispatcher, as when the scene holding its prefab loads again, goes and leaves the first in place.
	[Fact]
	public void ASecondMainThreadDispatcherGoesAndTheFirstStillRunsWork()
	{
		using (GameSession game = new GameSession())
		{
			// The Wait lets the queued Destroy and the new component's start-up run before
			// Instance is used. If Instance pointed at the destroyed copy, the queued action would
			// never run and ran would stay false.
			UnityEngine.Object.Destroy(new GameObject("MainThreadExecutor").AddComponent<UnityMainThreadDispatcher>().gameObject);
			game.Wait(0.1f);
			bool ran = false;
			UnityMainThreadDispatcher.Instance.Enqueue(() => ran = true);
			game.Wait(0.1f);
			Assert.True(ran);
		}
	}

	[Fact]
	public void AGuestGoesToTheAgeScreenThenTheHorseThenTheMenu()
	{
		using (GameSession game = new GameSession())
		{
			// With no age saved, a guest login stops on the age selection screen.
			game.Send("IntroScreen", "OnGuestLogin");
			Assert.True(game.IsShown("AgeSelectionScreen"));
			Assert.False(game.User.isNewUser);

			// The one-second Wait gives the game time to write the age before Restart, because
			// only saved data outlives the reboot. With an age stored, the next login skips
			// straight to the horse screen.
			game.User.age = 30;
			game.Wait(1f);
			game.Restart();
			game.Send("IntroScreen", "OnGuestLogin");
			Assert.True(game.IsShown("HorseAppearanceScreen"));

			game.Send("HorseAppearanceScreen", "OnHorseColorTap");
			// The chosen colour object is passed as the message argument, the way the colour list
			// hands over the tapped entry.
			game.Send("HorseAppearanceScreen", "OnHorseColorSelect", game.Find("HorseColor_Gray"));
			game.Send("HorseAppearanceScreen", "OnContinuePressed");
			Assert.Equal("standard", UserHorseManager.GetActiveHorse().breed);
			game.Send("ShareScreen", "OnContinueClicked");
			Assert.True(game.IsShown("MainMenuScreen"));
			// A third login goes directly to the main menu, which shows the finished first steps
			// were saved.
			game.Restart();
			game.Send("IntroScreen", "OnGuestLogin");
			Assert.True(game.IsShown("MainMenuScreen"));
		}
	}

	[Fact]
	public void AFailedFacebookLoginShowsItsPopupWhichClosesOnOkay()
	{
		using (GameSession game = new GameSession())
		{
			game.Send("IntroScreen", "OnFacebookSelect");

			// The failure message is read from the popup's Body label. InputThief must not be
			// active while the popup waits for OKAY.
			Assert.Equal("We could not connect to Facebook. Please try again later.", game.Label("Body"));
			Assert.False(game.IsShown("InputThief"));
			game.Tap("OKAY");
			Assert.False(game.IsShown("MiniPopup"));
			Assert.True(game.IsShown("IntroScreen"));
		}
	}

	[Fact]
	public void ThePickedAgeIsSavedAndTheTermsOpenFromTheirPopup()
	{
		using (GameSession game = new GameSession())
		{
			game.Send("IntroScreen", "OnGuestLogin");
			// The terms link opens only after YES on the confirmation popup. Engine.LastOpenedUrl
			// records the address that was opened.
			game.Send("AgeSelectionScreen", "OnTosClicked");
			game.Tap("YES");
			Assert.Equal("http://terms.example/tos", Engine.LastOpenedUrl);

			// The age buttons are found by their label text, so "13" picks that age before
			// Continue.
			game.Tap("13");
			game.Send("AgeSelectionScreen", "OnContinueClicked");

			Assert.True(game.IsShown("HorseAppearanceScreen"));
			game.Restart();
			Assert.Equal(13, game.User.age);
		}
	}

	[Fact]
	public void TheMainMenuOpensOptionsUnderTheHudAndCreditsAndEscapeAsksToQuit()
	{
		using (GameSession game = new GameSession())
		{
			// OpenMainMenu loads GameSession.ReturningUser, so the labels below expect cash 1500
			// (shown with a separator as "1,500"), premium 25 and energy 7.
			game.OpenMainMenu();
			Assert.True(game.IsShown("MainMenuScreen"));

			game.Send("MainMenuScreen", "OnOptionsButtonClicked");
			Assert.True(game.IsShown("OptionsScreen"));
			Assert.Equal("1,500", game.Label("CashLabel"));
			Assert.Equal("25", game.Label("PremiumLabel"));
			Assert.Equal("7", game.Label("StaminaLabel"));
			// Going back through the HUD puts MainMenuScreen in front again, so the next Send can
			// find it.
			game.Send("HUD", "OnBackButtonPress");
			game.Send("MainMenuScreen", "OnLogoClicked");
			Assert.True(game.IsShown("CreditsScreen"));
			game.Send("HUD", "OnBackButtonPress");

			// Escape on the main menu opens a quit prompt after a second. YES on that prompt sets
			// Engine.QuitRequested.
			Engine.PressKey(KeyCode.Escape);
			game.Wait(1f);
			Assert.Equal("Do you really want to quit Photo Finish?", game.Label("Body"));
			game.Tap("YES");
			Assert.True(Engine.QuitRequested);
		}
	}

	[Fact]
	public void OptionsSaveTheNicknameCountryAndSwitchesAcrossARestart()
	{
		using (GameSession game = new GameSession())
		{
			game.OpenMainMenu();
			game.Send("MainMenuScreen", "OnOptionsButtonClicked");

			// A nickname of a single space counts as empty. Close is refused with a popup, and the
			// options screen stays open for the steps that follow.
			game.Find("NickNameLabel").GetComponent<UILabel>().text = " ";
			game.Send("OptionsScreen", "OnCloseClicked");
			Assert.Equal("Please enter a nickname.", game.Label("Body"));
			game.Tap("OKAY");

			game.Send("OptionsScreen", "OnShowCountrySelector");
			// The flag object named FR is passed in, and the choice is saved in lowercase as "fr".
			game.Send("CountrySelector", "OnFlagIconPressed", game.Find("FR"));
			// Each SwitchStatus flips its switch once. Music is flipped again later, so the saved
			// values end as music 1, sound 0 and notifications 0.
			game.Send("MusicSwitch", "SwitchStatus");
			game.Send("SoundSwitch", "SwitchStatus");
			game.Send("NotificationSwitch", "SwitchStatus");
			game.Wait(4f);
			Assert.False(AudioManager.instance.AUDIO_SOURCE_BG.isPlaying);
			game.Send("MusicSwitch", "SwitchStatus");
			Assert.True(AudioManager.instance.AUDIO_SOURCE_BG.isPlaying);
			game.Find("NickNameLabel").GetComponent<UILabel>().text = "Jockey Joe";
			game.Send("OptionsScreen", "OnCloseClicked");
			Assert.True(game.IsShown("MainMenuScreen"));

			game.Restart();
			Assert.Equal("Jockey Joe", game.User.nickName);
			Assert.Equal("fr", PlayerPrefs.GetString("CountryCodeOverride"));
			Assert.Equal(1, PlayerPrefs.GetInt("setting.music"));
			Assert.Equal(0, PlayerPrefs.GetInt("setting.sfx"));
			Assert.Equal(0, PlayerPrefs.GetInt("setting.notifications"));
			// Cash is still 1500 after the options save, so the save leaves the other user fields
			// alone.
			Assert.Equal(1500u, game.User.cash);
		}
	}

	[Fact]
	public void EachSlideDownRunsItsOwnCallbackAndADestroyedHiderLeavesTheTransitions()
	{
		using (GameSession game = new GameSession())
		{
			string done = "";
			// Both slides last 0.3 s and the Wait runs 1 s. "12" shows that each callback ran
			// once, in the order the slides started.
			UIUtils.SlideDown(new GameObject("First"), 0.3f, () => done += "1");
			UIUtils.SlideDown(new GameObject("Second"), 0.3f, () => done += "2");
			HideDuringTransition hider = new GameObject("Hider").AddComponent<HideDuringTransition>();
			UnityEngine.Object.Destroy(hider.gameObject);
			game.Wait(1f);

			Assert.Equal("12", done);
			// The private static event is read by reflection. It is null when nothing is
			// subscribed, and the destroyed hider must not be the target of any remaining handler.
			Delegate handlers = (Delegate)typeof(ScreenManager).GetField("OnScreenTransitionIn", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
			Assert.True(handlers == null || !handlers.GetInvocationList().Any(handler => handler.Target == (object)hider));
		}
	}

	[Fact]
	public void ALabelThatFollowsTheLanguageShowsArabicInItsDisplayOrder()
	{
		using (GameSession game = new GameSession())
		{
			// The Arabic TextAsset holds key=value lines, with the key welcome.
			iLoc.Instance.TextArabic = new TextAsset("welcome=\u0645\u0631\u062d\u0628\u0627 \u0628\u0643");
			GameObject welcome = new GameObject("Welcome");
			// The components are added while the object is inactive, and SUBSCRIBE_TO_CHANGES is
			// set before it is switched on. This way the label subscribes when it is enabled.
			welcome.SetActive(false);
			welcome.AddComponent<UILabel>().text = "welcome";
			welcome.AddComponent<iLocLabel>().SUBSCRIBE_TO_CHANGES = true;
			welcome.SetActive(true);

			iLoc.Instance.SetLanguage(iLoc.Language.Arabic);
			// The expected text is the stored value with its characters in reverse order, the
			// order in which this label shows right-to-left text.
			Assert.Equal("\u0643\u0628 \u0627\u0628\u062d\u0631\u0645", welcome.GetComponent<UILabel>().text);
		}
	}
}

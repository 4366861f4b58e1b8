/*
 * Each test writes a save file for a returning player, restarts the GameSession, logs in as a
 * guest and closes the starter-bundle specials screen. It then drives the game with UI messages,
 * taps and simulated waits, and checks the labels and the User's balances. The Game collection
 * keeps these tests from running in parallel with the others in that collection, since each one
 * holds a whole game. In these sessions store purchases, the energy refill, ads and the offer wall
 * all fail, so the tests check that a failure changes no balance.
 */
using System.IO;
using UnityEngine;
using Xunit;

// The currencies and rewards: store, energy, prize wheel, mystery box, offer codes, offers.
[Collection("Game")]
public class EconomyTests
{
	// A returning player on the main menu, once the boot interstitial (the starter bundle) is closed.
	static void OpenMainMenu(GameSession game, string extraUserFields = "")
	{
		// extraUserFields must start with a comma because it is spliced into the user object. The
		// energy test passes a second energy key and expects its value, not 7, to be the one that
		// counts.
		File.WriteAllText(Path.Combine(game.DataPath, "save.json"),
			"{\"user\":{\"age\":30,\"isNewUser\":false,\"ftuePhaseIndex\":3,\"cash\":1500,\"premium\":25,\"energy\":7,\"nickName\":\"Rider\"" + extraUserFields + "}}");
		game.Restart();
		game.Send("IntroScreen", "OnGuestLogin");
		Assert.Equal("SPECIALS", game.Label("ScreenTitle"));
		// The bundle's contents show that the boot interstitial is the starter bundle and not some
		// other specials page.
		Assert.Equal("50 HORSESHOES\n20,000 HORSE BUCKS\n10 ENERGY", game.Label("starter_bundle/AmountLabel"));
		game.Send("IAPScreen", "OnExitScreen");
		Assert.False(game.IsShown("IAPScreen"));
	}

	[Fact]
	public void TheStoreSellsTheDataItemsAndAnUnpaidPurchaseChangesNothing()
	{
		using (GameSession game = new GameSession())
		{
			OpenMainMenu(game);
			game.Send("HUD", "OnAddButtonPress");
			Assert.Equal("BUY HORSE BUCKS", game.Label("ScreenTitle"));
			Assert.Equal("5,000 HORSE BUCKS", game.Label("cash_small/AmountLabel"));

			game.Tap("cash_small");
			Assert.Equal("The purchase did not go through. Payment method declined.", game.Label("Body"));
			Assert.False(game.IsShown("InputThief"));
			// cash is unsigned, so the expected value needs the u suffix to match the uint
			// overload of Assert.Equal.
			Assert.Equal(1500u, game.User.cash);
			Assert.Equal(25, game.User.premium);
			game.Tap("OKAY");
			Assert.True(game.IsShown("IAPScreen"));

			game.Send("IAPScreen", "OnViewOtherCurrencyPressed");
			Assert.Equal("BUY HORSESHOES", game.Label("ScreenTitle"));
			game.Tap("horseshoes_small");
			Assert.Equal(25, game.User.premium);
			Assert.False(game.IsShown("InputThief"));
		}
	}

	[Fact]
	public void EnergyRechargesOverTimeTheRefillIsUnpaidTheGiftComesOnceAndNoAdIsAvailable()
	{
		using (GameSession game = new GameSession())
		{
			// Three units plus the recharge for the 25 minutes since the last fill gives the 5
			// asserted below.
			OpenMainMenu(game, ",\"energy\":3,\"lastEnergyFill\":\"" + TTDateTime.Now.AddMinutes(-25) + "\"");
			Assert.Equal(5, game.User.energy);
			game.User.lastEnergyFill = TTDateTime.Now.AddMinutes(-200);
			game.Wait(2f);
			// Over 200 minutes would recharge far past 10, so this checks that the count stops at
			// a full bar.
			Assert.Equal(10, game.User.energy);

			game.User.energy = 0;
			game.Send("HUD", "OnEnergyRefillPressed");
			game.Tap("YES!");
			Assert.StartsWith("Your energy could not be refilled.", game.Label("Body"));
			Assert.Equal(0, game.User.energy);
			game.Tap("OK");

			// The first-time gift fills the bar to 10 and sets the flag that keeps it from being
			// given again.
			HUDScript.Instance.ShowFirstTimeEnergyRefill();
			Assert.Equal(10, game.User.energy);
			Assert.True(game.User.firstTimeEnergyGrant);
			game.Tap("THANKS!");

			game.Send("HUD", "OnWatchAdPressed");
			Assert.Equal("No video is available right now. Please try again later.", game.Label("Body"));
			Assert.Equal(10, game.User.energy);
		}
	}

	[Fact]
	public void ARechargeIntervalOverTenMinutesKeepsTheRechargeUnderWay()
	{
		using (GameSession game = new GameSession())
		{
			OpenMainMenu(game, ",\"lastEnergyFill\":\"" + TTDateTime.Now.AddMinutes(-5) + "\"");
			// The interval is raised to 30 minutes after the fill 5 minutes ago, which leaves
			// about 25 minutes. The pattern allows 20 to 24 to cover the time that has passed and
			// the rounding of the label.
			TTRuntime.Instance.Variables.minBetweenEnergyRecharge = 30;
			string lastFill = game.User.lastEnergyFill.ToString();
			HUDScript.Instance.ShowEnergyPoppit();
			game.Wait(1f);
			Assert.Matches("^Next energy in 2[0-4]m ", game.Label("TimeUntilRecharge"));
			// The fill time must not be reset when the recharge takes longer than ten minutes.
			Assert.Equal(lastFill, game.User.lastEnergyFill.ToString());
		}
	}

	[Fact]
	public void TheFreeSpinPaysThePrizeItStopsOnAndComesBackADayLater()
	{
		using (GameSession game = new GameSession())
		{
			OpenMainMenu(game);
			// A streak of 8 days gives the 1.03x loyalty multiplier checked below.
			game.User.consecutiveDaysPlayed = 8;
			ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_WHEELSPIN);
			game.Wait(1f);
			Assert.Equal("1", game.Label("NumFreeSpinsLabel"));

			uint cash = game.User.cash;
			int premium = game.User.premium;
			game.Send("PopupWheelSpin", "OnScreenClicked");
			game.Wait(6f);
			Assert.Equal(0, game.User.freeSpins);
			Assert.Equal("1.03x", game.Label("OriginalLoyaltyAmount"));
			int amount = int.Parse(game.Label("OriginalRewardAmount").Replace(",", ""));
			// The payout is rounded up. For example, a prize of 250 pays Mathf.CeilToInt(257.5) =
			// 258.
			int paid = Mathf.CeilToInt(amount * 1.03f);
			Assert.Equal(paid.ToString("#,0"), game.Label("FinalRewardLabel"));
			// The icon tells which currency the wheel stopped on, and so which balance must grow.
			bool isCash = game.Find("FinalRewardIcon").GetComponent<UISprite>().spriteName == "Cash02";

			game.Send("PopupWheelSpin", "OnCollectRewardsClicked", game.Find("PrizeContainer"));
			Assert.Equal(isCash ? cash + (uint)paid : cash, game.User.cash);
			Assert.Equal(isCash ? premium : premium + paid, game.User.premium);

			// The paid spin: unpaid, the wheel takes taps again
			game.Wait(4f);
			Assert.Equal(game.User.cash.ToString("#,0"), game.Label("CashLabel"));
			game.Send("PopupWheelSpin", "OnScreenClicked");
			Assert.StartsWith("The purchase did not go through.", game.Label("Body"));
			game.Tap("OKAY");
			game.Send("PopupWheelSpin", "OnScreenClicked");
			Assert.True(game.IsShown("MiniPopup"));
			Assert.Equal(isCash ? premium : premium + paid, game.User.premium);

			// Moving the last bonus 23.5 hours back is enough, after one second of game time, for
			// a new free spin and a streak of 9.
			game.User.lastBonusDate = TTDateTime.Now.AddHours(-23.5);
			game.Wait(1f);
			Assert.Equal(1, game.User.freeSpins);
			Assert.Equal(9, game.User.consecutiveDaysPlayed);
		}
	}

	[Fact]
	public void TenCrownsOpenACrownBoxThatPaysAndStartsTheCooldown()
	{
		using (GameSession game = new GameSession())
		{
			// Ten crowns and a claim two days ago make the crown box available at once.
			OpenMainMenu(game, ",\"raceCrowns\":10,\"lastCrownBoxClaimDate\":\"" + TTDateTime.Now.AddHours(-48) + "\"");
			uint cash = game.User.cash;
			int premium = game.User.premium;
			game.Send("MysteryBoxComponent", "OnMysteryBoxHudClicked");
			Assert.True(game.IsShown("PopupMysteryBox"));

			// The box's animation events, as the Animator would send them
			game.Send("Presentation", "OnBoxClicked");
			game.Send("Presentation", "EnterIdleState");
			game.Send("Presentation", "OnBoxClicked");
			// The prize may be cash or horseshoes, so either balance growing passes.
			Assert.True(game.User.cash > cash || game.User.premium > premium);
			Assert.Equal(0, game.User.raceCrowns);
			// The cooldown is just under a day (86400 seconds) once the box has paid out.
			Assert.True(MysteryBoxManager.Instance.GetSecondsUntilCrownBoxAvailable() > 86000);

			game.Send("Presentation", "EnterReadyToClaimState");
			game.Send("Presentation", "OnBoxClicked");
			// Closing may take more than one event, so ClosePopup is sent up to three times while
			// the popup is still shown.
			for (int i = 0; i < 3 && game.IsShown("PopupMysteryBox"); i++)
			{
				game.Send("Presentation", "ClosePopup");
			}
			Assert.False(game.IsShown("PopupMysteryBox"));

			game.Send("MysteryBoxComponent", "OnMysteryBoxHudClicked");
			Assert.StartsWith("Your next crown box is ready in", game.Label("Body"));
		}
	}

	[Fact]
	public void AnOfferCodeWorksOnceInAnyCaseAndAnUnknownOneDoesNotExist()
	{
		using (GameSession game = new GameSession())
		{
			OpenMainMenu(game);
			// The same code in three cases shows the match ignores case. The expected list below
			// shows that the code is stored upper-cased, only once.
			string[] codes = { "welcome", "WELCOME", "Welcome", "NOPE" };
			string[] answers = { "Your code was redeemed!", "You have already used this code.", "You have already used this code.", "This code does not exist." };
			for (int i = 0; i < codes.Length; i++)
			{
				ScreenManager.Instance.ShowOfferCodePopup();
				game.Wait(0.1f);
				game.Find("CodeLabel").GetComponent<UILabel>().text = codes[i];
				game.Send("OfferCodePopup", "OnSubmitClicked");
				Assert.Equal(answers[i], game.Label("Body"));
				Assert.False(game.IsShown("InputThief"));
				game.Tap("OKAY");
				// A redeemed or unknown code may leave the popup open after OKAY, so it is closed
				// only if it is still shown.
				if (game.IsShown("OfferCodePopup"))
				{
					game.Send("OfferCodePopup", "OnCloseClicked");
				}
			}
			Assert.Equal(new[] { "WELCOME" }, game.User.usedCodes.ToArray());
			game.Restart();
			// After a restart the code is still there, so used codes are kept in the save.
			Assert.Contains("WELCOME", game.User.usedCodes);
		}
	}

	[Fact]
	public void TheSaleButtonShowsTheFirstTimeOfferTheHudBundleAndOpensTheirScreens()
	{
		using (GameSession game = new GameSession())
		{
			OpenMainMenu(game);
			// The sale button switches its title about every 15 seconds, and which offer comes
			// first is not fixed. So both titles are gathered and checked as a set.
			game.Wait(16f);
			string first = game.Label("TitleLabel");
			game.Wait(15f);
			string second = game.Label("TitleLabel");
			Assert.Contains("STARTING OUT CASH PACK", new[] { first, second });
			Assert.Contains("Starter Bundle", new[] { first, second });

			// The Starter Bundle is brought to the front before the click that should open the
			// specials screen.
			if (game.Label("TitleLabel") != "Starter Bundle")
			{
				game.Wait(15f);
			}
			game.Send("SaleButton", "OnButtonClicked");
			Assert.Equal("SPECIALS", game.Label("ScreenTitle"));
			game.Send("IAPScreen", "OnExitScreen");

			game.Wait(15f);
			game.Send("SaleButton", "OnButtonClicked");
			Assert.Equal("BUY HORSE BUCKS", game.Label("ScreenTitle"));
			game.Send("IAPScreen", "OnExitScreen");

			// Once the game time passes the offer's duration, the first-time offer is no longer
			// available after the next rotations.
			game.User.elapsedGameTime = FirstTimeOfferScreenScript.FIRSTTIME_OFFER_DURATION + 1f;
			game.Wait(31f);
			Assert.False(game.User.isFirstTimeOfferAvailable);
		}
	}

	[Fact]
	public void TheOfferWallOpensOnALaterConnectAndBackgroundRequestsFailSilently()
	{
		using (GameSession game = new GameSession())
		{
			// Tapjoy did not connect at start, so no placement was made
			OpenMainMenu(game);
			game.Send("HUD", "OnAddButtonPress");
			game.Tap("TapjoyButton");
			Assert.Equal("The offers could not be loaded. Please try again later.", game.Label("Body"));
			game.Tap("OKAY");

			// the SDK connects later: the wall the user asked for is requested
			TTOfferWallManager.Instance.OnConnectSuccess();
			game.Wait(1f);
			Assert.Equal("The offers could not be loaded. Please try again later. Error: Tapjoy is not connected", game.Label("Body"));
			game.Tap("OKAY");

			// A request made in the background must fail without showing any popup.
			TTOfferWallManager.Instance.RequestContentForPlacements();
			game.Wait(1f);
			Assert.False(game.IsShown("MiniPopup"));
		}
	}
}

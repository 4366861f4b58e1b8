/*
 * Drives the game through its online features against a local web server: online-stakes races,
 * leaderboard pages, season awards, offer-wall rewards, profile pictures, the options ID and
 * sharing. Most tests build a GameSession, many inside a WebServerFixture seeded with a JSON
 * state, then send UI messages by object name and check labels, user fields, server answers or
 * captured console output. The helpers write a returning player's save, open the leaderboards,
 * read one label from a board row, poll until an asynchronous condition holds, and capture what an
 * action writes to the console. The Game collection keeps these tests from running in parallel
 * with the other game tests that share the same static managers.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

// Online stakes, leaderboards, awards, offer-wall rewards and the device services, with the local web server.
[Collection("Game")]
public class OnlineTests
{
	/// <summary>
	/// Leaderboard metadata for a rival. The tests pass it through JsonString, so the server state
	/// holds it as an escaped string value, not as a nested object.
	/// </summary>
	const string Rival = "{\"nickName\":\"Rival\",\"horseColor\":\"Horse_Brown\",\"jockeyColor\":\"Shirt_RedWhite\",\"horseColorMod\":\"\",\"tier\":1,\"profilePicUrl\":null}";

	// A returning player (energy 7) on the main menu; the first visit's online-stakes tip is closed.
	static void OpenMainMenu(GameSession game)
	{
		// Cash 1500 and premium 25 are the base the award and reward tests add to. For example,
		// 1500 + 5000 = 6500 cash.
		File.WriteAllText(Path.Combine(game.DataPath, "save.json"),
			"{\"user\":{\"age\":30,\"isNewUser\":false,\"ftuePhaseIndex\":3,\"cash\":1500,\"premium\":25,\"energy\":7,\"nickName\":\"Rider\"}}");
		PlayerPrefs.SetInt(PlayerPrefKeys.HasLearnedAboutOnlineStakes, 1);
		// The restart comes after the file and PlayerPrefs writes, so the new session starts from
		// this save and flag.
		game.Restart();
		game.Send("IntroScreen", "OnGuestLogin");
	}

	static void OpenLeaderboards(GameSession game)
	{
		// The season-competition button is passed as the click's argument. The wait ends only when
		// the board is shown and the scrim that covers it is gone.
		game.Send("MainMenuScreen", "OnNewPlayButtonClicked", game.Find("BtnSeasonCompetition"));
		WaitFor(game, () => game.IsShown("OnlineStakesLeaderboard") && !game.IsShown("ButtonScrim"));
	}

	static string RowLabel(GameSession game, int row, string label)
	{
		// The row is the zero-based child of RowMount in transform order. The label is found by
		// name among that row's direct children, and First throws, failing the test, if no child
		// has that name.
		Transform rowObject = game.Find("RowMount").transform.Cast<Transform>().ElementAt(row);
		return rowObject.Cast<Transform>().First(t => t.name == label).GetComponent<UILabel>().text;
	}

	// The web server answers in real time, whatever the game's clock: run frames until it has.
	static void WaitFor(GameSession game, Func<bool> done)
	{
		// Polls at most 200 times, each pass advancing 0.1 s of game time and sleeping 25 ms of
		// real time. That gives the server at least 5 s of real time to reply. After the last pass
		// it returns without failing, so the caller's assert reports a timeout.
		for (int i = 0; i < 200 && !done(); i++)
		{
			game.Wait(0.1f);
			System.Threading.Thread.Sleep(25);
		}
	}

	static string Log(Action play)
	{
		// Console.Out is swapped for a StringWriter while play runs and restored in finally even
		// if play throws, so later tests don't write into this log. The device calls are traced on
		// the console, which is why the tests search this text.
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try
		{
			play();
		}
		finally
		{
			Console.SetOut(console);
		}
		return log.ToString();
	}

	[Fact]
	public void AnOnlineStakesRaceSpendsEnergySchedulesTheRestedNotificationShowsItsIntroAndPostsItsScore()
	{
		using (WebServerFixture server = new WebServerFixture())
		using (GameSession game = new GameSession())
		{
			OpenMainMenu(game);
			// NGUI's UI root scales itself to the screen.
			game.Find("UI Root").transform.localScale = Vector3.one * (2f / 720);
			OpenLeaderboards(game);
			// Only tier 1 is open to this player: its LockPanel is off, while tier 2's is on.
			game.Send("OnlineStakesLeaderboard", "OnGoRaceClicked");
			Assert.Equal(Vector3.one, game.Find("StakesButton1").transform.localScale);
			Assert.Equal("TIER 1", game.Find("StakesButton1").transform.Find("TitleLabel").GetComponent<UILabel>().text);
			Assert.False(game.Find("StakesButton1").transform.Find("LockPanel").gameObject.activeSelf);
			Assert.True(game.Find("StakesButton2").transform.Find("LockPanel").gameObject.activeSelf);

			// Clicking tier 1 starts the race and schedules the rested notification, whose call
			// and message text show up in the captured log.
			string raceLog = Log(() => game.Send("StakesButton1", "OnComponentClicked"));
			Assert.Contains("UnityNotificationManager.SetNotification(", raceLog);
			Assert.Contains("2400000, Photo Finish, Your horse is rested and ready to race!", raceLog);
			game.Wait(3f);
			// The race spends one energy, taking it from 7 to 6.
			Assert.Equal(6, game.User.energy);
			Assert.Equal("TIER 1", game.Label("RaceLabel"));

			game.Send("OnlineRaceIntroScreen", "OnTapToContinue");
			// The Cognito id is the userId the server keys this player's scores by.
			string id = AWSManager.Instance.GetCognitoId();
			JToken own = null;
			// Up to 120 one-second game waits. Each asks the server for this user's boards in
			// shard 1, US, and stops once the first board's ownRecord is present and not JSON
			// null, meaning the race's score was posted.
			for (int i = 0; i < 120 && (own == null || own.Type == JTokenType.Null); i++)
			{
				game.Wait(1f);
				JObject boards = JObject.Parse(server.Call("leaderboard", "getleaderboards", "{\"userId\":\"" + id + "\",\"shard\":1,\"country\":\"US\"}"));
				own = boards["payload"]["leaderboards"][0]["ownRecord"];
			}
			Assert.True(own != null && own.Type != JTokenType.Null);

			game.Restart();
			game.Send("IntroScreen", "OnGuestLogin");
			game.Send("MainMenuScreen", "OnOptionsButtonClicked");
			// After the restart, flipping the options notification switch must cancel both
			// notification id 0 and the unique id kept in PlayerPrefs.
			string switchLog = Log(() => game.Send("NotificationSwitch", "SwitchStatus"));
			Assert.Contains("UnityNotificationManager.CancelNotification(0)", switchLog);
			Assert.Contains("UnityNotificationManager.CancelNotification(" + PlayerPrefs.GetInt(PlayerPrefKeys.UniqueLocalNotifId) + ")", switchLog);
		}
	}

	[Fact]
	public void TheLeaderboardsShowThePostedScoresWithThePlayersRowAndTheErrorWhenTheServerIsDown()
	{
		using (GameSession game = new GameSession())
		{
			string id = AWSManager.Instance.GetCognitoId();
			// The rival has 3000 in the current period and 900 with periodsAgo 1. Only the
			// previous-results view shows the 900.
			string state = "{\"scores\":[{\"userId\":\"rival\",\"country\":\"US\",\"tier\":1,\"score\":3000,\"metadata\":" + JsonString(Rival) + "},"
				+ "{\"userId\":\"rival\",\"periodsAgo\":1,\"country\":\"US\",\"tier\":1,\"score\":900,\"metadata\":" + JsonString(Rival) + "}]}";
			using (WebServerFixture server = new WebServerFixture(state))
			{
				OpenMainMenu(game);
				bool posted = false;
				// The player's 2500 is reported first, and the test waits for its success callback
				// so the board loads with it.
				LeaderboardInterface.ReportScore(2500, (live, previous) => posted = true);
				WaitFor(game, () => posted);
				OpenLeaderboards(game);

				// Rows follow score order: the rival's 3000 comes first, then the player's 2500 at
				// rank 2, printed with a thousands separator.
				Assert.Equal("Rival", RowLabel(game, 0, "NickNameLabel"));
				Assert.Equal("Rider", RowLabel(game, 1, "NickNameLabel"));
				Assert.Equal("2", RowLabel(game, 1, "RankLabel"));
				Assert.Equal("2,500", RowLabel(game, 1, "ScoreLabel"));
				Assert.Contains("LEAGUE", game.Label("PagingHeaderLabel"));
				game.Send("OnlineStakesLeaderboard", "OnGlobalButtonClicked");
				Assert.Contains("GLOBAL", game.Label("PagingHeaderLabel"));
				game.Send("OnlineStakesLeaderboard", "OnRegionButtonClicked");
				Assert.Equal("USA", game.Label("RegionNameLabel"));
				game.Send("OnlineStakesLeaderboard", "OnViewButtonClicked");
				Assert.Contains("RESULTS", game.Label("PagingHeaderLabel"));
				// The results view shows the previous period: the rival's 900 in row 0, and "-" as
				// the name in row 1, since the player posted nothing then.
				Assert.Equal("900", RowLabel(game, 0, "ScoreLabel"));
				Assert.Equal("-", RowLabel(game, 1, "NickNameLabel"));

				// With the server killed, the forced reload fails, so the scrim shows the load
				// error. Back must still reach the main menu.
				server.Stop();
				game.Send("OnlineStakesLeaderboard", "ForceResetScreen");
				game.Wait(2f);
				Assert.Equal("The leaderboards could not be loaded. Please try again later.", game.Label("ScrimMessage"));
				game.Send("HUD", "OnBackButtonPress");
				Assert.True(game.IsShown("MainMenuScreen"));
			}
		}
	}

	[Fact]
	public void APlayersPopupHidesAnEmptyFlagAndKeepsNoPictureThatFailedToLoad()
	{
		using (GameSession game = new GameSession())
		{
			string text = Path.Combine(game.DataPath, "picture.txt");
			File.WriteAllText(text, "no picture");
			// One URL points to a file that does not exist, the other to a text file that is not
			// an image, so both loads fail.
			string[] urls = { new Uri(Path.Combine(game.DataPath, "missing.png")).AbsoluteUri, new Uri(text).AbsoluteUri };
			UserPopup[] popups = urls.Select(url =>
			{
				UserPopup popup = new GameObject("UserPopup").AddComponent<UserPopup>();
				// The empty countryCodeSpriteName is the empty flag the popup must hide.
				popup.InitializeNewPopup(new LeaderboardRow.UserMetadata { nickName = "Rival", tier = "1", horseColorMod = "", countryCodeSpriteName = "", profilePicUrl = url }, true, null, null);
				return popup;
			}).ToArray();
			// The condition should never hold, so this normally runs to WaitFor's limit and gives
			// both loads time to fail. An early cache entry would end the wait and fail the assert
			// below.
			WaitFor(game, () => urls.Any(Helpers.instance.ProfilePictureCache.ContainsKey));
			foreach (UserPopup popup in popups)
			{
				Assert.False(popup.FlagIcon.enabled);
				Assert.True(popup.PlayerPic.gameObject.activeSelf);
			}
			Assert.DoesNotContain(urls, Helpers.instance.ProfilePictureCache.ContainsKey);
		}
	}

	// A server that answers every call with the status 500 and a body of the answer's shape: the call fails.
	[Fact]
	public void AnErrorStatusFromTheServerIsAFailureWhateverItsBody()
	{
		string previousUrl = Environment.GetEnvironmentVariable("PHOTOFINISH_WEB_URL");
		// Binding port 0 makes the OS pick a free loopback port, which is read and then released
		// so the HttpListener can take it.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
		probe.Stop();
		using (GameSession game = new GameSession())
		using (HttpListener listener = new HttpListener())
		{
			listener.Prefixes.Add(url);
			listener.Start();
			Task.Run(() =>
			{
				// The body has the shape and errorType of a successful answer; only the 500 status
				// marks the failure.
				byte[] body = Encoding.UTF8.GetBytes("{\"errorType\":\"SUCCESS\",\"errorMessage\":\"\",\"payload\":{\"leaderboards\":[]}}");
				while (listener.IsListening)
				{
					HttpListenerResponse response = listener.GetContext().Response;
					response.StatusCode = 500;
					response.OutputStream.Write(body, 0, body.Length);
					response.Close();
				}
			});
			// The game is pointed here only once the listener runs, and finally restores the
			// previous URL for later tests.
			Environment.SetEnvironmentVariable("PHOTOFINISH_WEB_URL", url);
			try
			{
				game.StartWithSave();
				string posted = null;
				// Both the leaderboard report and a raw TTWebApi.Get must take their failure
				// callbacks.
				LeaderboardInterface.ReportScore(2500, (live, previous) => posted = "success", score => posted = "failure");
				string got = null;
				TTWebApi.Get<JObject>(url + "event", answer => got = "success", () => got = "failure");
				WaitFor(game, () => posted != null && got != null);
				Assert.Equal("failure", posted);
				Assert.Equal("failure", got);
			}
			finally
			{
				Environment.SetEnvironmentVariable("PHOTOFINISH_WEB_URL", previousUrl);
			}
		}
	}

	static string JsonString(string s)
	{
		// Produces a quoted, escaped JSON string literal, so a JSON object can be stored as a
		// string field.
		return new JValue(s).ToString(Newtonsoft.Json.Formatting.None);
	}

	[Fact]
	public void PendingSeasonAwardsAreClaimedOnceAndCredited()
	{
		using (GameSession game = new GameSession())
		{
			string id = AWSManager.Instance.GetCognitoId();
			// One unclaimed award of 5000 cash and 20 premium, whose metadata is itself a JSON
			// string. Claiming it should give 1500 + 5000 = 6500 cash and 25 + 20 = 45 premium.
			string state = "{\"awards\":[{\"userId\":\"" + id + "\",\"type\":\"leaderboard\",\"id\":\"aw-1\",\"awards\":{\"cash\":5000,\"premium\":20},"
				+ "\"metadata\":\"{\\\"periodId\\\":1,\\\"type\\\":\\\"cohort\\\",\\\"place\\\":1}\"}]}";
			using (WebServerFixture server = new WebServerFixture(state))
			{
				OpenMainMenu(game);
				WaitFor(game, () => game.Label("CountdownLabel") == "YOU WON!");
				Assert.Equal("YOU WON!", game.Label("CountdownLabel"));
				// Opening the leaderboards is what claims the award; the credit is checked right
				// after.
				OpenLeaderboards(game);
				Assert.Equal(6500u, game.User.cash);
				Assert.Equal(45, game.User.premium);

				// After a restart the award is already claimed, so the countdown shows something
				// other than YOU WON! and cash stays at 6500.
				game.Restart();
				game.Send("IntroScreen", "OnGuestLogin");
				WaitFor(game, () => game.Label("CountdownLabel") != "");
				Assert.NotEqual("YOU WON!", game.Label("CountdownLabel"));
				OpenLeaderboards(game);
				Assert.Equal(6500u, game.User.cash);
				Assert.True(game.IsShown("OnlineStakesLeaderboard"));
			}
		}
	}

	[Fact]
	public void AFailedClaimOfSeasonAwardsCreditsNothing()
	{
		using (GameSession game = new GameSession())
		{
			string id = AWSManager.Instance.GetCognitoId();
			// The numeric id of an award claimed before makes the server refuse the player's claims.
			string state = "{\"awards\":[{\"userId\":\"" + id + "\",\"type\":\"leaderboard\",\"id\":\"aw-1\",\"awards\":{\"cash\":5000,\"premium\":20},\"metadata\":\"{}\"},"
				+ "{\"userId\":\"" + id + "\",\"type\":\"leaderboard\",\"id\":7,\"claimed\":true}]}";
			using (WebServerFixture server = new WebServerFixture(state))
			{
				OpenMainMenu(game);
				WaitFor(game, () => game.Label("CountdownLabel") == "YOU WON!");
				// Opening the competition attempts the claim. The refusal shows an error, and cash
				// and premium stay at the save's 1500 and 25.
				game.Send("MainMenuScreen", "OnNewPlayButtonClicked", game.Find("BtnSeasonCompetition"));
				WaitFor(game, () => game.Shows("ERROR"));
				Assert.True(game.Shows("ERROR"));
				Assert.Equal(1500u, game.User.cash);
				Assert.Equal(25, game.User.premium);
			}
		}
	}

	[Fact]
	public void OfferWallRewardsOnTheServerAreCreditedOnceAtStart()
	{
		using (GameSession game = new GameSession())
		{
			string id = AWSManager.Instance.GetCognitoId();
			// 25 horseshoes go into premium (25 + 25 = 50) and 5000 bucks into cash (1500 + 5000 =
			// 6500).
			string state = "{\"pendingRewards\":[{\"userId\":\"" + id + "\",\"id\":\"tj-1\",\"currency\":\"horseshoes\",\"amount\":25},"
				+ "{\"userId\":\"" + id + "\",\"id\":\"tj-2\",\"currency\":\"bucks\",\"amount\":5000}]}";
			using (WebServerFixture server = new WebServerFixture(state))
			{
				OpenMainMenu(game);
				// The credit comes at start, without opening any screen.
				WaitFor(game, () => game.User.cash == 6500u);
				Assert.Equal(6500u, game.User.cash);
				Assert.Equal(50, game.User.premium);

				game.Restart();
				// This condition should never hold, so the wait runs to its limit and gives a
				// second credit time to happen before the asserts show none did.
				WaitFor(game, () => game.User.cash != 6500u);
				Assert.Equal(6500u, game.User.cash);
				Assert.Equal(50, game.User.premium);
			}
		}
	}

	[Fact]
	public void OptionsShowTheKeptCognitoId()
	{
		using (GameSession game = new GameSession())
		{
			string id = AWSManager.Instance.GetCognitoId();
			OpenMainMenu(game);
			game.Send("MainMenuScreen", "OnOptionsButtonClicked");
			// The label is "ID: " followed by the same id AWSManager returns.
			Assert.Equal("ID: " + id, game.Label("UserIdLabel"));
		}
	}

	[Fact]
	public void ShareTakesAScreenshotAndHandsItWithItsTextToTheDevice()
	{
		using (WebServerFixture server = new WebServerFixture())
		using (GameSession game = new GameSession())
		{
			OpenMainMenu(game);
			// The log must show the screenshot file existing, the share text passed as EXTRA_TEXT,
			// and the activity started.
			string log = Log(() => game.Send("MainMenuScreen", "OnShareButtonClicked"));
			Assert.Contains("UNISHARE FILE EXISTS: True", log);
			Assert.Contains("putExtra(EXTRA_TEXT, Check out this horse racing game I found! http://share.example/racinggame)", log);
			Assert.Contains("startActivity(", log);
		}
	}
}

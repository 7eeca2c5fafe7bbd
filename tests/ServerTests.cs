/*
 * Exercises the game's server calls against the GameServer the host runs, whose state is
 * server.json in the data folder. Launch writes that state, or stops the server, before any scene
 * starts, and State reads the file back to see what requests changed. Tests cover reward credits,
 * server time, remote config downloads, reports, reachability, receipt checks, score posts, and
 * behaviour when the server is silent or gone. Each test that stops GameServer starts it again in
 * a finally block at AppSettings.Instance.ApiHostUrl, so later tests find it running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

/// <summary>
/// The game's server calls, answered by the stand-in that the host starts at the address in the
/// settings; its state is server.json in the test's data folder.
/// </summary>
public class ServerTests
{
	/// <summary>
	/// This device's id, expected in reward records, request URLs and report fields.
	/// </summary>
	static readonly string Device = SystemInfo.deviceUniqueIdentifier;

	// A fresh game whose server state is written before the first scene starts.
	static TestGame Launch(string state, bool server = true)
	{
		var game = new TestGame();
		// A new TestGame is expected to have the server running, so a test that left it stopped
		// shows up here.
		Assert.True(GameServer.Running);
		if (!server)
			GameServer.Stop();
		if (state != null)
			File.WriteAllText(Path.Combine(game.DataPath, "server.json"), state);
		return game;
	}

	static JsonObject State(TestGame game)
	{
		return (JsonObject)JsonNode.Parse(File.ReadAllText(Path.Combine(game.DataPath, "server.json")));
	}

	/// <summary>
	/// The current time in Unix seconds. Server times are checked against it with a margin of about
	/// ten seconds.
	/// </summary>
	static double Now { get { return (DateTime.UtcNow - DateTime.UnixEpoch).TotalSeconds; } }

	[Fact]
	public void RewardsWaitingForThisDeviceAreCreditedAtStartUpOnce()
	{
		// Only reward 7 belongs to this device. Reward 8, for "other", must stay in the state.
		string state = "{ \"rewards\": [ { \"id\": 7, \"udid\": \"" + Device + "\", \"coins\": 100, \"lives\": 2 }, { \"id\": 8, \"udid\": \"other\", \"coins\": 50 } ] }";
		using (var game = Launch(state))
		TestGame.KeepingCulture(() =>
		{
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			PlayerPrefs.SetInt("FirstTimeCoinReward", 1);
			PlayerData.instance.setCoinsWithoutMultiplier(1000);
			PlayerData.instance.coinMultiplier = 3;
			// The scene starts only after the culture, prefs and coins are set, so the start-up
			// ping sees them.
			game.Host.Start(null);
			Assert.Contains("action=accept_currency2", game.Run("wait 5"));
			// The expected 1,300 follows from 1,000 coins set without multiplier, coinMultiplier 3
			// and a 100-coin reward.
			Assert.Equal(1300, PlayerData.instance.coins);
			// The two lives of the reward are added to the configured starting lives.
			Assert.Equal(RemoteConfig.config.GetProperties("lives").GetInt("starting_lives") + 2, LivesManager.instance.lifeCount);
			// Only this device's reward is removed from the state, and it is credited once.
			Assert.Equal(new[] { 8 }, State(game)["rewards"].AsArray().Select(r => (int)r["id"]));
			Assert.True(Persistence.HasKey("VirtualRewardManager-LastPing"));

			// asked again within pingResetMinutes, after the device's region changed: no request
			CultureInfo.CurrentCulture = new CultureInfo("en-US");
			VirtualRewardManager.instance.ping();
			// The second ping comes soon after the first, under another culture, and sends no
			// check request.
			Assert.DoesNotContain("check_currency2", game.Run("wait 3"));
		});
	}

	[Fact]
	public void ServerTimeIsKeptAndDrivesTheLivesTimer()
	{
		using (var game = Launch("{ \"clock_offset\": 3600 }"))
		{
			game.Host.Start(null);
			Assert.Contains("action=get_time", game.Run("wait 5"));
			// With clock_offset 3600 the stored server time is an hour ahead of the device, within
			// ten seconds either way.
			Assert.InRange(double.Parse(PlayerPrefs.GetString("lastServerTime")), Now + 3590, Now + 3610);
			Assert.InRange(TimeManager.instance.time, Now + 3590, Now + 3610);
			LivesManager.instance.AddLives(1);
			// A life given now is stamped with the server time, not the device time.
			Assert.InRange(LivesManager.instance.lastLifeGivenTimeUTC, Now + 3590, Now + 3610);
		}
	}

	[Fact]
	public void ServerTimeCountsFromThisSessionsReplyAndRunsInRealTime()
	{
		// an earlier session's server time, three days old, and no reply now: the device's time
		try
		{
			using (var game = Launch(null, false))
			{
				// Stored server time three days old, with the server stopped.
				PlayerPrefs.SetString("lastServerTime", (Now - 3 * 86400).ToString());
				game.Host.Start(null);
				game.Run("wait 5");
				// TimeManager stays within five seconds of the device clock, not the stored value.
				Assert.InRange(TimeManager.instance.time, Now - 5, Now + 5);
			}
		}
		finally
		{
			// The server is restarted at the configured host so the second half and later tests
			// have it.
			GameServer.Start(AppSettings.Instance.ApiHostUrl);
		}

		// the server's time and a server-based cool-down run on while the game stands still
		using (var game = Launch("{ \"clock_offset\": 3600 }"))
		{
			game.Host.Start(null);
			var cooldown = new PersistentServerbasedTimedCooldown("Test-Cooldown");
			// The cool-down's ping time is reset and updated before the waits, so its age counts
			// from here.
			cooldown.resetPingTime();
			cooldown.updatePing();
			game.Run("wait 5");
			double before = TimeManager.instance.time;
			// Game time is frozen. The 10-second wait must still move TimeManager by about 10.
			Time.timeScale = 0;
			game.Run("wait 10");
			Assert.InRange(TimeManager.instance.time - before, 9.9, 10.1);
			// The cool-down age covers both waits, 5 + 10 = 15 seconds, give or take two.
			Assert.InRange(cooldown.timeSincePing().TotalSeconds, 13, 17);
		}
	}

	/// <summary>
	/// A config whose version is 2, newer than the version "1" that stays when the server has
	/// nothing newer.
	/// </summary>
	const string NewConfig = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><plist version=\"1.0\"><dict><key>config-version</key><string>2</string></dict></plist>";

	[Fact]
	public void ANewerRemoteConfigIsKeptReadAnnouncedAndShown()
	{
		var state = new JsonObject { ["configs"] = new JsonObject { ["config.development.plist"] = NewConfig } };
		bool announced = false;
		Callback heard = () => announced = true;
		// The listener is registered before launch and removed in finally, even if an assert
		// fails.
		Messenger.AddListener("RemoteConfig.LatestVersionDownloaded", heard);
		try
		{
			using (var game = Launch(state.ToJsonString()))
			{
				game.Host.Start(null);
				// The config request carries this device's id as its udid query.
				Assert.Contains("/config.development.plist?udid=" + Device, game.Run("wait 5"));
				Assert.True(announced);
				// The downloaded text is saved as config.plist without change.
				Assert.Equal(NewConfig, File.ReadAllText(Path.Combine(game.DataPath, "config.plist")));
				// The support screen shows the config's name and version.
				Assert.Contains("text Support Version: version: development-2", game.Run("press Options Button", "press Support Button", "wait 2", "show"));
			}
		}
		finally
		{
			Messenger.RemoveListener("RemoteConfig.LatestVersionDownloaded", heard);
		}
	}

	[Fact]
	public void ReportsReachTheServerWithTheirFields()
	{
		using (var game = Launch(null))
		{
			game.Host.Start(null);
			game.Run("wait 5");
			// A push registration token arrives after start-up. It is checked further down in the
			// next init report.
			Messenger<string>.Broadcast("EtceteraRemoteRegistrationSucceeded", "push-token-1");
			// the session ping waits eight hours
			game.Run("pause", "resume", "wait 2");


			var reports = State(game)["reports"].AsArray().ToDictionary(r => (string)r["action"], r => r.AsObject());
			// Exactly the init and install reports were stored, compared in ordinal order.
			Assert.Equal(new[] { "init", "install" }, reports.Keys.OrderBy(k => k, StringComparer.Ordinal));
			// Every report carries this device's id and a 40-character hash.
			Assert.All(reports.Values, r => { Assert.Equal(Device, (string)r["udid"]); Assert.Equal(40, ((string)r["hash"]).Length); });
			Assert.Equal(PlayerData.instance.gcmToken, (string)reports["init"]["gcm_token"]);
			Assert.True(Persistence.HasKey("LoginManager-LastPing"));
			// the server had no newer config file: the bundled one stays
			Assert.Equal("1", RemoteConfig.instance.version);

			// a new token is sent at the next session ping, once eight hours have passed
			Persistence.DeleteKey("LoginManager-LastPing");
			game.Run("pause", "resume", "wait 2");
			// The latest init report carries the new push token as pn_token.
			Assert.Equal("push-token-1", (string)State(game)["reports"].AsArray().Last(r => (string)r["action"] == "init")["pn_token"]);
		}
	}

	[Fact]
	public void TheConnectionCheckerOutlivesSceneLoadsAndAnUnmadeMethodFailsThroughItsCallback()
	{
		using (var game = new TestGame("Preloader"))
		{
			Assert.True(Reachability.hasNetworkAccess);
			Reachability checker = Reachability.instance;
			Assert.Contains("== scene: Main Menu", game.Run("wait 3", "show"));
			// The same Reachability instance is still there after the main menu loads.
			Assert.Same(checker, Reachability.instance);

			SafeHTTPResult result = null;
			// A PUT to the API host is expected to return through the callback with an error, not
			// throw.
			SafeHTTP.instance.request(SafeHTTPMethod.PUT, AppSettings.Instance.ApiHostUrl, r => result = r);
			game.Run("wait 2");
			Assert.False(string.IsNullOrEmpty(result.error));
		}
	}

	[Fact]
	public void APaidReceiptIsRefusedAndGrantsNothing()
	{
		using (var game = Launch(null))
		{
			// Purchases succeed while this flag is set. It is cleared in finally.
			GoogleIAB.TestPurchaseSucceeds = true;
			try
			{
				game.Host.Start(null);
				game.Run("wait 5");
				int lives = LivesManager.instance.lifeCount;
				UnityEngine.Object.FindObjectOfType<LivesStoreManager>().PurchaseSku("lives_1");
				string log = game.Run("wait 3");
				Assert.Contains("action=validate_iap", log);
				// The receipt was checked but the product was never consumed, and the life count
				// is unchanged.
				Assert.DoesNotContain("consumeProduct", log);
				Assert.Equal(lives, LivesManager.instance.lifeCount);
			}
			finally
			{
				GoogleIAB.TestPurchaseSucceeds = false;
			}
		}
	}

	[Fact]
	public void ScorePostIsSignedAndTheBestScoreIsKept()
	{
		using (var game = Launch(null))
		{
			game.Host.Start(null);
			game.Run("wait 5");
			// A current user with id u1 is needed before scores can be posted.
			FacebookHighscores.instance.currentUser = new Dictionary<string, object> { { "id", "u1" } };
			FacebookHighscores.instance.postScore(500);
			string log = game.Run("wait 2");
			// a post's callback is called with the server's answer
			object posted = null;
			FacebookHighscores.instance.postScore(300, result => posted = result);
			log += game.Run("wait 2");
			// The score post carries a hash of 40 lowercase hex digits.
			Assert.Matches("action=post_score.*&hash=[0-9a-f]{40}", log);
			// Posting 300 after 500 keeps 500 as the all-time high.
			Assert.Equal(500, FacebookHighscores.allTimeHighScore);
			// The callback receives the server's SafeHTTPResult, with no error.
			Assert.Null(Assert.IsType<SafeHTTPResult>(posted).error);
		}
	}

	[Fact]
	public void AServerThatNeverAnswersTimesOutAfterTenSecondsOfFramesAndTheGameGoesOn()
	{
		// accepts connections and never answers
		var silent = new TcpListener(IPAddress.Loopback, new Uri(AppSettings.Instance.ApiHostUrl).Port);
		try
		{
			using (var game = Launch(null, false))
			{
				// Launch stopped the server first, so this listener can take its port.
				silent.Start();
				game.Host.Start(null);
				// No timeout within nine seconds; by eleven it has fired, so the limit falls in
				// that window.
				Assert.DoesNotContain("no reply", game.Run("wait 9"));
				string log = game.Run("wait 2", "show");
				Assert.Contains("NetworkManager: no reply to install (timed out)", log);
				// The timed-out install call does not block the main menu.
				Assert.Contains("== scene: Main Menu", log);
			}
		}
		finally
		{
			// The silent listener is stopped before GameServer restarts, so the port is free.
			silent.Stop();
			GameServer.Start(AppSettings.Instance.ApiHostUrl);
		}
	}

	[Fact]
	public void WithNoServerTheCallersSeeNoAnswerAndTheGameGoesOn()
	{
		try
		{
			using (var game = Launch(null, false))
			{
				game.Host.Start(null);
				NetworkReply reply = null;
				NetworkManager.Instance.GetTime(r => reply = r);
				Assert.Contains("== scene: Main Menu", game.Run("wait 5", "show"));
				// With no server the callback still runs and reports failure.
				Assert.False(reply.success);
				Assert.False(PlayerPrefs.HasKey("lastServerTime"));
				// With no server reply nothing is stored, and time follows the device clock.
				Assert.InRange(TimeManager.instance.time, Now - 5, Now + 5);
				Assert.False(Persistence.HasKey("VirtualRewardManager-LastPing"));
				Assert.False(Persistence.HasKey("LoginManager-LastPing"));
				// The bundled config version stays.
				Assert.Equal("1", RemoteConfig.instance.version);
			}
		}
		finally
		{
			GameServer.Start(AppSettings.Instance.ApiHostUrl);
		}
	}
}

/*
 * Drives the main menu with a facebook.json file that gives the user, friends and scores. It
 * checks logins, tournament rows, weekly resets, invites, brag shares, review prompts, Game Center
 * and Etcetera callbacks through the host log, PlayerData, prefs and the file itself. Start writes
 * facebook.json and the prefs before the Preloader starts, then waits two seconds so the menu is
 * up. FacebookFile reads the file back to see what the game wrote to it, and Count counts literal
 * occurrences.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class SocialTests
{
	/// <summary>
	/// A JSON member fragment. Start wraps the combined fragments in braces.
	/// </summary>
	const string Ann = "\"user\":{\"id\":\"100\",\"name\":\"Ann Player\"}";
	/// <summary>
	/// Bea is "Bea Friend" in friends but "Bea Friend Smith" in scores. The tournament row "Bea S."
	/// shows the scores name, cut to the first name plus the last word's initial, as "Ann Player"
	/// becomes "Ann P.".
	/// </summary>
	const string Friends = "\"friends\":[{\"id\":\"200\",\"name\":\"Bea Friend\"}],"
		+ "\"scores\":[{\"user\":{\"id\":\"100\",\"name\":\"Ann Player\"},\"score\":5000},{\"user\":{\"id\":\"200\",\"name\":\"Bea Friend Smith\"},\"score\":70000}]";

	/// <summary>
	/// The name of the panel FlowManager currently shows.
	/// </summary>
	static string Top { get { return FlowManager.instance.activePanel().name; } }

	// A game on the main menu, with facebook.json (when given) and the player prefs set before it starts.
	static TestGame Start(string facebook, Action prefs = null)
	{
		var game = new TestGame();
		if (facebook != null)
			File.WriteAllText(Path.Combine(game.DataPath, "facebook.json"), "{" + facebook + "}");
		if (prefs != null)
			prefs();
		game.Host.Start("Preloader");
		game.Run("wait 2");
		return game;
	}

	static string FacebookFile(TestGame game)
	{
		return File.ReadAllText(Path.Combine(game.DataPath, "facebook.json"));
	}

	static int Count(string text, string part)
	{
		// Escaping makes "." and "(" match literally, so "FacebookAndroid.extendAccessToken()"
		// counts only exact calls.
		return Regex.Matches(text, Regex.Escape(part)).Count;
	}

	[Fact]
	public void ConnectFailsWithoutUserElsePaysTheBonusOnceAndLogoutLogsOut()
	{
		// With no facebook.json the login is asked for but no user comes back: no bonus and no
		// connection.
		using (var game = Start(null))
		{
			int coins = PlayerData.instance.coins;
			Assert.Contains("FacebookAndroid.loginWithReadPermissions", game.Run("press Facebook Button", "wait 1"));
			Assert.Equal(coins, PlayerData.instance.coins);
			Assert.False(PlayerData.instance.hasFacebookConnected);
		}
		using (var game = Start("\"session\":false," + Ann))
		{
			int coins = PlayerData.instance.coins;
			string output = game.Run("press Facebook Button", "wait 1");
			// The first connect pays MainMenuManager.loginBonus once.
			Assert.Equal(coins + MainMenuManager.loginBonus, PlayerData.instance.coins);
			Assert.True(PlayerData.instance.hasFacebookConnected);
			Assert.Equal(1, PlayerData.instance.FacebookConnectCount);
			Assert.Equal(FlowManagerFlows.FacebookUser, FlowManager.instance.currentFlow);

			game.Run("press Options Button", "press Logout Button", "wait 1");
			Assert.False(FacebookTournament.isFacebookConnected);
			// Logging out returns the flow to ReturnUser.
			Assert.Equal(FlowManagerFlows.ReturnUser, FlowManager.instance.currentFlow);
			output += game.Run("key escape", "press Facebook Button", "wait 1");
			// Connecting again raises the connect count to 2 but pays no second bonus.
			Assert.Equal(coins + MainMenuManager.loginBonus, PlayerData.instance.coins);
			Assert.Equal(2, PlayerData.instance.FacebookConnectCount);

			// the token is extended when the menu loads with a session, then not again that day
			Application.LoadLevel("Main Menu");
			output += game.Run("wait 2");
			Application.LoadLevel("Main Menu");
			output += game.Run("wait 2");
			// Two menu loads on the same day give exactly one token extension.
			Assert.Equal(1, Count(output, "FacebookAndroid.extendAccessToken()"));
			Assert.DoesNotContain("Exception", output);
		}
	}

	[Fact]
	public void FriendsScoresAreLoadedAndTheWeeklyHighResetsOnMonday()
	{
		using (var game = Start(Ann + "," + Friends))
		{
			game.Run("press Tournament Button", "wait 1");
			Assert.Equal("100", FacebookHighscores.instance.currentUserID);
			// A saved score of 800 becomes this week's high.
			FacebookHighscores.instance.saveScore(800);
			Assert.Equal(800, FacebookHighscores.thisWeekHighScore);
			DateTime next = DateTime.Parse(Persistence.GetString("NextTournamentReset"));
			Assert.Equal(DayOfWeek.Monday, next.DayOfWeek);
			// The next reset is stored as a Monday still to come.
			Assert.True(next > DateTime.Now);

			// Moving the reset date to yesterday makes the weekly high read 0, while the all-time
			// high keeps 800.
			Persistence.SetString("NextTournamentReset", DateTime.Now.AddDays(-1).ToLongDateString());
			Assert.Equal(0, FacebookHighscores.thisWeekHighScore);
			Assert.Equal(800, FacebookHighscores.allTimeHighScore);
		}
	}

	[Fact]
	public void TournamentRanksFriendsNudgesAndOpensStats()
	{
		// The reset date kept from an earlier week has passed: the countdown runs to the next Monday.
		using (var game = Start(Ann + "," + Friends, () => PlayerPrefs.SetString("NextTournamentReset", DateTime.Now.AddDays(-3).ToString("D", CultureInfo.InvariantCulture))))
		{
			string screen = game.Run("press Tournament Button", "wait 1", "show");
			// Rows are sorted by score, highest first, with scores grouped in thousands.
			Assert.Matches("Row Name: Bea S\\.\\s+text Row Score: 70,000\\s+text Row Name: Ann P\\.\\s+text Row Score: 5,000", screen);
			// The countdown to Monday is 0 to 6 days plus hours, minutes and seconds.
			Assert.Matches("Countdown Text: [0-6] days? \\d+:\\d\\d:\\d\\d", screen);

			game.Run("press Nudge Button", "wait 1");
			// The nudge is recorded under the friend's id, 200.
			Assert.True(PlayerPrefs.HasKey("LastNudge-200"));
			Assert.Contains("\"message\": \"I\\u0027m playing in the tournament\"", FacebookFile(game));

			game.Run("press Stats Button");
			Assert.Equal("Stats Screen", Top);
		}
		using (var game = Start(null))
		{
			string screen = game.Run("press Tournament Button", "wait 1", "show");
			// With no Facebook data the player row "YOU" shows 0, followed by a position of 4 and
			// then the rows named Kiki, Bob and Lulu.
			Assert.Matches("Row Name: YOU\\s+text Row Score: 0\\s+text Row Position: 4\\s+text Row Name: Kiki[\\s\\S]*Row Name: Bob[\\s\\S]*Row Name: Lulu", screen);
		}
	}

	[Fact]
	public void GeneratedUsersShownBesideFriendsAreNotTakenForThePlayer()
	{
		using (var game = Start(Ann + "," + Friends, () => PlayerPrefs.SetInt("alwaysShowFakeTournamentUsers", 1)))
		{
			string output = game.Run("press Tournament Button", "wait 1");
			// Only list items with a parent are counted, which comes to five rows.
			var rows = EngineHost.SceneObjects().Select(o => o.GetComponent<SoloTournamentListItem>()).Where(r => r != null && r.transform.parent != null).ToList();
			Assert.Equal(5, rows.Count);
			// the player's row is the one coloured orange
			Assert.Equal("Ann P.", rows.Single(r => r.backgroundButton.Color.Equals(new Color(1.0f, 0.3f, 0.0f, 1.0f))).userName.Text);
			// Carriage returns are removed first, so the check for an empty texture URL holds with
			// either line ending.
			Assert.DoesNotContain("texture from url: \n", output.Replace("\r", ""));
		}
	}

	[Fact]
	public void TellAFriendOpensTheComposersAndTheInviteSendsAnAppRequest()
	{
		using (var game = Start(Ann + "," + Friends))
		{
			// French is set for the share texts and set back to English before the invite.
			Translations.Language = "fr";
			string output = game.Run("press Tell-a-Friend Button", "wait 1");
			Assert.Contains("EtceteraAndroid.showAlert(Partager, Comment veux-tu partager ?, E-Mail, SMS)", output);
			Assert.Contains("EtceteraAndroid.showEmailComposer(, Je joue à ce jeu, Tu connais ce jeu ?, false)", output);
			Translations.Language = "en";

			game.Run("press Tournament Button", "wait 1", "press FB Invite Button", "wait 1");
			// The invite request goes to the friend 200 with the English message.
			Assert.Matches("\"to\": \\[\\s*\"200\"\\s*\\],\\s*\"message\": \"I\\\\u0027m playing this game\"", FacebookFile(game));
		}
	}

	[Fact]
	public void ARoundsPostedScoreShowsInTheTournamentAfterARestart()
	{
		// Ann starts with a posted score of 10, so a real round's score must replace it.
		using (var game = Start(Ann + ",\"scores\":[{\"user\":{\"id\":\"100\",\"name\":\"Ann Player\"},\"score\":10}]"))
		{
			// MatchTests.Board reads the shown board. A dragged chain of three plays a move, then
			// 140 seconds end the round.
			var board = new MatchTests.Board(game.Run("press Tournament Button", "wait 1", "key escape", "press Play Button", "press Boosts Play Button", "wait 4", "show"));
			game.Run(board.Drag(board.Chain(3)), "wait 140");
			int score = PlayerPrefs.GetInt("LastScoreSticky");
			Assert.Contains("action=post_score", game.Output.ToString());
			string screen = LivesTests.Restart(game, "wait 2", "press Tournament Button", "wait 1", "show");
			// After the restart, Ann's row shows the round's score in the "n0" format.
			Assert.Matches("Row Name: Ann P\\.\\s+text Row Score: " + score.ToString("n0"), screen);
		}
	}

	[Fact]
	public void BragSharesTheScorePictureOnEachChannelAndAsksForALoginFirst()
	{
		using (var game = Start("\"session\":false," + Ann))
		{
			MenuTests.ReturnFromRound(game, 12345);
			string output = game.Run("press Brag Twitter Button", "wait 2", "press Brag SMS Button", "wait 2");
			// The Twitter post includes the image bytes and the score grouped as 12,345.
			Assert.Contains("TwitterAndroid.postUpdateWithImage(I just scored 12,345!, byte[", output);
			Assert.Contains("EtceteraAndroid.showSMSComposer(I just scored 12,345!)", output);
			Assert.True(File.Exists(Path.Combine(game.DataPath, "brag.png")));

			// With session false the first Facebook share cancels the screenshot and asks for a
			// login.
			output = game.Run("press FB Share Button", "wait 1");
			Assert.Contains("Cancel Screenshot", output);
			Assert.Contains("FacebookAndroid.loginWithReadPermissions", output);
			game.Run("press FB Share Button", "wait 1");
			// The second share, after the login, writes the score message to facebook.json.
			Assert.Contains("\"message\": \"I just scored 12,345!\"", FacebookFile(game));
		}
	}

	[Fact]
	public void ReviewIsAskedAfterTheConfiguredPlaysAndTheAnswerIsKept()
	{
		using (var game = Start(null, () => PlayerPrefs.SetInt("PlayCount", 9)))
		{
			game.Run("wait 2");
			// A play count of 9 is too low, so no review is asked for.
			Assert.DoesNotContain("askForReviewNow", game.Output.ToString());
		}
		using (var game = Start(null, () => PlayerPrefs.SetInt("PlayCount", 10)))
		{
			// The earlier output is added too, since the ask may come during Start's own wait.
			string output = game.Run("wait 2") + game.Output;
			Assert.Contains("EtceteraAndroid.askForReviewNow(Get reward coins, Rate this game,", output);
			Assert.Contains("accept_review [ask_for_review/after10/]", output);
			// After asking, reviews are switched off under a key that includes the bundle version.
			Assert.Equal(0, PlayerPrefs.GetInt("AskForReview_reviewsEnabled_" + iOSBundleHelper.GetBundleVersion()));
			Assert.True(PlayerPrefs.HasKey("ask_for_review_testgroup"));
		}
	}

	[Fact]
	public void GameCenterSignsInThenShowsTheLeaderboards()
	{
		using (var game = Start(null))
		{
			game.Run("press GameCenter Button");
			// Without gamecenter.json the first press does not sign in.
			Assert.False(GameCenterBinding.isPlayerAuthenticated());
			File.WriteAllText(Path.Combine(game.DataPath, "gamecenter.json"), "{\"player\":{\"playerId\":\"G1\",\"alias\":\"Ann\"}}");
			string output = game.Run("press GameCenter Button", "press GameCenter Button");
			// Of the two presses after the file is written, only the first authenticates. The
			// second shows the weekly leaderboard.
			Assert.Equal(1, Count(output, "GameCenterBinding.authenticateLocalPlayer()"));
			Assert.Contains("GameCenterBinding.showLeaderboardWithTimeScopeAndLeaderboard(Week,", output);
			MenuTests.ReturnFromRound(game, 100);
			// A finished round reports its score of 100.
			Assert.Contains("GameCenterBinding.reportScore(100, ", game.Output.ToString());
		}
	}

	[Fact]
	public void EtceteraCallbacksAreRebroadcastAndTheReceiverOutlivesSceneLoads()
	{
		using (var game = Start(null))
		{
			Application.LoadLevel("Main Menu");
			game.Run("wait 1");
			// After another menu load there is still exactly one broadcaster.
			Assert.Single(EngineHost.SceneObjects(), o => o.name == "EtceteraBroadcaster");
			string result = null;
			Callback<string> listener = r => result = r;
			Messenger<string>.AddListener("EtceteraSmsComposerFinished", listener);
			// The broadcaster's smsComposerFinished message is sent again on Messenger as
			// EtceteraSmsComposerFinished.
			GameObject.Find("EtceteraBroadcaster").SendMessage("smsComposerFinished", "sent");
			Messenger<string>.RemoveListener("EtceteraSmsComposerFinished", listener);
			Assert.Equal("sent", result);
		}
	}

	[Fact]
	public void TheTokenIsExtendedADayAfterTheLastTimeInAThaiRegionToo()
	{
		TestGame.KeepingCulture(() =>
		{
			CultureInfo.CurrentCulture = new CultureInfo("th-TH");
			// The "r" pattern writes the same RFC 1123 time in any culture. 25 hours back is more
			// than a day, so the token is extended even under th-TH.
			using (var game = Start(Ann, () => PlayerPrefs.SetString("FBTokenExtend", DateTime.UtcNow.AddHours(-25).ToString("r"))))
				Assert.Contains("FacebookAndroid.extendAccessToken()", game.Output.ToString());
		});
	}
}

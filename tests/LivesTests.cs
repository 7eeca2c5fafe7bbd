using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class LivesTests
{
	const string Friends = "\"user\":{\"id\":\"me1\",\"name\":\"Me\"},\"friends\":[{\"id\":\"f1\",\"name\":\"Ann\"},{\"id\":\"f2\",\"name\":\"Bob\"}]";

	static double Now { get { return Math.Floor((DateTime.UtcNow - DateTime.UnixEpoch).TotalSeconds); } }

	static void Write(TestGame game, string file, string json)
	{
		File.WriteAllText(Path.Combine(game.DataPath, file), json);
	}

	// Starts the game from the first scene, as a restart does, and runs the commands.
	internal static string Restart(TestGame game, params string[] commands)
	{
		int start = game.Output.GetStringBuilder().Length;
		GameHost host = new GameHost(game.DataPath, 1, game.Output);
		host.Start(null);
		foreach (string command in commands)
			host.Execute(command);
		return game.Output.ToString().Substring(start);
	}

	// The countdown screen's time to the next life (with full lives it can't be opened).
	static string LifeTime()
	{
		return GameObject.Find("Life Time").GetComponent<SpriteText>().Text;
	}

	[Fact]
	public void RoundSpendsALifeThatComesBackByTheServerClockAfterRestarts()
	{
		using (var game = new TestGame(null))
		{
			string menu = Restart(game, "wait 4", "show");
			Assert.Contains("text Lives Text: 5", menu);
			Assert.Equal("Full", LifeTime());

			Assert.Contains("== scene: Match", game.Run("press Play Button", "press Boosts Play Button", "wait 8", "show"));
			Assert.Equal(4, PlayerPrefs.GetInt("lifeCount"));

			// The count and the refill timer started on leaving the full count survive a restart
			// (here two minutes later by the server's clock).
			Write(game, "server.json", "{\"clock_offset\":120}");
			menu = Restart(game, "wait 4", "show", "press Lives Button", "show");
			Assert.Contains("text Lives Text: 4", menu);
			Assert.Matches(@"text Life Time: 2[78]:\d\d", menu);

			// Half an hour and a minute and a half later the life is back, and the next interval
			// has run for that minute and a half.
			Write(game, "server.json", "{\"clock_offset\":1900}");
			menu = Restart(game, "wait 4", "show");
			Assert.Contains("text Lives Text: 5", menu);
			Assert.Matches(@"^28:\d\d$", LifeTime());
		}
	}

	[Fact]
	public void CountdownAsksFriendsAndClosesWhenTheLivesAreFull()
	{
		using (var game = new TestGame(null))
		{
			Write(game, "facebook.json", "{" + Friends + "}");
			// The server's clock is a minute ahead, so frames move the game's time on.
			Write(game, "server.json", "{\"clock_offset\":60}");
			Persistence.SetInt("lifeCount", 4);
			Persistence.SetDouble("lastLifeGivenTime", Now + 60 - 1780);
			Persistence.Save();

			string shown = Restart(game, "wait 4", "press Lives Button", "show");
			Assert.Contains("== panel: Lives Countdown Screen", shown);
			Assert.Matches(@"text Life Time: 00:1\d", shown);

			shown = game.Run("press Countdown Ask Friends Button", "wait 1");
			Assert.Contains("FacebookAndroid.showDialog(apprequests", shown);
			Assert.Equal(2, PlayerData.instance.lifeRequestCount);
			Assert.False(LivesMessageManager.instance.CanRequestLifeFromUser("f2"));
			Assert.Contains("lives_requested", File.ReadAllText(Path.Combine(game.DataPath, "server.json")));

			shown = game.Run("wait 20", "show");
			Assert.Contains("text Lives Text: 5", shown);
			Assert.Contains("== panel: Play Screen", shown);
		}
	}

	[Fact]
	public void PurchaseScreenListsThePacksAndAnUnpaidPurchaseGrantsNothing()
	{
		using (var game = new TestGame(null))
		{
			string shown = Restart(game, "wait 4", "press Lives Button", "show");
			Assert.Contains("== panel: Lives Purchase Screen", shown);
			Assert.Contains("text Lives Pack 1 Price: $4.99", shown);
			Assert.Contains("text Lives Pack 1 Deal: Best deal", shown);
			Assert.Contains("text Lives Pack 1 Description: 50 lives", shown);
			Assert.Contains("text Lives Pack 3 Price: $0.99", shown);
			Assert.DoesNotContain("Lives Pack 3 Deal", shown);

			shown = game.Run("press Lives Pack 1 Buy", "wait 1");
			Assert.Contains("GoogleIAB.purchaseProduct(lives_5)", shown);
			Assert.Contains("EtceteraAndroid.showAlert", shown);
			Assert.Equal(5, LivesManager.instance.lifeCount);
			Assert.Equal(5, PlayerPrefs.GetInt("lifeCount"));
		}
	}

	[Fact]
	public void PlayWithNoLivesOffersLivesInsteadOfARoundAndClosingOpensTheMessages()
	{
		using (var game = new TestGame(null))
		{
			// A returning player who has played before, with no lives.
			PlayerPrefs.SetInt("ReturnUser", 1);
			Persistence.SetInt("PlayCount", 2);
			Persistence.SetInt("lifeCount", 0);
			Persistence.SetDouble("lastLifeGivenTime", Now);
			Persistence.Save();

			string shown = Restart(game, "wait 4", "press Boosts Button", "press Boosts Play Button", "wait 2", "show");
			
			Assert.Contains("== scene: Main Menu", shown);
			Assert.Contains("text Lives Offer Button Text: Buy for $1.99", shown);

			shown = game.Run("press Lives Offer Close Button", "wait 1", "show");
			Assert.Contains("interstitial", shown);
			Assert.Contains("== panel: Lives Messages Screen", shown);
			Assert.Contains("text No Messages Text: Get free lives from your friends", shown);
			Assert.Equal(0, PlayerPrefs.GetInt("lifeCount"));
		}
	}

	[Fact]
	public void MessagesAcceptGiftsAndRequestsOnceADay()
	{
		using (var game = new TestGame(null))
		{
			string requests = "\"requests\":[{\"id\":\"r1\",\"from\":{\"id\":\"f1\",\"name\":\"Ann\"},\"data\":\"lifeSent\"},"
				+ "{\"id\":\"r2\",\"from\":{\"id\":\"f2\",\"name\":\"Bob\"},\"data\":\"lifeRequest\"}]";
			Write(game, "facebook.json", "{" + Friends + "," + requests + ",\"scores\":[{\"user\":{\"id\":\"f1\",\"name\":\"Ann\"},\"score\":999}]}");
			Persistence.SetInt("lifeCount", 3);
			Persistence.SetDouble("lastLifeGivenTime", Now);
			Persistence.Save();

			string shown = Restart(game, "wait 4", "press Lives Messages Button", "show");
			Assert.Contains("== panel: Lives Messages Screen", shown);
			Assert.Contains("text Message Text: Ann sent you a life", shown);
			Assert.Contains("text Message Text: Bob wants a life", shown);

			// The gift: the request is deleted, a life is added and reported.
			game.Run("press Accept Button", "wait 5");
			Assert.Equal(4, LivesManager.instance.lifeCount);
			string facebook = File.ReadAllText(Path.Combine(game.DataPath, "facebook.json"));
			Assert.DoesNotContain("\"r1\"", facebook);
			Assert.Contains("lives_received", File.ReadAllText(Path.Combine(game.DataPath, "server.json")));

			// The request: a life is sent to Bob, and none is added; then the list is empty.
			shown = game.Run("press Accept Button", "wait 2", "show");
			Assert.Equal(4, LivesManager.instance.lifeCount);
			Assert.Contains("\"data\": \"lifeSent\"", File.ReadAllText(Path.Combine(game.DataPath, "facebook.json")));
			Assert.Contains("text No Messages Text: No pending messages", shown);

			// Bob asks again the same day: sending is refused with the 24-hour message.
			facebook = File.ReadAllText(Path.Combine(game.DataPath, "facebook.json"));
			Write(game, "facebook.json", facebook.Replace("\"requests\": []", "\"requests\":[{\"id\":\"r3\",\"from\":{\"id\":\"f2\",\"name\":\"Bob\"},\"data\":\"lifeRequest\"}]"));
			shown = game.Run("key escape", "press Lives Messages Button", "wait 2", "press Accept Button", "show");
			Assert.Contains("text Message Text: Bob wants a life", shown);
			Assert.Contains("text 24 Hour Error Text:", shown);
			Assert.Contains("\"r3\"", File.ReadAllText(Path.Combine(game.DataPath, "facebook.json")));

			// Asking Ann for a life from the tournament list sends the request, then not again today.
			Assert.True(LivesMessageManager.instance.CanRequestLifeFromUser("f1"));
			shown = game.Run("key escape", "press Tournament Button", "wait 3", "press Request Life Button");
			Assert.Contains("FacebookAndroid.showDialog(apprequests, {title: Request a life, to: [f1]", shown);
			Assert.False(LivesMessageManager.instance.CanRequestLifeFromUser("f1"));
		}
	}

	static string Gift(string id, string from, string name)
	{
		return "{\"id\":\"" + id + "\",\"from\":{\"id\":\"" + from + "\",\"name\":\"" + name + "\"},\"data\":\"lifeSent\"}";
	}

	[Fact]
	public void EachQueuedDeleteIsHeardSoEveryGiftIsCredited()
	{
		using (var game = new TestGame(null))
		{
			// Ann's three gifts keep one (the others are deleted at once), then both gifts are accepted together.
			Write(game, "facebook.json", "{" + Friends + ",\"requests\":[" + Gift("r1", "f1", "Ann") + "," + Gift("r2", "f1", "Ann") + ","
				+ Gift("r3", "f1", "Ann") + "," + Gift("r4", "f2", "Bob") + "]}");
			Persistence.SetInt("lifeCount", 3);
			Persistence.SetDouble("lastLifeGivenTime", Now);
			Persistence.Save();

			string log = Restart(game, "wait 4", "press Lives Messages Button", "press Accept Button", "press Accept Button", "wait 8");
			Assert.Equal(5, LivesManager.instance.lifeCount);
			Assert.Single(Regex.Matches(log, @"graphRequest\(r2, DELETE\)"));
		}
	}

	[Fact]
	public void AFailedMessageFetchIsTriedAgainAtTheNextPoll()
	{
		using (var game = new TestGame(null))
		{
			Write(game, "facebook.json", "{" + Friends + "}");
			Restart(game, "wait 4");
			// The session is lost for the next poll (a minute on), then back with a gift.
			Write(game, "facebook.json", "{\"session\":false," + Friends + "}");
			Assert.Contains("OnFacebookCustomRequestFailed", game.Run("wait 62"));
			Write(game, "facebook.json", "{" + Friends + ",\"requests\":[" + Gift("r1", "f1", "Ann") + "]}");
			Assert.Contains("text Lives Messages Count: 1", game.Run("wait 62", "show"));
		}
	}
}

/*
 * Drives the Lobby scene through a TestGame and checks what the multiplayer code reports. It
 * covers the connect and fail notifications collected over Messenger, the start and chat calls
 * seen in the host's output log, a bot round that ends in the main menu, and the byte layout that
 * MultiplayerMessage.Deserialize accepts. Remote players come from gamecenter-match.json, which
 * must be in the data folder before Host.Start runs the scene. Listeners added to Messenger are
 * removed in Dispose or a finally block, so one test's handlers do not fire during the next.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

/// <summary>
/// Multiplayer through the "Lobby" scene: matchmaking with the remote players of gamecenter-match.json
/// in the data folder, the lobby's start, chat, and a round against the bot.
/// </summary>
public class MultiplayerTests
{
	/// <summary>
	/// Ann is a friend with id G:2 and leavesAfter 2. The first test waits 1, sees her join, then
	/// waits 2 more and expects her leave notification.
	/// </summary>
	const string Ann = "{\"players\":[{\"playerId\":\"G:2\",\"alias\":\"Ann\",\"isFriend\":true,\"leavesAfter\":2}]}";

	// The lobby, with the remote players written first (null: no file).
	static TestGame Lobby(string remotePlayers)
	{
		// The TestGame has to exist first, because its DataPath is the folder the match file is
		// written into.
		var game = new TestGame();
		if (remotePlayers != null)
			File.WriteAllText(Path.Combine(game.DataPath, "gamecenter-match.json"), remotePlayers);
		// The file is written before this call, so the scene's matchmaking reads it.
		game.Host.Start("Lobby");
		return game;
	}

	// Records the notifications of MultiplayerManager while the test runs.
	sealed class Notifications : IDisposable
	{
		/// <summary>
		/// Notification names are kept in arrival order, so tests can assert the sequence and not
		/// just membership, e.g. the local player joining before Ann and both before "ready".
		/// </summary>
		public readonly List<string> seen = new List<string>();
		public readonly List<Player> connected = new List<Player>();
		/// <summary>
		/// The delegates are kept in fields so Dispose removes the same instances that were added;
		/// a new lambda would be a separate delegate instance.
		/// </summary>
		readonly Callback ready, failed;
		readonly Callback<Player> joined, left;

		public Notifications()
		{
			ready = () => seen.Add("ready");
			failed = () => seen.Add("failed");
			joined = p => { connected.Add(p); seen.Add("joined " + p.alias); };
			left = p => seen.Add("left " + p.alias);
			Messenger.AddListener("MultiplayerMatchReady", ready);
			Messenger.AddListener("MultiplayerMatchFailed", failed);
			Messenger<Player>.AddListener("MultiplayerPlayerConnected", joined);
			Messenger<Player>.AddListener("MultiplayerPlayerDisconnected", left);
		}

		public void Dispose()
		{
			Messenger.RemoveListener("MultiplayerMatchReady", ready);
			Messenger.RemoveListener("MultiplayerMatchFailed", failed);
			Messenger<Player>.RemoveListener("MultiplayerPlayerConnected", joined);
			Messenger<Player>.RemoveListener("MultiplayerPlayerDisconnected", left);
		}
	}

	[Fact]
	public void MatchmakingConnectsThePlayersAndAnnouncesALeavingPeer()
	{
		// Notifications is built before the lobby so it catches events raised by Host.Start. The
		// nested using disposes the game first and the listeners last.
		using (var notes = new Notifications())
		using (var game = Lobby(Ann))
		{
			game.Run("wait 1");
			// The local player is announced as "Player" before the remote one, and "ready" comes
			// only after both have joined.
			Assert.Equal(new[] { "joined Player", "joined Ann", "ready" }, notes.seen);
			Assert.True(notes.connected[0].isLocal);
			Assert.Equal(0, notes.connected[0].index);
			// Ann's fields follow from the JSON in Ann: id G:2, index 1 after the local player's
			// 0, not local, a friend.
			Assert.Equal(new object[] { "G:2", 1, false, true }, new object[] { notes.connected[1].playerId, notes.connected[1].index, notes.connected[1].isLocal, notes.connected[1].isFriend });

			game.Run("wait 2");
			// Index 3 is the first notification after the three from the first wait.
			Assert.Equal("left Ann", notes.seen[3]);
			Assert.Contains("*Player Ann has left the game.*", game.Run("show"));
		}
	}

	[Fact]
	public void MatchmakingFailsWithoutRemotePlayersAndANewMatchDisconnectsTheOld()
	{
		using (var notes = new Notifications())
		using (var game = Lobby(null))
		{
			game.Run("wait 1");
			// With no match file only the local player joins before the search fails.
			Assert.Equal(new[] { "joined Player", "failed" }, notes.seen);

			// The failed search left the manager connecting: entering the lobby again disconnects first,
			// and Ann, written meanwhile, joins the new match.
			File.WriteAllText(Path.Combine(game.DataPath, "gamecenter-match.json"), Ann);
			// The lobby starts again in the same game and process, so the manager left over from
			// the failed search is still there.
			game.Host.Start("Lobby");
			string log = game.Run("wait 1");
			// The disconnect call appears in the log of the wait that follows the second start.
			Assert.Contains("GameCenterMultiplayerBinding.disconnectFromMatch()", log);
			// Only the last entry is checked, since the list still holds the first run's
			// notifications.
			Assert.Equal("ready", notes.seen[notes.seen.Count - 1]);
		}
	}

	[Fact]
	public void StartMarksThePlayerReadyAndLoadsTheMultiplayerMatch()
	{
		using (var game = Lobby(Ann))
		{
			// "wait 0.2" gives the scene load time before "show" prints the current scene.
			string log = game.Run("wait 1", "press StartButton", "wait 0.2", "show");
			Assert.Contains("Broadcasting message: PlayerReady", log);
			Assert.Contains("== scene: Match", log);
			Assert.Equal(SpectrumMode.MultiplayerArcade, PlayerData.instance.GetGameMode());
		}
	}

	[Fact]
	public void ChatSendsToAllPeersAndShowsReceivedMessagesWithTheirSender()
	{
		using (var game = Lobby(Ann))
		{
			// Typing into ChatInput sends the text to every peer and adds it to the log above the
			// join line, so the chat log lists the newest line first.
			string log = game.Run("wait 1", "type ChatInput hello", "show");
			// The expected text stops at "byte[" and does not check the encoded bytes.
			Assert.Contains("GameCenterMultiplayerBinding.sendRawMessageToAllPeers(MultiplayerManager, ReceiveMessage, byte[", log);
			Assert.Contains("text ChatLog: Player: hello\\n*Player Ann has joined the game!*", log);

			var message = new MultiplayerMessage();
			message.playerId = "G:2";
			message.command = "ChatMessage";
			message.dataString = "{\"playerId\":\"G:2\",\"playerAlias\":\"Ann\",\"chatText\":\"hi there\"}";
			// The message goes through Serialize and Deserialize, so the listener gets one rebuilt
			// from bytes, as a received one would be.
			Messenger<MultiplayerMessage>.Broadcast("MultiplayerMessageReceived", MultiplayerMessage.Deserialize(message.Serialize()));
			// The received line, prefixed with its sender's alias, now sits above the local
			// "hello".
			Assert.Contains("text ChatLog: Ann: hi there\\nPlayer: hello", game.Run("show"));
		}
	}

	[Fact]
	public void TheBotPlaysAsTheRemotePlayerAndTheRoundEndsInTheMainMenu()
	{
		var moves = new List<string>();
		// Records the sender of each MovePlayed message. It is added before the lobby exists so
		// the first moves are caught.
		Callback<MultiplayerMessage> received = m => { if (m.command == "MovePlayed") moves.Add(m.playerId); };
		Messenger<MultiplayerMessage>.AddListener("MultiplayerMessageReceived", received);
		try
		{
			using (var game = Lobby(Ann))
			{
				game.Run("wait 1", "press StartButton", "wait 10");
				Assert.Equal(-5000f, Spectrum.instance.gameGUIContainer.transform.position.x);
				// At least two moves arrive within ten seconds, and every one carries Ann's id
				// G:2.
				Assert.True(moves.Count >= 2);
				Assert.All(moves, id => Assert.Equal("G:2", id));

				// The further 120 seconds let the round finish and the main menu load.
				game.Run("wait 120");
				Assert.Equal("Main Menu", UnityEngine.EngineHost.LoadedScene);
			}
		}
		finally
		{
			Messenger<MultiplayerMessage>.RemoveListener("MultiplayerMessageReceived", received);
		}
	}

	[Fact]
	public void ReceivedDataWithLengthsBeyondTheMessageIsRefused()
	{
		// [id length][id][command length][command][type][data]: an id or command longer than the bytes left.
		Assert.Throws<ArgumentException>(() => MultiplayerMessage.Deserialize(new byte[] { 9, 65, 1, 66, 0 }));
		Assert.Throws<ArgumentException>(() => MultiplayerMessage.Deserialize(new byte[] { 1, 65, 9, 66, 0 }));
		// The Integer type reads the next four bytes 7, 0, 0, 0 as 7, so the low byte comes first.
		MultiplayerMessage message = MultiplayerMessage.Deserialize(new byte[] { 1, 65, 1, 66, (byte)MultiplayerMessageDataType.Integer, 7, 0, 0, 0 });
		Assert.Equal(new object[] { "A", "B", 7 }, new object[] { message.playerId, message.command, message.dataInt });
	}
}

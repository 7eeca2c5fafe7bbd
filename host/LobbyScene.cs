using UnityEngine;

/// <summary>The multiplayer lobby; no code names its scene, so the host calls it "Lobby".</summary>
public static partial class Scenes
{
	static void RegisterLobby()
	{
		EngineHost.RegisterScene("Lobby", Lobby);
	}

	/// <summary>LobbyManager and ChatManager with the objects ChatManager finds by name, and the start button.</summary>
	static void Lobby()
	{
		GameObject lobby = new GameObject("Lobby");
		LobbyManager lobbyManager = lobby.AddComponent<LobbyManager>();
		ChatManager chat = lobby.AddComponent<ChatManager>();

		UITextField input = new GameObject("ChatInput").AddComponent<UITextField>();
		input.scriptWithMethodToInvoke = chat;
		input.methodToInvoke = "onChatInput";
		new GameObject("ChatLog").AddComponent<SpriteText>();
		new GameObject("LoadingText").AddComponent<SpriteText>();

		UIButton start = new GameObject("StartButton").AddComponent<UIButton>();
		start.scriptWithMethodToInvoke = lobbyManager;
		start.methodToInvoke = "onStartButton";
	}

	/// <summary>
	/// The code's test opponent, placed in a multiplayer round as a test object: it plays as the match's
	/// first remote player (none when matchmaking failed).
	/// </summary>
	static void MatchBot(GameObject board)
	{
		SpectrumMode mode = PlayerData.instance.GetGameMode();
		if (mode < SpectrumMode.MultiplayerArcade || mode > SpectrumMode.MultiplayerTurnBased)
			return;
		// MultiplayerManager is internal to the scripts: reached by name, as Unity reaches a script's members
		System.Type manager = typeof(Spectrum).Assembly.GetType("MultiplayerManager");
		Player remote = (Player)manager.GetMethod("GetPlayer").Invoke(manager.GetProperty("instance").GetValue(null), new object[] { 1 });
		if (remote != null)
			board.AddComponent<MultiplayerBot>().player = remote;
	}
}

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
}

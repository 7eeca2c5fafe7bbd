using UnityEngine;

/// <summary>The multiplayer lobby; no code names its scene, so the host calls it "Lobby".</summary>
public static partial class Scenes
{
	static void RegisterLobby()
	{
		EngineHost.RegisterScene("Lobby", Lobby);
	}

	static void Lobby() { }
}

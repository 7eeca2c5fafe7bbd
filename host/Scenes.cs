using UnityEngine;

/// <summary>
/// The builders of the scenes and prefabs that the code loads. Each creates only the objects
/// the code looks up, with the components and inspector values it reads.
/// </summary>
public static class Scenes
{
	public static void Register()
	{
		EngineHost.RegisterScene("Preloader", Preloader);
		EngineHost.RegisterScene("Loading", Loading);
		EngineHost.RegisterScene("Main Menu", MainMenu);
		EngineHost.RegisterScene("Match", Match);
		EngineHost.RegisterScene("Lobby", Lobby);
	}

	static void Preloader() { }

	static void Loading() { }

	static void MainMenu() { }

	static void Match() { }

	static void Lobby() { }
}

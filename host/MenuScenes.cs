using UnityEngine;

/// <summary>The first scene (Preloader), "Loading" and "Main Menu".</summary>
public static partial class Scenes
{
	static void RegisterMenus()
	{
		EngineHost.RegisterScene("Preloader", Preloader);
		EngineHost.RegisterScene("Loading", Loading);
		EngineHost.RegisterScene("Main Menu", MainMenu);
	}

	static void Preloader() { }

	static void Loading() { }

	static void MainMenu() { }
}

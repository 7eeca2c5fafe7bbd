using UnityEngine;

/// <summary>
/// The builders of the scenes and prefabs that the code loads. Each creates only the objects
/// the code looks up, with the components and inspector values it reads.
/// </summary>
public static partial class Scenes
{
	public static void Register()
	{
		RegisterMenus();
		RegisterMatch();
		RegisterLobby();
		RegisterLives();
		RegisterRest();
		RegisterMissions();
		RegisterSocial();
		RegisterStore();
		RegisterBoosts();
	}
}

using UnityEngine;

/// <summary>The missions screen of "Main Menu" and "Match", and its cell prefab.</summary>
public static partial class Scenes
{
	static void RegisterMissions()
	{
		EngineHost.RegisterPrefab("Menu/MissionCell", MissionCell);
	}

	/// <summary>
	/// The "MissionScreen" object with its list and cell prefab; the badge that shows a mission
	/// waiting to be claimed sits on the button that opens the screen.
	/// </summary>
	static MissionAchievementScreenManager MissionScreen(Transform parent, Transform openButton)
	{
		MissionAchievementScreenManager screen = Add<MissionAchievementScreenManager>("MissionScreen", parent);
		screen.missionList = Add<UIScrollList>("Mission List", screen.transform);
		screen.cellPrefab = Resources.Load("Menu/MissionCell") as GameObject;
		screen.transform.localPosition = new Vector3(0f, screen.hiddenY, 0f);
		SpriteText badge = Text("Missions Badge", openButton);
		badge.Text = "!";
		screen.badge = badge.gameObject;
		return screen;
	}

	/// <summary>
	/// In a round the screen is an overlay opened from the pause panel (Spectrum.OnMissionsPressed)
	/// and closed with its own button or the back key.
	/// </summary>
	static void MatchMissions(Spectrum game, GameObject pausePanel, UIPanelButtonEventListener backKey)
	{
		UIButton open = MatchParts.Button(MatchParts.Child(pausePanel, "Missions"), game, "OnMissionsPressed");
		game._missionScreen = backKey.missionScreen = MissionScreen(null, open.transform);
		Button("Close Missions", game._missionScreen.transform, game._missionScreen, "hide");
	}

	static GameObject MissionCell()
	{
		GameObject root = Obj("Mission Cell");
		root.AddComponent<UIListItemContainer>();
		AchievementTableCell cell = root.AddComponent<AchievementTableCell>();
		cell.icon = Obj("Icon", root.transform);
		cell.icon.AddComponent<MeshRenderer>();
		cell.background = Obj("Background", root.transform);
		cell.background.AddComponent<MeshRenderer>();
		cell.header = Text("Mission Header", root.transform);
		cell.text = Text("Mission Text", root.transform);
		cell.coinReward = Text("Mission Coins", root.transform);
		cell.claim = Add<UIButton>("Collect", root.transform);
		return root;
	}
}

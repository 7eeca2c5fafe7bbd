using UnityEngine;

/// <summary>
/// The missions screen: shown over the menus and the match, lists the active missions and lets
/// completed ones be claimed.
/// </summary>
public class MissionAchievementScreenManager : MonoBehaviour, GameScreen
{
	public void show()
	{
		// TODO(#7)
		throw new System.NotImplementedException();
	}

	public void hide()
	{
		// TODO(#7)
		throw new System.NotImplementedException();
	}

	public void refresh()
	{
		// TODO(#7): rebuild the mission list from AchievementSystem
		throw new System.NotImplementedException();
	}

	public bool missionsClaimable()
	{
		// TODO(#7)
		throw new System.NotImplementedException();
	}

	public void servePanel()
	{
		// TODO(#7)
		throw new System.NotImplementedException();
	}

	public void unservePanel()
	{
		// TODO(#7)
		throw new System.NotImplementedException();
	}

	public void userPressedEscape()
	{
		// TODO(#7)
		throw new System.NotImplementedException();
	}

	public void appEnteredForeground()
	{
		// TODO(#7)
		throw new System.NotImplementedException();
	}
}

using UnityEngine;

/// <summary>
/// The screen that asks the player to connect Facebook. FlowManager finds it on the
/// "Facebeg Manager" object and calls begin() after pushing its panel.
/// </summary>
public class FacebegManager : MonoBehaviour, GameScreen
{
	public void begin()
	{
		// TODO(#10): fill the screen when it is pushed
		throw new System.NotImplementedException();
	}

	public void servePanel()
	{
		// TODO(#10)
		throw new System.NotImplementedException();
	}

	public void unservePanel()
	{
		// TODO(#10)
		throw new System.NotImplementedException();
	}

	public void userPressedEscape()
	{
		// TODO(#10)
		throw new System.NotImplementedException();
	}

	public void appEnteredForeground()
	{
		// TODO(#10)
		throw new System.NotImplementedException();
	}
}

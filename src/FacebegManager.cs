using UnityEngine;

/// <summary>
/// The screen that asks the player to connect Facebook. FlowManager finds it on the
/// "Facebeg Manager" object and calls begin() after pushing its panel. Its connect button is the
/// main menu's "Facebook Button"; once the session opens the screen has done its job and leaves.
/// </summary>
public class FacebegManager : MonoBehaviour, GameScreen
{
	bool _served;

	void Awake()
	{
		FacebookManager.sessionOpenedEvent += OnFacebookLogin;
	}

	void OnDestroy()
	{
		FacebookManager.sessionOpenedEvent -= OnFacebookLogin;
	}

	/// <summary>
	/// An already connected player has nothing to be asked for.
	/// </summary>
	public void begin()
	{
		if (FacebookTournament.isFacebookConnected)
		{
			FlowManager.instance.popPanel();
		}
	}

	void OnFacebookLogin()
	{
		if (_served)
		{
			FlowManager.instance.popPanel();
		}
	}

	public void servePanel()
	{
		_served = true;
	}

	public void unservePanel()
	{
		_served = false;
	}

	public void userPressedEscape()
	{
		FlowManager.instance.popPanel();
	}

	public void appEnteredForeground()
	{
	}
}

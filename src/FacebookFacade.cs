using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's Facebook wrapper over the Facebook plug-in: session, permissions, dialogs, access
/// token and a logout event.
/// </summary>
public class FacebookFacade
{
	private static FacebookFacade _instance;

	// Publish permissions are asked for once a session; set when the plug-in grants them.
	private bool _publishGranted;
	private Action _onPublishGranted;

	/// <summary>
	/// Raised when the player logs out of Facebook.
	/// </summary>
	public static event Action logoutEvent;

	/// <summary>
	/// Created on first use.
	/// </summary>
	public static FacebookFacade instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new FacebookFacade();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Counts each opened session (PlayerData.FacebookConnectCount) and follows the publish
	/// reauthorization.
	/// </summary>
	private FacebookFacade()
	{
		FacebookManager.sessionOpenedEvent += OnSessionOpened;
		FacebookManager.reauthorizationSucceededEvent += OnReauthorizationSucceeded;
		FacebookManager.reauthorizationFailedEvent += OnReauthorizationFailed;
	}

	void OnSessionOpened()
	{
		PlayerData.instance.FacebookConnectCount++;
	}

	void OnReauthorizationSucceeded()
	{
		_publishGranted = true;
		Action onComplete = _onPublishGranted;
		_onPublishGranted = null;
		if (onComplete != null)
		{
			onComplete();
		}
	}

	void OnReauthorizationFailed(Prime31.P31Error error)
	{
		Debug.Log("FacebookFacade: publish permissions refused: " + error);
		_onPublishGranted = null;
	}

	/// <summary>
	/// Starts the plug-in; the Android plug-in takes the app id from the app's manifest.
	/// </summary>
	public void init(string appId)
	{
		FacebookAndroid.init();
	}

	public bool IsSessionValid()
	{
		return FacebookAndroid.isSessionValid();
	}

	public string GetAccessToken()
	{
		return FacebookAndroid.getAccessToken();
	}

	public void ExtendAccessToken()
	{
		FacebookAndroid.extendAccessToken();
	}

	public void LoginWithRequestedPermissions(string[] permissions)
	{
		FacebookAndroid.loginWithReadPermissions(permissions);
	}

	/// <summary>
	/// False while the publish permissions are still being asked for; onComplete runs once they
	/// are granted.
	/// </summary>
	public bool ReauthorizeWithPublishPermissions(Action onComplete)
	{
		if (_publishGranted)
		{
			return true;
		}
		_onPublishGranted = onComplete;
		FacebookAndroid.reauthorizeWithPublishPermissions(new string[] { "publish_actions" });
		return false;
	}

	public void ShowDialog(string dialogType, Dictionary<string, string> parameters)
	{
		FacebookAndroid.showDialog(dialogType, parameters);
	}

	public void Logout()
	{
		FacebookAndroid.logout();
		_publishGranted = false;
		if (logoutEvent != null)
		{
			logoutEvent();
		}
	}
}

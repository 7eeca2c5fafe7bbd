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
		// TODO(#10)
		throw new NotImplementedException();
	}

	public void ExtendAccessToken()
	{
		// TODO(#10)
		throw new NotImplementedException();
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
		// TODO(#10)
		throw new NotImplementedException();
	}

	public void ShowDialog(string dialogType, Dictionary<string, string> parameters)
	{
		// TODO(#10)
		throw new NotImplementedException();
	}

	public void Logout()
	{
		// TODO(#10): log out through the plug-in, then raise logoutEvent
		throw new NotImplementedException();
	}
}

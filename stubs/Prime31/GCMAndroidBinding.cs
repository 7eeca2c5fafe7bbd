// Stand-in for the Prime31 Google Cloud Messaging plug-in for Android: register answers userRegistered on the next frame with a token made from the device id.
using System;
using Prime31;
using UnityEngine;

public class GCMAndroidBinding
{
	public static event Action<string> userRegistered;


	public static void register()
	{
		P31Log.call( "GCMAndroidBinding.register" );
		// Next frame: LoginManager subscribes right after calling register.
		P31Dispatcher.later( () => userRegistered?.Invoke( "gcm-" + SystemInfo.deviceUniqueIdentifier ) );
	}
}

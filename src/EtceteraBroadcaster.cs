/*
 * Turns plugin callbacks into Messenger events. Each handler method rebroadcasts its call as an
 * event, mostly named after the handler with an "Etcetera" prefix, and passes its string, pair of
 * strings or dictionary on unchanged. None of these handlers is called from the shown code. Events
 * are sent without requiring a listener, so a broadcast that no one subscribes to is allowed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;



[AddComponentMenu( "Rallafen/Etcetera Broadcaster" )]
public class EtceteraBroadcaster : MonoBehaviour
{
	#region MonoBehaviour
	
	/// <summary>
	/// Renaming the object to the class name, "EtceteraBroadcaster", lets it be found by that exact
	/// name. Keeping it across scene loads keeps the callbacks' target alive for the whole run.
	/// </summary>
	void Awake()
	{
		gameObject.name = GetType().ToString();
		DontDestroyOnLoad( this );
	}
	
	
	void OnEnable()
	{
	}
	
	
	void OnDisable()
	{
	}
	
	#endregion
	
	
	void dismissingViewControllerEvent()
	{
		Messenger.Broadcast( "EtceteraDismissingViewController", MessengerMode.DONT_REQUIRE_LISTENER );
	}

	
	void imagePickerCancelled()
	{
		Messenger.Broadcast( "EtceteraImagePickerCancelled", MessengerMode.DONT_REQUIRE_LISTENER );
	}
	
	
	void imagePickerChoseImage( string imagePath )
	{
		Messenger<string>.Broadcast( "EtceteraImagePickerChoseImage", imagePath, MessengerMode.DONT_REQUIRE_LISTENER );
	}
	
	
	void alertButtonClicked( string text )
	{
		Messenger<string>.Broadcast( "EtceteraAlertButtonClicked", text, MessengerMode.DONT_REQUIRE_LISTENER );
	}

	
	void promptCancelled()
	{
		Messenger.Broadcast( "EtceteraPromptCancelled", MessengerMode.DONT_REQUIRE_LISTENER );
	}
	
	
	void singleFieldPromptTextEntered( string text )
	{
		Messenger<string>.Broadcast( "EtceteraSingleFieldPromptTextEntered", text, MessengerMode.DONT_REQUIRE_LISTENER );
	}
	
	
	void twoFieldPromptTextEntered( string textOne, string textTwo )
	{
		Messenger<string,string>.Broadcast( "EtceteraTwoFieldPromptTextEntered", textOne, textTwo, MessengerMode.DONT_REQUIRE_LISTENER );
	}


	/// <summary>
	/// LoginManager.OnUrbanAirship receives the device token sent here and stores it as
	/// PlayerData.instance.pnToken.
	/// </summary>
	void remoteRegistrationSucceeded( string deviceToken )
	{
		Messenger<string>.Broadcast( "EtceteraRemoteRegistrationSucceeded", deviceToken, MessengerMode.DONT_REQUIRE_LISTENER );
	}


	void remoteRegistrationFailed( string error )
	{
		Messenger<string>.Broadcast( "EtceteraRemoteRegistrationFailed", error, MessengerMode.DONT_REQUIRE_LISTENER );
	}


	void urbanAirshipRegistrationSucceeded() {
		Messenger.Broadcast( "EtceteraUrbanAirshipRegistrationSucceeded", MessengerMode.DONT_REQUIRE_LISTENER );
	}
	
	
	void urbanAirshipRegistrationFailed( string error ) {
		Messenger<string>.Broadcast( "EtceteraUrbanAirshipRegistrationFailed", error, MessengerMode.DONT_REQUIRE_LISTENER );
	}
	
	
	void remoteNotificationReceived( IDictionary notification )
	{
		Messenger<IDictionary>.Broadcast( "EtceteraRemoteNotificationReceived", notification, MessengerMode.DONT_REQUIRE_LISTENER );
	}


	/// <summary>
	/// The composer's result string is forwarded as is; nothing here interprets it.
	/// </summary>
	void mailComposerFinished( string result )
	{
		Messenger<string>.Broadcast( "EtceteraMailComposerFinished", result, MessengerMode.DONT_REQUIRE_LISTENER );
	}


	void smsComposerFinished( string result )
	{
		Messenger<string>.Broadcast( "EtceteraSmsComposerFinished", result, MessengerMode.DONT_REQUIRE_LISTENER );
	}

}

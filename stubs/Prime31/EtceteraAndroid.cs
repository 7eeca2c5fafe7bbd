// Stand-in for the Prime31 Etcetera plug-in for Android (native alerts, composers, web view, review prompt): logs each call; alerts answer with their first button.
using System;
using Prime31;
using UnityEngine;

public class EtceteraAndroid
{
	// The game receives native Etcetera callbacks on this GameObject, by method name (see EtceteraBroadcaster in src/).
	const string callbackObject = "EtceteraBroadcaster";


	public static void showAlert( string title, string message, string positiveButton )
	{
		P31Log.call( "EtceteraAndroid.showAlert", title, message, positiveButton );
		answerAlert( positiveButton );
	}


	public static void showAlert( string title, string message, string positiveButton, string negativeButton )
	{
		P31Log.call( "EtceteraAndroid.showAlert", title, message, positiveButton, negativeButton );
		answerAlert( positiveButton );
	}


	public static void showWebView( string title, string url )
	{
		P31Log.call( "EtceteraAndroid.showWebView", title, url );
	}


	public static void showEmailComposer( string toAddress, string subject, string text, bool isHTML )
	{
		P31Log.call( "EtceteraAndroid.showEmailComposer", toAddress, subject, text, isHTML );
	}


	public static void showSMSComposer( string body )
	{
		P31Log.call( "EtceteraAndroid.showSMSComposer", body );
	}


	public static void askForReviewNow( string title, string message, string marketUrl, bool isAmazonAppStore )
	{
		P31Log.call( "EtceteraAndroid.askForReviewNow", title, message, marketUrl, isAmazonAppStore );
	}


	// The first button is clicked on the next frame: alertButtonClicked(text) is sent to the callback object, as the native side does.
	static void answerAlert( string button )
	{
		P31Dispatcher.later( () =>
		{
			var receiver = GameObject.Find( callbackObject );
			if( receiver != null )
				receiver.SendMessage( "alertButtonClicked", button, SendMessageOptions.DontRequireReceiver );
		} );
	}
}


/// <summary>Stand-in for the plug-in's event manager. The review prompt is only logged, so these events are never raised.</summary>
public class EtceteraAndroidManager : MonoBehaviour
{
	public static event Action askForReviewWillOpenMarketEvent;
	public static event Action askForReviewRemindMeLaterEvent;
	public static event Action askForReviewDontAskAgainEvent;
}

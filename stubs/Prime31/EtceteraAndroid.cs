// Stand-in for the Prime31 Etcetera plug-in for Android (native alerts, composers, web view, review prompt, local notifications): logs each call; alerts and the review prompt answer with the user's choice from etcetera.json in the data folder ({"alertButton": the label of the alert button to click, "review": "rate", "later" or "never"}), else with their first button.
using System;
using Prime31;
using UnityEngine;

public class EtceteraAndroid
{
	// The game receives native Etcetera callbacks on this GameObject, by method name (see EtceteraBroadcaster in src/).
	const string callbackObject = "EtceteraBroadcaster";
	const string dataFile = "etcetera.json";


	public static void showAlert( string title, string message, string positiveButton )
	{
		P31Log.call( "EtceteraAndroid.showAlert", title, message, positiveButton );
		answerAlert( choice( "alertButton", positiveButton ) );
	}


	public static void showAlert( string title, string message, string positiveButton, string negativeButton )
	{
		P31Log.call( "EtceteraAndroid.showAlert", title, message, positiveButton, negativeButton );
		answerAlert( choice( "alertButton", positiveButton, negativeButton ) );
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


	// Answered like the alerts on the next frame: rate now (the market would open), remind me later or don't ask again.
	public static void askForReviewNow( string title, string message, string marketUrl, bool isAmazonAppStore )
	{
		P31Log.call( "EtceteraAndroid.askForReviewNow", title, message, marketUrl, isAmazonAppStore );
		switch( choice( "review", "rate", "later", "never" ) )
		{
			case "later": P31Dispatcher.later( EtceteraAndroidManager.onAskForReviewRemindMeLater ); break;
			case "never": P31Dispatcher.later( EtceteraAndroidManager.onAskForReviewDontAskAgain ); break;
			default: P31Dispatcher.later( EtceteraAndroidManager.onAskForReviewWillOpenMarket ); break;
		}
	}


	static int _lastNotificationId;

	// Local notifications are only logged; the id counts up from 1.
	public static int scheduleNotification( long secondsFromNow, string title, string subtitle, string tickerText, string extraData )
	{
		P31Log.call( "EtceteraAndroid.scheduleNotification", secondsFromNow, title, subtitle, tickerText, extraData );
		return ++_lastNotificationId;
	}


	public static void cancelAllNotifications()
	{
		P31Log.call( "EtceteraAndroid.cancelAllNotifications" );
	}


	// The user's answer under key in etcetera.json when it is one of the choices, else the first choice.
	static string choice( string key, params string[] choices )
	{
		object answer = null;
		P31Json.readDataFile( dataFile )?.TryGetValue( key, out answer );
		return Array.IndexOf( choices, answer as string ) >= 0 ? (string)answer : choices[0];
	}


	// The button is clicked on the next frame: alertButtonClicked(text) is sent to the callback object, as the native side does.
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


/// <summary>Stand-in for the plug-in's event manager; the review prompt's answer raises one of its events.</summary>
public class EtceteraAndroidManager : MonoBehaviour
{
	public static event Action askForReviewWillOpenMarketEvent;
	public static event Action askForReviewRemindMeLaterEvent;
	public static event Action askForReviewDontAskAgainEvent;

	internal static void onAskForReviewWillOpenMarket() { askForReviewWillOpenMarketEvent?.Invoke(); }
	internal static void onAskForReviewRemindMeLater() { askForReviewRemindMeLaterEvent?.Invoke(); }
	internal static void onAskForReviewDontAskAgain() { askForReviewDontAskAgainEvent?.Invoke(); }
}

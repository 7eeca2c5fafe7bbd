/*
 * Keeps the player's all-time and weekly high scores in Persistence and talks to Facebook. Graph
 * requests for the current user and for friends' scores go through FacebookAndroid, while score
 * posts go to the proxy URL as signed GET requests through SafeHTTP. Only one graph request runs
 * at a time: _waiting and _method are set when it starts and cleared in OnFacebookDone, which
 * hands the reply to the stored _callback. A post uses its own _postCallback, answered from
 * OnSafeHTTP. The weekly score clears itself when it is read after the stored reset date, so a
 * read of thisWeekHighScore can write to Persistence.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Prime31;
using UnityEngine;

public class FacebookHighscores : MonoBehaviour
{
	private const string GAMEOBJECT_NAME	= "FacebookHighscores";

	/// <summary>
	/// When false, Log and LogWarning print nothing; LogError always prints.
	/// </summary>
	public static bool		verbose						= false;
	public static string	fbAppId						= "YOUR_FACEBOOK_APP_ID";
	public static string	hashSalt					= "YOUR_HASH_SALT";
	public static int		hashOffset					= 13;
	public static string	fbProxyUrl					{ get { return AppSettings.Instance.ApiHostUrl; } }
	/// <summary>
	/// Day of the week at whose local midnight the weekly high score is cleared; see
	/// thisWeekHighScore and NextDay.
	/// </summary>
	public static DayOfWeek	resetDay					= DayOfWeek.Monday;
	public static float		delayRequestsBySeconds		= 1.25f;

	private FacebookHighscoreMethods	_method			= FacebookHighscoreMethods.None;


	[HideInInspector]
	public Dictionary<string,object>	currentUser;


	/// <summary>
	/// Empty when no user is loaded or the user has no "id"; null if the stored id is not a string.
	/// </summary>
	public string currentUserID
	{
		get
		{
			return ( currentUser != null && currentUser.ContainsKey( "id" ) )	? currentUser["id"] as string	: "";
		}
	}
	

	public string currentUserName
	{
		get
		{
			return ( currentUser != null && currentUser.ContainsKey( "name" ) )	? currentUser["name"] as string	: "";
		}
	}
	

	public static int allTimeHighScore
	{
		get
		{
			var value = Persistence.HasKey( "AllTimeHighScore" ) ?
				Persistence.GetInt( "AllTimeHighScore" )
				: 0;
			
			return value;
		}
		
		set
		{
			Persistence.SetInt( "AllTimeHighScore", value );
		}		
	}
	
	
	/// <summary>
	/// Reading this has side effects. First it clears the weekly score if the stored reset date has
	/// been reached; then it always stores the next reset date. Example with resetDay Monday: a
	/// read on a Wednesday stores the following Monday. The first read on or after that Monday's
	/// midnight zeroes ThisWeekHighScore, logs the reset and stores the Monday after.
	/// </summary>
	public static int thisWeekHighScore
	{
		get
		{
			if ( Persistence.HasKey( "NextTournamentReset" ) )
			{
				if ( verbose )
				{
					Debug.Log( "NextTournamentReset key = " + Persistence.GetString( "NextTournamentReset" ) );
				}
				
				// The stored value is a long date ("D", invariant culture), so it holds no time; the reset
				// fires from midnight of the reset day, in local time.
				var nextReset		= DateTime.Parse( Persistence.GetString( "NextTournamentReset" ), System.Globalization.CultureInfo.InvariantCulture );
				// A resetDelta of 0 or more means now is at or past the reset moment.
				var resetDelta		= DateTime.Compare( DateTime.Now, nextReset );
				
				if ( resetDelta >= 0 )
				{
					if ( verbose )
					{
						Debug.Log( "Resetting weekly score, the time has passed!" );
					}
					Persistence.SetInt( "ThisWeekHighScore", 0 );
					Persistence.SetString( "LastTournamentReset", DateTime.Now.ToString( "D", System.Globalization.CultureInfo.InvariantCulture ) );
					
					if ( AnalyticsManager.instance )
					{
						AnalyticsManager.category1 = "operational";
						AnalyticsManager.instance.logEvent( "tournament_reset" );
					}
				}
				else
				{
					if ( verbose )
					{
						Debug.Log( "Not resetting weekly score, the time hasn't passed yet." );
					}
				}
			}
			
			// This is written on every read, even when no reset happened. The very first read
			// therefore only sets the date and never resets.
			DateTime	nextTournament = FacebookHighscores.NextDay( DateTime.Now, resetDay );
			Persistence.SetString( "NextTournamentReset", nextTournament.ToString( "D", System.Globalization.CultureInfo.InvariantCulture ) );
			
			var value = Persistence.HasKey( "ThisWeekHighScore" ) ?
					Persistence.GetInt( "ThisWeekHighScore" )
					: 0;

			return value;
		}
		
		set
		{
			Persistence.SetInt( "ThisWeekHighScore", value );
		}		
	}

	/// <summary>
	/// True while a graph request is outstanding; each graph entry point refuses new calls until
	/// OnFacebookDone clears it. Score posts check it but never set it.
	/// </summary>
	private bool				_waiting			= false;
	private Callback<object>	_callback;
	private Callback<object>	_postCallback;


	/**
	 * Instance stuff...
	 */

	private static FacebookHighscores	_instance;
	private static Boolean				_wasWarned;

	/// <summary>
	/// Subscribes to the Facebook plugin events as soon as the component exists. OnDestroy removes
	/// both handlers, so a destroyed instance gets no replies.
	/// </summary>
	private void Awake()
	{
		_instance						= this;
		FacebookManager.graphRequestCompletedEvent		+= OnFacebookReceivedCustomRequest;
		FacebookManager.graphRequestFailedEvent			+= OnFacebookCustomRequestFailed;
	}
	
	/// <summary>
	/// Re-enabling clears _waiting, which also lets requests start again after a reply was skipped
	/// because the game had started.
	/// </summary>
	private void OnEnable()
	{
		App.startButtonPressed = false;
		_waiting = false;
	}

	void Start()
	{
		DontDestroyOnLoad( this );
	}

	void OnDestroy()
	{
		FacebookManager.graphRequestCompletedEvent		-= OnFacebookReceivedCustomRequest;
		FacebookManager.graphRequestFailedEvent			-= OnFacebookCustomRequestFailed;
	}

	/// <summary>
	/// Looks for an existing component first. Only when none exists does it create a new GameObject
	/// named GAMEOBJECT_NAME holding one, so callers always get a non-null instance.
	/// </summary>
	public static FacebookHighscores instance
	{
		get
		{
			if ( !_instance )
			{
				_instance = FindInstance();
			}
			if ( !_instance )
			{
				Debug.Log( "Unable to locate a 'FacebookHighscores'; instantiating a new one!" );
				var gameObj = new GameObject();
				_instance = gameObj.AddComponent<FacebookHighscores>();
				gameObj.name = GAMEOBJECT_NAME;
			}
			return _instance;
		}
	}

	private static FacebookHighscores FindInstance()
	{
		var instance = FindObjectOfType( typeof( FacebookHighscores ) ) as FacebookHighscores;
		if ( !instance )
		{
			var gameObj	= GameObject.Find( GAMEOBJECT_NAME );
			if ( gameObj != null )
			{
				instance = gameObj.GetComponent<FacebookHighscores>();
			}
		}
		// _wasWarned is static, so this message appears at most once per run even if later
		// searches also fail.
		if ( !instance && !_wasWarned )
		{
			Debug.Log( "Unable to locate a 'FacebookHighscores' in the scene!" );
			_wasWarned = true; // don't spam us on every Update tick!
		}
		return instance;
	}


	/**
	 * Public functions...
	 */

	public void saveScore( int score )
	{
		// Each comparison reads Persistence, and an equal score writes nothing. Comparing against
		// thisWeekHighScore also runs its weekly reset first, so a new week starts from 0.
		if ( score > allTimeHighScore )
		{
			allTimeHighScore = score;
		}

		// Check for tournament reset
		if ( score > thisWeekHighScore )
		{
			thisWeekHighScore = score;
		}
	}


	/**
	 * Posts the given score on Facebook.
	 */
	public void postScore( int score )
	{
		if ( _waiting )
		{
			Log( "PostScore called but _waiting = true; bailing." );
			return;
		}

		if ( currentUser == null || !currentUser.ContainsKey( "id" ) )
		{
			Log( "The current user is NOT loaded; bailing." );
			return;
		}
		
		// The hash is computed over this same table, so any field added here is covered by it; key
		// order and encoding are left to SafeHTTP.
		var hashtable = new Hashtable();
		hashtable.Add( "id", currentUser[ "id" ] );
		hashtable.Add( "score", score.ToString() );
		hashtable.Add( "action", "post_score" );
		hashtable.Add( "udid", UniqueDeviceIdentifier.instance.deviceIdentifier );
		hashtable.Add( "ugdid", UniqueDeviceIdentifier.instance.globalDeviceIdentifier );
		
		var query = QueryFromHashtable( hashtable ) + "&hash=" + GenerateHash( hashtable );
		
		// Bypass Facebook SDK for this item; instead go to proxy server to put it on FB
		SafeHTTP.instance.request( SafeHTTPMethod.GET, fbProxyUrl +"?"+ query, 10f, OnSafeHTTP );
		
		// The score is saved locally right away, without waiting for the server's answer.
		saveScore( score );
	}


	/**
	 * Posts the given score on Facebook; invokes the callback immediately after posting is finished.
	 */
	public void postScore( int score, Callback<object> callback )
	{
		if ( _waiting )
		{
			Log( "PostScore called with callback but _waiting = true; bailing." );
			return;
		}

		// Kept apart from the graph requests' callback, and invoked when the server answers.
		_postCallback = callback;
		postScore( score );
	}


	/**
	 * Request the Facebook user's highscores from their friends.
	 */
	public void requestScores( Callback<object> callback )
	{
		if ( _waiting )
		{
			Log( "RequestScores called with callback but _waiting = true; bailing." );
			return;
		}
		
		// Replaces any earlier stored callback; the guard above keeps it from being overwritten
		// while a request is outstanding.
		_callback = callback;
		requestScores();
	}

	public void requestScores()
	{
		if ( _waiting )
		{
			Log( "RequestScores called but _waiting = true; bailing." );
			return;
		}
		
		if ( !FacebookTournament.isFacebookConnected )
		{
			// We are not logged into Facebook
			Log( "Not logged in, ignoring call to RequestScores." );
			
			return;
		}

		Debug.Log("now we're requesting");
		_waiting = true;
		_method = FacebookHighscoreMethods.RequestScore;
		FacebookAndroid.graphRequest( fbAppId+"/scores", "GET" );
	}

	/**
	 * Request the user info.
	 */
	public void requestCurrentUserInfo( Callback<object> callback )
	{
		if ( _waiting )
		{
			Log( "RequestCurrentUserInfo called with callback but _waiting = true; bailing." );
			return;
		}
		
		_callback = callback;
		requestCurrentUserInfo();
	}

	public void requestCurrentUserInfo()
	{
		if ( _waiting )
		{
			Log( "RequestCurrentUserInfo called but _waiting = true; bailing." );
			return;
		}
		
		if ( !FacebookTournament.isFacebookConnected )
		{
			// We are not logged into Facebook
			Log( "Not logged in, ignoring call to RequestCurrentUserInfo." );
			
			return;
		}
		
		_waiting = true;
		_method = FacebookHighscoreMethods.CurrentUserInfo;

		Debug.Log("graph request for user info");
		FacebookAndroid.graphRequest( "me", "GET" );
	}
	
	/**
	 * Utility method to map hashtable to query string component.
	 */
	public static string QueryFromHashtable( Hashtable hashtable )
	{
		return SafeHTTP.QueryFromHashtable( hashtable );
	}
	
	/**
	 * Utility method to generate hash from hashtable.
	 */
	public static string GenerateHash( Hashtable hashtable )
	{
		return SafeHTTP.GenerateHash( hashtable, hashSalt, hashOffset );
	}
	
	/**
	 * Gets the nearest day relative to the passed date; such as "next Tuesday from today..."
	 */
	public static DateTime NextDay( DateTime from, DayOfWeek dayOfWeek )
	{
		// DayOfWeek numbers run from Sunday 0 to Saturday 6. Example: from a Wednesday (3) to
		// Monday (1), 1 <= 3, so the target becomes 8 and 5 days are added. Asking for the same
		// weekday gives the date 7 days ahead, never the start date itself. The time of day is
		// kept.
		int startDOW = (int)from.DayOfWeek;
		int targetDOW = (int)dayOfWeek;
		
		if ( targetDOW <= startDOW )
		{
			targetDOW += 7;
		}
		
		return from.AddDays( targetDOW - startDOW );
	}


	/**
	 * Private functions...
	 */

	private void OnFacebookReceivedCustomRequest( string error, object obj )
	{
		// The error string from the event is ignored; only the reply object is handled.
		OnFacebookReceivedCustomRequest( obj );
	}

	private void OnFacebookReceivedCustomRequest( object obj )
	{
		Log( "zomg! facebook received custom request!" );
		
		// Returning here skips OnFacebookDone, so _waiting, _method and _callback stay set until
		// OnEnable clears _waiting.
		if ( App.startButtonPressed )
		{
			Debug.Log( "skipping score response since game is already started!" );
			return;
		}
		
		// Only the CurrentUserInfo case stores data; the other cases just log before the reply is
		// passed on.
		switch ( _method )
		{
		case FacebookHighscoreMethods.CurrentUserInfo:
			
			Log( "_method = FacebookHighscoreMethods.CurrentUserInfo" );
			currentUser = obj as Dictionary<string,object>;
			break;
			
		case FacebookHighscoreMethods.AppAuthToken:
			
			Log( "_method = FacebookHighscoreMethods.AppAuthToken" );
			break;
			
		case FacebookHighscoreMethods.PostScore:
			
			Log( "_method = FacebookHighscoreMethods.PostScore" );
			break;
							
		case FacebookHighscoreMethods.RequestScore:
		
			Log( "_method = FacebookHighscoreMethods.RequestScore" );
			break;
			
		case FacebookHighscoreMethods.None:
			
			LogWarning( "_method = FacebookHighscoreMethods.None?!" );
			break;
			
		case FacebookHighscoreMethods.Unknown:
			
			LogError( "_method = FacebookHighscoreMethods.Unknown!" );
			break;
		}
		
		OnFacebookDone( obj );
	}


	private void OnFacebookCustomRequestFailed( P31Error error )
	{
		Debug.Log ( "OnFacebookCustomRequestFailed" );
		
		LogError( error.ToString() );
		// On failure the stored callback is dropped without being called, so the caller gets no
		// answer.
		OnFacebookDone();
	}

	private void OnFacebookDone()
	{
		_callback	= null;
		_waiting	= false;
		_method		= FacebookHighscoreMethods.None;
	}

	
	private void OnFacebookDone( object obj )
	{
		_waiting	= false;
		_method		= FacebookHighscoreMethods.None;

		if ( _callback != null )
		{
			// The field is cleared before the call, so a callback that starts a new request can
			// store its own callback without it being wiped afterwards.
			var func 	= _callback;
			_callback	= null;
			func( obj );
		}
	}
	
	
	/// <summary>
	/// Handles the reply to a score post. The SafeHTTPResult, including a timeout or error, goes to
	/// the stored post callback, which is cleared before it runs.
	/// </summary>
	private void OnSafeHTTP( SafeHTTPResult result )
	{
		Log( result.text );

		if ( _postCallback != null )
		{
			var func 		= _postCallback;
			_postCallback	= null;
			func( result );
		}
	}
	
	
	private void Log( string text )
	{
		if ( verbose )
		{
			Debug.Log( "FacebookHighscores: " + text );
		}
	}

	
	private void LogWarning( string text )
	{
		if ( verbose )
		{
			Debug.LogWarning( "FacebookHighscores: " + text );
		}
	}

	
	private void LogError( string text )
	{
		Debug.LogError( "FacebookHighscores: " + text );
	}
}

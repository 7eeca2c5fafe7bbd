// Stand-in for the Prime31 Facebook plug-in for Android: logs each call and answers through FacebookManager's events from facebook.json in the data folder ({"user":{"id":..,"name":..},"friends":[...],"scores":[...],"requests":[...]}; sent app requests are added under "sent", posted photos under "photos"; "session": false, as logout leaves it, means logged out until a login); without that file the user is not logged in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;
using Prime31;

public class FacebookAndroid
{
	const string dataFile = "facebook.json";

	// The session is kept in facebook.json as the plug-in caches it: "session": false (set by logout) means logged out; a login sets it true.
	static bool _loggedOut
	{
		get
		{
			object session = null;
			load()?.TryGetValue( "session", out session );
			return session is bool && !(bool)session;
		}
		set
		{
			if( File.Exists( P31Json.dataFilePath( dataFile ) ) )
				setValue( "session", JsonValue.Create( !value ) );
		}
	}
	static int _photoCount;


	public static void init()
	{
		P31Log.call( "FacebookAndroid.init" );
	}


	/// <summary>Answers sessionOpenedEvent when facebook.json has a user, loginFailedEvent otherwise.</summary>
	public static void loginWithReadPermissions( string[] permissions )
	{
		P31Log.call( "FacebookAndroid.loginWithReadPermissions", permissions );
		if( user( load() ) == null )
		{
			P31Dispatcher.later( () => FacebookManager.onLoginFailed( new P31Error( "login failed: no Facebook user (" + dataFile + ")" ) ) );
			return;
		}
		_loggedOut = false;
		P31Dispatcher.later( FacebookManager.onSessionOpened );
	}


	/// <summary>Answers reauthorizationSucceededEvent while the session is valid, reauthorizationFailedEvent otherwise.</summary>
	public static void reauthorizeWithPublishPermissions( string[] permissions )
	{
		P31Log.call( "FacebookAndroid.reauthorizeWithPublishPermissions", permissions );
		if( sessionValid() )
			P31Dispatcher.later( FacebookManager.onReauthorizationSucceeded );
		else
			P31Dispatcher.later( () => FacebookManager.onReauthorizationFailed( new P31Error( "reauthorization failed: not logged in" ) ) );
	}


	public static bool isSessionValid()
	{
		return P31Log.query( "FacebookAndroid.isSessionValid", sessionValid() );
	}


	/// <summary>facebook.json's "accessToken", else one made from the user id; empty when not logged in.</summary>
	public static string getAccessToken()
	{
		return P31Log.query( "FacebookAndroid.getAccessToken", accessToken() );
	}


	public static void extendAccessToken()
	{
		P31Log.call( "FacebookAndroid.extendAccessToken" );
	}


	public static void logout()
	{
		P31Log.call( "FacebookAndroid.logout" );
		_loggedOut = true;
	}


	/// <summary>
	/// Answers graphRequestCompletedEvent from facebook.json for GET "me" (or the user's id), "&lt;id&gt;/friends",
	/// "&lt;id&gt;/scores" (any id, so also "&lt;app&gt;/scores"), "&lt;id&gt;/apprequests" (each as {"data":[...]}), and
	/// DELETE of a request id (removed from the file); anything else, or no session, answers graphRequestFailedEvent.
	/// </summary>
	public static void graphRequest( string graphPath, string httpMethod )
	{
		P31Log.call( "FacebookAndroid.graphRequest", graphPath, httpMethod );
		answerGraphRequest( graphPath, httpMethod, null );
	}


	/// <summary>As above; a POST to "me/photos" (or the user's id) is kept in facebook.json's "photos" and answered with its id.</summary>
	public static void graphRequest( string graphPath, string httpMethod, Dictionary<string, object> parameters )
	{
		P31Log.call( "FacebookAndroid.graphRequest", graphPath, httpMethod, parameters );
		answerGraphRequest( graphPath, httpMethod, parameters );
	}


	static void answerGraphRequest( string graphPath, string httpMethod, Dictionary<string, object> parameters )
	{
		var data = load();
		var me = user( data );
		if( _loggedOut || me == null )
		{
			graphFailed( "graph request failed: not logged in" );
			return;
		}

		string path = ( graphPath ?? string.Empty ).Trim( '/' );
		string method = ( httpMethod ?? "GET" ).ToUpperInvariant();
		string[] parts = path.Split( '/' );
		string myId = text( me, "id" );

		if( method == "GET" && parts.Length == 1 && ( path == "me" || path == myId ) )
		{
			graphCompleted( me );
			return;
		}
		if( method == "GET" && parts.Length == 2 )
		{
			string key = null;
			if( parts[1] == "friends" && ( parts[0] == "me" || parts[0] == myId ) ) key = "friends";
			else if( parts[1] == "scores" ) key = "scores";
			else if( parts[1] == "apprequests" && ( parts[0] == "me" || parts[0] == myId ) ) key = "requests";
			if( key != null )
			{
				object list;
				if( !data.TryGetValue( key, out list ) || !( list is List<object> ) )
					list = new List<object>();
				graphCompleted( new Dictionary<string, object> { { "data", list } } );
				return;
			}
		}
		if( method == "POST" && parts.Length == 2 && parts[1] == "photos" && ( parts[0] == "me" || parts[0] == myId ) )
		{
			object message = null;
			parameters?.TryGetValue( "message", out message );
			string id = "photo-" + ( ++_photoCount );
			addToList( "photos", new JsonObject { ["id"] = id, ["message"] = message as string } );
			graphCompleted( new Dictionary<string, object> { { "id", id } } );
			return;
		}
		if( method == "DELETE" && parts.Length == 1 && deleteRequest( path ) )
		{
			graphCompleted( new Dictionary<string, object> { { "FACEBOOK_NON_JSON_RESULT", true } } );
			return;
		}
		graphFailed( "graph request failed: " + method + " " + graphPath + " is not available" );
	}


	/// <summary>
	/// With a session, answers dialogCompletedWithUrlEvent; an "apprequests" dialog names its recipients in the
	/// URL (to%5B0%5D=id&amp;...) from the "to" option (comma-separated ids, or as a [list]), else every friend in facebook.json.
	/// Without a session, answers dialogFailedEvent.
	/// </summary>
	public static void showDialog( string dialogType, Dictionary<string, string> options )
	{
		P31Log.call( "FacebookAndroid.showDialog", dialogType, options );
		var data = load();
		if( _loggedOut || user( data ) == null )
		{
			P31Dispatcher.later( () => FacebookManager.onDialogFailed( new P31Error( "dialog failed: not logged in" ) ) );
			return;
		}

		string url = "fbconnect://success";
		if( dialogType == "apprequests" )
		{
			var ids = new List<string>();
			string toOption;
			if( options != null && options.TryGetValue( "to", out toOption ) && !string.IsNullOrEmpty( toOption ) )
			{
				foreach( var id in toOption.Trim( '[', ']' ).Split( ',' ) )
					if( id.Trim().Length > 0 ) ids.Add( id.Trim() );
			}
			else
			{
				object friends;
				if( data.TryGetValue( "friends", out friends ) && friends is List<object> )
					foreach( var friend in (List<object>)friends )
						if( friend is Dictionary<string, object> ) ids.Add( text( (Dictionary<string, object>)friend, "id" ) );
			}
			string requestId = nextRequestId( data ).ToString();
			url += "?request=" + requestId;
			var to = new JsonArray();
			for( int i = 0; i < ids.Count; i++ )
			{
				url += "&to%5B" + i + "%5D=" + Uri.EscapeDataString( ids[i] );
				to.Add( ids[i] );
			}
			var sent = new JsonObject { ["id"] = requestId, ["to"] = to };
			foreach( var option in options ?? new Dictionary<string, string>() )
				if( option.Key != "to" )
					sent[option.Key] = option.Value;
			addToList( "sent", sent );
		}
		P31Dispatcher.later( () => FacebookManager.onDialogCompletedWithUrl( url ) );
	}


	public static void showFacebookShareDialog( Dictionary<string, object> parameters )
	{
		P31Log.call( "FacebookAndroid.showFacebookShareDialog", parameters );
	}


	static string accessToken()
	{
		var data = load();
		var me = user( data );
		if( _loggedOut || me == null )
			return string.Empty;
		object token;
		if( data.TryGetValue( "accessToken", out token ) && token is string )
			return (string)token;
		return "fb-token-" + text( me, "id" );
	}

	// App-request ids follow on from the numeric ids of the requests in facebook.json, sent and received.
	static int nextRequestId( Dictionary<string, object> data )
	{
		int last = 0, id;
		foreach( var key in new[] { "sent", "requests" } )
		{
			object list;
			if( data.TryGetValue( key, out list ) && list is List<object> )
				foreach( var request in (List<object>)list )
					if( request is Dictionary<string, object> && int.TryParse( text( (Dictionary<string, object>)request, "id" ), out id ) )
						last = Math.Max( last, id );
		}
		return last + 1;
	}

	static bool sessionValid()
	{
		return !_loggedOut && user( load() ) != null;
	}

	static Dictionary<string, object> load()
	{
		return P31Json.readDataFile( dataFile );
	}

	static Dictionary<string, object> user( Dictionary<string, object> data )
	{
		object me;
		return data != null && data.TryGetValue( "user", out me ) ? me as Dictionary<string, object> : null;
	}

	static string text( Dictionary<string, object> dict, string key )
	{
		object value;
		return dict.TryGetValue( key, out value ) && value != null ? Convert.ToString( value, System.Globalization.CultureInfo.InvariantCulture ) : string.Empty;
	}

	// Whole numbers are answered as long, as the plug-in's JSON decoding gives them (callers unbox scores as long).
	static void graphCompleted( object result )
	{
		result = wholeNumbersAsLong( result );
		P31Dispatcher.later( () => FacebookManager.onGraphRequestCompleted( null, result ) );
	}

	static object wholeNumbersAsLong( object value )
	{
		if( value is double d && d == Math.Floor( d ) && Math.Abs( d ) < long.MaxValue )
			return (long)d;
		if( value is Dictionary<string, object> dict )
		{
			var copy = new Dictionary<string, object>();
			foreach( var pair in dict )
				copy[pair.Key] = wholeNumbersAsLong( pair.Value );
			return copy;
		}
		if( value is List<object> list )
			return list.ConvertAll( wholeNumbersAsLong );
		return value;
	}

	// Appends item to the list under key in facebook.json, as the server keeps what was sent.
	static void addToList( string key, JsonNode item )
	{
		change( root =>
		{
			if( !( root[key] is JsonArray ) )
				root[key] = new JsonArray();
			( (JsonArray)root[key] ).Add( item );
		} );
	}

	static void setValue( string key, JsonNode value )
	{
		change( root => root[key] = value );
	}

	static void change( Action<JsonObject> edit )
	{
		string path = P31Json.dataFilePath( dataFile );
		var root = JsonNode.Parse( File.ReadAllText( path ) ) as JsonObject;
		if( root == null )
			return;
		edit( root );
		File.WriteAllText( path, root.ToJsonString( new System.Text.Json.JsonSerializerOptions { WriteIndented = true } ) );
	}

	static void graphFailed( string message )
	{
		P31Dispatcher.later( () => FacebookManager.onGraphRequestFailed( new P31Error( message ) ) );
	}

	// Removes the request with this id from facebook.json; false when there is none.
	static bool deleteRequest( string id )
	{
		string path = P31Json.dataFilePath( dataFile );
		var root = JsonNode.Parse( File.ReadAllText( path ) ) as JsonObject;
		var requests = root?["requests"] as JsonArray;
		if( requests == null )
			return false;
		for( int i = 0; i < requests.Count; i++ )
		{
			var request = requests[i] as JsonObject;
			if( request != null && request["id"] != null && request["id"].ToString() == id )
			{
				requests.RemoveAt( i );
				File.WriteAllText( path, root.ToJsonString( new System.Text.Json.JsonSerializerOptions { WriteIndented = true } ) );
				return true;
			}
		}
		return false;
	}
}


/// <summary>Stand-in for the plug-in's event manager; the events are raised by FacebookAndroid on the next frame.</summary>
public class FacebookManager : UnityEngine.MonoBehaviour
{
	public static event Action sessionOpenedEvent;
	public static event Action<P31Error> loginFailedEvent;
	public static event Action reauthorizationSucceededEvent;
	public static event Action<P31Error> reauthorizationFailedEvent;
	/// <summary>(error, result): error is null; result is a Dictionary&lt;string, object&gt; (lists as List&lt;object&gt;).</summary>
	public static event Action<string, object> graphRequestCompletedEvent;
	public static event Action<P31Error> graphRequestFailedEvent;
	public static event Action<string> dialogCompletedWithUrlEvent;
	public static event Action<P31Error> dialogFailedEvent;

	internal static void onSessionOpened() { sessionOpenedEvent?.Invoke(); }
	internal static void onLoginFailed( P31Error error ) { loginFailedEvent?.Invoke( error ); }
	internal static void onReauthorizationSucceeded() { reauthorizationSucceededEvent?.Invoke(); }
	internal static void onReauthorizationFailed( P31Error error ) { reauthorizationFailedEvent?.Invoke( error ); }
	internal static void onGraphRequestCompleted( string error, object result ) { graphRequestCompletedEvent?.Invoke( error, result ); }
	internal static void onGraphRequestFailed( P31Error error ) { graphRequestFailedEvent?.Invoke( error ); }
	internal static void onDialogCompletedWithUrl( string url ) { dialogCompletedWithUrlEvent?.Invoke( url ); }
	internal static void onDialogFailed( P31Error error ) { dialogFailedEvent?.Invoke( error ); }
}

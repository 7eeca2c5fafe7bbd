// Stand-in for the Prime31 GameCenter and GameCenter Multiplayer plug-ins (iOS): logs each call; the local player comes from gamecenter.json in the data folder ({"player":{"playerId":..,"alias":..}}); matchmaking finds the remote players listed in gamecenter-match.json ({"players":[{"playerId":..,"alias":..,"isFriend":..,"leavesAfter":seconds}]}), none: it fails; what the game sends to its peers only goes to the log.
using System;
using System.Collections.Generic;
using Prime31;
using UnityEngine;

public enum GameCenterLeaderboardTimeScope
{
	Week,
	AllTime
}


public class GameCenterPlayer
{
	public string playerId;
	public string alias;
	public bool isFriend;
}


public class GameCenterBinding
{
	// The data folder whose gamecenter.json authenticated the player.
	static string _authenticatedFor;

	static bool _authenticated
	{
		get { return _authenticatedFor != null && _authenticatedFor == P31Json.dataFilePath( "gamecenter.json" ); }
		set { _authenticatedFor = value ? P31Json.dataFilePath( "gamecenter.json" ) : null; }
	}


	public static bool isGameCenterAvailable()
	{
		return P31Log.query( "GameCenterBinding.isGameCenterAvailable", true );
	}


	/// <summary>True after authenticateLocalPlayer found a player in gamecenter.json.</summary>
	public static bool isPlayerAuthenticated()
	{
		return P31Log.query( "GameCenterBinding.isPlayerAuthenticated", _authenticated );
	}


	/// <summary>Authenticates when gamecenter.json holds a player; without it the player stays signed out.</summary>
	public static void authenticateLocalPlayer()
	{
		P31Log.call( "GameCenterBinding.authenticateLocalPlayer" );
		var data = P31Json.readDataFile( "gamecenter.json" );
		_authenticated = data != null && data.ContainsKey( "player" ) && data["player"] != null;
	}


	public static void reportScore( long score, string leaderboardId )
	{
		P31Log.call( "GameCenterBinding.reportScore", score, leaderboardId );
	}


	public static void showLeaderboardWithTimeScopeAndLeaderboard( GameCenterLeaderboardTimeScope timeScope, string leaderboardId )
	{
		P31Log.call( "GameCenterBinding.showLeaderboardWithTimeScopeAndLeaderboard", timeScope, leaderboardId );
	}


	/// <summary>
	/// Answers GameCenterManager.playerDataLoaded on the next frame: an id listed in gamecenter-match.json gets that
	/// player's data; any other id is the local player, with gamecenter.json's alias (else "Player").
	/// </summary>
	public static void loadPlayerData( string[] playerIdArray, bool showProfilePictures, bool useLargeProfilePictures )
	{
		P31Log.call( "GameCenterBinding.loadPlayerData", playerIdArray, showProfilePictures, useLargeProfilePictures );
		var players = new List<GameCenterPlayer>();
		foreach( var id in playerIdArray )
			players.Add( GameCenterMultiplayerBinding.remotePlayer( id ) ?? localPlayer( id ) );
		P31Dispatcher.later( () => GameCenterManager.onPlayerDataLoaded( players ) );
	}


	static GameCenterPlayer localPlayer( string id )
	{
		var data = P31Json.readDataFile( "gamecenter.json" );
		var player = data != null && data.ContainsKey( "player" ) ? data["player"] as Dictionary<string, object> : null;
		object alias = null;
		if( player == null || !player.TryGetValue( "alias", out alias ) || !( alias is string ) )
			alias = "Player";
		return new GameCenterPlayer { playerId = id, alias = (string)alias };
	}
}


public class GameCenterMultiplayerBinding
{
	const string matchFile = "gamecenter-match.json";

	// Counts matches and disconnects, so the answers of a match that was left are dropped.
	static int _match;


	/// <summary>
	/// On the next frame: matchmakerFoundMatch with the first maxPlayers - 1 players of gamecenter-match.json, then
	/// playerConnected for each of them (playerDisconnected follows "leavesAfter" seconds later where given); with
	/// fewer than minPlayers - 1 (or none, or no file), matchmakerFailedEvent.
	/// </summary>
	public static void findMatchProgrammaticallyWithMinMaxPlayers( int minPlayers, int maxPlayers )
	{
		P31Log.call( "GameCenterMultiplayerBinding.findMatchProgrammaticallyWithMinMaxPlayers", minPlayers, maxPlayers );
		int match = ++_match;
		var remotes = listedPlayers();
		if( remotes.Count > maxPlayers - 1 )
			remotes.RemoveRange( Math.Max( 0, maxPlayers - 1 ), remotes.Count - Math.Max( 0, maxPlayers - 1 ) );
		if( remotes.Count == 0 || remotes.Count < minPlayers - 1 )
		{
			at( 0f, match, () => GameCenterMultiplayerManager.onMatchmakerFailed( "no match found: no remote players in " + matchFile ) );
			return;
		}
		at( 0f, match, () =>
		{
			GameCenterMultiplayerManager.onMatchmakerFoundMatch( remotes.Count + 1 );
			foreach( var remote in remotes )
			{
				string id = remote["playerId"] as string;
				GameCenterMultiplayerManager.onPlayerConnected( id );
				object leavesAfter;
				if( remote.TryGetValue( "leavesAfter", out leavesAfter ) && leavesAfter is double )
					at( Time.time + (float)(double)leavesAfter, match, () => GameCenterMultiplayerManager.onPlayerDisconnected( id ) );
			}
		} );
	}


	public static void disconnectFromMatch()
	{
		P31Log.call( "GameCenterMultiplayerBinding.disconnectFromMatch" );
		_match++;
	}


	public static void sendRawMessageToAllPeers( string gameObject, string method, byte[] bytes, bool sendReliably )
	{
		P31Log.call( "GameCenterMultiplayerBinding.sendRawMessageToAllPeers", gameObject, method, bytes, sendReliably );
	}


	// The listed player with this id, or null.
	internal static GameCenterPlayer remotePlayer( string id )
	{
		foreach( var remote in listedPlayers() )
		{
			if( id != null && id == remote["playerId"] as string )
			{
				object friend;
				remote.TryGetValue( "isFriend", out friend );
				return new GameCenterPlayer { playerId = id, alias = remote.ContainsKey( "alias" ) ? remote["alias"] as string : id, isFriend = friend is bool && (bool)friend };
			}
		}
		return null;
	}


	static List<Dictionary<string, object>> listedPlayers()
	{
		var list = new List<Dictionary<string, object>>();
		var data = P31Json.readDataFile( matchFile );
		object players = null;
		if( data != null && data.TryGetValue( "players", out players ) && players is List<object> )
			foreach( var item in (List<object>)players )
				if( item is Dictionary<string, object> remote && remote.ContainsKey( "playerId" ) )
					list.Add( remote );
		return list;
	}


	// Runs action on the first frame at or after time (the next frame at the soonest) while the match is still the current one.
	static void at( float time, int match, Action action )
	{
		P31Dispatcher.later( () =>
		{
			if( match != _match )
				return;
			if( Time.time < time )
				at( time, match, action );
			else
				action();
		} );
	}
}


/// <summary>Stand-in for the GameCenter plug-in's event manager; the events are raised by GameCenterBinding on the next frame.</summary>
public class GameCenterManager : MonoBehaviour
{
	public static event Action<List<GameCenterPlayer>> playerDataLoaded;
	// Never raised: every id gets data.
	public static event Action<string> loadPlayerDataFailed;

	internal static void onPlayerDataLoaded( List<GameCenterPlayer> players ) { playerDataLoaded?.Invoke( players ); }
}


/// <summary>Stand-in for the GameCenter Multiplayer plug-in's event manager; the events are raised by GameCenterMultiplayerBinding.</summary>
public class GameCenterMultiplayerManager : MonoBehaviour
{
	// Never raised: matchmaking here shows no view the player could cancel or use to add friends.
	public static event Action matchmakerCancelled;
	public static event Action friendRequestControllerFinished;
	public static event Action<string> matchmakerFailedEvent;
	public static event Action<int> matchmakerFoundMatch;
	public static event Action<string> playerConnected;
	public static event Action<string> playerDisconnected;
	// Never raised: every listed player connects.
	public static event Action<string> playerConnectionFailed;

	internal static void onMatchmakerFailed( string error ) { matchmakerFailedEvent?.Invoke( error ); }
	internal static void onMatchmakerFoundMatch( int playerCount ) { matchmakerFoundMatch?.Invoke( playerCount ); }
	internal static void onPlayerConnected( string playerId ) { playerConnected?.Invoke( playerId ); }
	internal static void onPlayerDisconnected( string playerId ) { playerDisconnected?.Invoke( playerId ); }
}

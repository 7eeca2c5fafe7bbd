// Stand-in for the Prime31 GameCenter and GameCenter Multiplayer plug-ins (iOS): logs each call; the local player comes from gamecenter.json in the data folder ({"player":{"playerId":..,"alias":..}}).
using Prime31;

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
	static bool _authenticated;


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


	public static void showLeaderboardWithTimeScopeAndLeaderboard( GameCenterLeaderboardTimeScope timeScope, string leaderboardId )
	{
		P31Log.call( "GameCenterBinding.showLeaderboardWithTimeScopeAndLeaderboard", timeScope, leaderboardId );
	}


	public static void loadPlayerData( string[] playerIdArray, bool showProfilePictures, bool useLargeProfilePictures )
	{
		P31Log.call( "GameCenterBinding.loadPlayerData", playerIdArray, showProfilePictures, useLargeProfilePictures );
	}
}


public class GameCenterMultiplayerBinding
{
	public static void findMatchProgrammaticallyWithMinMaxPlayers( int minPlayers, int maxPlayers )
	{
		P31Log.call( "GameCenterMultiplayerBinding.findMatchProgrammaticallyWithMinMaxPlayers", minPlayers, maxPlayers );
	}


	public static void disconnectFromMatch()
	{
		P31Log.call( "GameCenterMultiplayerBinding.disconnectFromMatch" );
	}


	public static void sendRawMessageToAllPeers( string gameObject, string method, byte[] bytes, bool sendReliably )
	{
		P31Log.call( "GameCenterMultiplayerBinding.sendRawMessageToAllPeers", gameObject, method, bytes, sendReliably );
	}
}

using UnityEngine;
using System.Collections.Generic;


/*
GAME CALLS:
- MultiplayerManager.instance.StartMatchWithPlayers(nPlayers);
- MultiplayerManager.instance.Disconnect();
*/

/**
NOTIFICATIONS:
  Messenger.Broadcast("MultiplayerMatchReady");
  Messenger.Broadcast("MultiplayerMatchCancelled");
  Messenger.Broadcast("MultiplayerMatchFailed");
  Messenger<Player>.Broadcast("MultiplayerPlayerConnected", player);
  Messenger<Player>.Broadcast("MultiplayerPlayerDisconnected", player);
  Messenger<string>.Broadcast("MultiplayerPlayerConnectionFailed", errorDescription);
  Messenger<MultiplayerMessage>.Broadcast("MultiplayerMessageReceived", message);
**/

internal class MultiplayerManager : MonoBehaviour {
  
  /****
    MEMBER VARIABLES
  ****/
  public static MultiplayerManager _instance;
  
  /// <summary>
  /// Connecting while matchmaking runs, Connected once enough players' data is loaded.
  /// </summary>
  private MultiplayerState _state;
  private int _desiredPlayerCount;
  private int _connectedPlayerCount;
  private Player _localPlayer;
  /// <summary>
  /// Index in this list matches Player.index.
  /// </summary>
  private List<Player> _players; //names local player first, then players by index
  
  
  /****
    CLASS PROPERTIES
  ****/
  //static property to determine whether the persistent singleton instance has been created yet
  public static bool isInstantiated {
    get { return _instance != null; }
  }
  
  //static property returning persistent singleton instance (create if needed)
  public static MultiplayerManager instance
  {
    get {
      if( _instance == null ) {
        // An existing manager in the scene is reused before a new one is created, so the game
        // keeps one instance across scenes.
        _instance = (MultiplayerManager)FindObjectOfType(typeof(MultiplayerManager));
        if( _instance == null ) {
          GameObject go = new GameObject();
          _instance = go.AddComponent<MultiplayerManager>();
        }
        if( _instance != null ) {
          DontDestroyOnLoad(_instance.gameObject);
        }
      }
      return _instance;
    }
  }
  
  /// <summary>
  /// Creates the local player.
  /// </summary>
  public Player CreateLocalPlayer()
  {
    //create a local player instance attached to the current player
    _localPlayer = ScriptableObject.CreateInstance<Player>();
    _localPlayer.alias = this.localPlayerAlias;
    _localPlayer.playerId = this.localPlayerId;
    _localPlayer.index = 0;
    _localPlayer.isLocal = true;
    _localPlayer.name = "Local Player";
    
    //create the player array
    _players.Clear();
    _players.Add(_localPlayer);
    
    return _localPlayer;
  }
  
  /// <summary>
  /// Returns the local player instance.
  /// </summary>
  public Player localPlayer
  {
    get { return _localPlayer; }
  }
  
  
  /// <summary>
  /// Returns the unique player id of the local player.
  /// </summary>
  public string localPlayerId
  {
    // Always empty here, so the local player's id and any message sent from it carry an empty id.
    get { return string.Empty; }
  }
  
  
  /// <summary>
  /// Returns the alias of the local player (username).
  /// </summary>
  public string localPlayerAlias
  {
    get { return "Player"; }
  }
  
  
  /// <summary>
  /// Returns the number of connected players.
  /// </summary>
  public int playerCount
  {
    get { return _players.Count; }
  }
  
  
  /// <summary>
  /// Returns the Player instance matching a player index.
  /// <summary>
  /// <param name="index">the player index (important: local player is index 0)</param>
  public Player GetPlayer(int index)
  {
    // Out-of-range indices return null instead of throwing.
    if( index >= 0 && index < _players.Count ) {
      return _players[index];
    }
    
    return null;
  }
  
  /// <summary>
  /// Returns the Player instance matching a player id.
  /// <summary>
  /// <param name="playerId">the unique player id</param>
  public Player GetPlayerWithId(string playerId)
  {
    foreach( Player player in _players ) {
      // On duplicate ids the earliest entry wins.
      if( player.playerId == playerId ) {
        return player;
      }
    }
    
    return null;
  }
  
  
  
  /*********************
      MONOBEHAVIOUR METHODS
  ***********************/
  void Awake() {
    gameObject.name = this.GetType().ToString();
    // Kept across scene loads so match and player state survive the lobby to match switch.
    DontDestroyOnLoad(gameObject);
    _state = MultiplayerState.Disconnected;
    _players = new List<Player>();
    GameCenterManager.playerDataLoaded += playerDataLoaded;
    GameCenterManager.loadPlayerDataFailed += loadPlayerDataFailed;
    GameCenterMultiplayerManager.matchmakerCancelled += matchmakerCancelled;
    GameCenterMultiplayerManager.matchmakerFailedEvent += matchmakerFailedEvent;
    GameCenterMultiplayerManager.matchmakerFoundMatch += matchmakerFoundMatch;
    GameCenterMultiplayerManager.friendRequestControllerFinished += friendRequestControllerFinished;
    GameCenterMultiplayerManager.playerConnected += playerConnected;
    GameCenterMultiplayerManager.playerDisconnected += playerDisconnected;
    GameCenterMultiplayerManager.playerConnectionFailed += playerConnectionFailed;
  }
  
  /// <summary>
  /// Disconnects the current game (if playing) and searches for a new match
  /// <summary>
  /// <param name="playerCount">the number of players (two minimum)</param>
  public void StartMatchWithPlayers(int playerCount)
  {
    // Any running match is closed before a new search starts.
    if( _state != MultiplayerState.Disconnected ) {
      Disconnect();
    }
    
    //local vars
    _desiredPlayerCount = playerCount;
    _connectedPlayerCount = 0;
    _players.Clear();
    _state = MultiplayerState.Connecting;
    
    //ok, start it up
    LoadPlayerData(this.localPlayerId);
    // Min and max are equal, so matchmaking only yields exactly playerCount players.
    GameCenterMultiplayerBinding.findMatchProgrammaticallyWithMinMaxPlayers(playerCount, playerCount);
  }
  
  
  /// <summary>
  /// Disconnects any current game
  /// <summary>
  public void Disconnect()
  {
    if( _state != MultiplayerState.Disconnected ) {
      GameCenterMultiplayerBinding.disconnectFromMatch();
      _state = MultiplayerState.Disconnected;
    }
  }


  /// <summary>
  /// Loads player data for the specified playerId
  /// <summary>
  /// <params name="playerId">the player id to load</params>
  private void LoadPlayerData(string playerId)
  {
    GameCenterBinding.loadPlayerData(new string[]{playerId}, true, true);
  }

  
  /// <summary>
  /// Sends a message consisting of a player id, command, and optional data bytes to every player, including self
  /// <summary>
  /// <params name="message">the message object</params>
  public void BroadcastMessageToAllPeers(MultiplayerMessage message)
  {
    //convert the playerId, command, and data into a single byte array
    byte[] bytes = message.Serialize();
    Debug.Log("Broadcasting message: " + message.command + " = " + bytes.Length + " bytes");
    
    //send to all peers
    GameCenterMultiplayerBinding.sendRawMessageToAllPeers( this.GetType().ToString(), "ReceiveMessage", bytes, true );
    // Delivered locally too, so the sender handles its own messages through the same path.
    ReceiveMessage(bytes);
  }
  
  
  /// <summary>
  /// Called upon receipt of a MultiplayerMessage, broadcasts it in a notification
  /// </summary>
  /// <param name="bytes">the byte array containing the message data</params>
  public static void ReceiveMessage( byte[] bytes )
  {
    MultiplayerMessage message;
    try {
      message = MultiplayerMessage.Deserialize(bytes);
    }
    catch( System.ArgumentException e ) {
      Debug.Log("MultiplayerManager.ReceiveMessage: discarding malformed message: " + e.Message);
      return;
    }
    
    //broadcast that we received a message
    Messenger<MultiplayerMessage>.Broadcast("MultiplayerMessageReceived", message, MessengerMode.DONT_REQUIRE_LISTENER);
  }

  
  void Start () {
  }
  
  void OnDestroy() {
    Disconnect();
    GameCenterManager.playerDataLoaded -= playerDataLoaded;
    GameCenterManager.loadPlayerDataFailed -= loadPlayerDataFailed;
    GameCenterMultiplayerManager.matchmakerCancelled -= matchmakerCancelled;
    GameCenterMultiplayerManager.matchmakerFailedEvent -= matchmakerFailedEvent;
    GameCenterMultiplayerManager.matchmakerFoundMatch -= matchmakerFoundMatch;
    GameCenterMultiplayerManager.friendRequestControllerFinished -= friendRequestControllerFinished;
    GameCenterMultiplayerManager.playerConnected -= playerConnected;
    GameCenterMultiplayerManager.playerDisconnected -= playerDisconnected;
    GameCenterMultiplayerManager.playerConnectionFailed -= playerConnectionFailed;
  }
  
  
  /**
    CALLBACK METHODS
  **/
  void playerDataLoaded( List<GameCenterPlayer> players )
  {
    
    //called once profile data for players is loaded...note, for one given Player, this may called twice (once for alias, once at player index)
    string localPlayerId = this.localPlayerId;
    
    //create Player instances for each GameCenterPlayer
    for( int i = 0; i < players.Count; i++ ) {
      GameCenterPlayer gcPlayer = players[i];
      Debug.Log("MultiplayerManager.playerDataLoaded for: " + gcPlayer.alias);
      Player player = ScriptableObject.CreateInstance<Player>();
      player.playerId = gcPlayer.playerId;
      player.alias = gcPlayer.alias;
      player.isFriend = gcPlayer.isFriend;
      // Index is the list position at insertion, keeping GetPlayer(index) consistent.
      player.index = _players.Count;
      player.isLocal = player.playerId == localPlayerId;
      _players.Add( player );
      if( player.isLocal ) {
        _localPlayer = player;
      }
      Messenger<Player>.Broadcast("MultiplayerPlayerConnected", player, MessengerMode.DONT_REQUIRE_LISTENER);
    }
    
    _connectedPlayerCount = _players.Count;
    
    //if all players are connected, start the match
    if( _connectedPlayerCount >= _desiredPlayerCount ) {
      _state = MultiplayerState.Connected;
      
      Messenger.Broadcast("MultiplayerMatchReady", MessengerMode.DONT_REQUIRE_LISTENER);
    }
  }
  
  //observer
  void loadPlayerDataFailed( string error )
  {
    Debug.Log("MultiplayerManager.loadPlayerDataFailed: " + error);
    
    //kill that match, we can't load opponent data!
    GameCenterMultiplayerBinding.disconnectFromMatch();
    Messenger.Broadcast("MultiplayerMatchFailed", MessengerMode.DONT_REQUIRE_LISTENER);
  }
  
  //observer
  void matchmakerCancelled()
  {
    Debug.Log("MultiplayerManager.matchmakerCancelled: called.");
    Messenger.Broadcast("MultiplayerMatchCancelled", MessengerMode.DONT_REQUIRE_LISTENER);
  }


  //observer
  void matchmakerFailedEvent( string errorTxt )
  {
    Debug.Log("MultiplayerManager.matchmakerFailedEvent: " + errorTxt);
    Messenger.Broadcast("MultiplayerMatchFailed", MessengerMode.DONT_REQUIRE_LISTENER);
  }
  
  
  //observer
  void matchmakerFoundMatch( int playerCount )
  {
    Debug.Log("MultiplayerManager.matchmakerFoundMatch: " + playerCount);
    //tells us that a match has been found, but not loaded yet
  }
  
  
  //observer
  void friendRequestControllerFinished()
  {
    Debug.Log("MultiplayerManager.friendRequestControllerFinished: called.");
  }
  
  
  //observer
  void playerConnected( string playerId )
  {
    Debug.Log("MultiplayerManager.playerConnected: " + playerId);
    //called when a player that was not previously connected joins the game
    
    //we need to fetch the player data to know their details
    LoadPlayerData( playerId );
  }
  
  
  //observer
  void playerDisconnected( string playerId )
  {
    Debug.Log("MultiplayerManager.playerDisconnected: " + playerId);
    Player foundPlayer = null;
    foreach( Player player in _players ) {
      if( player.playerId == playerId ) {
        foundPlayer = player;
        break;
      }
    }
    
    // If no player with the id is known, listeners receive null.
    Messenger<Player>.Broadcast("MultiplayerPlayerDisconnected", foundPlayer, MessengerMode.DONT_REQUIRE_LISTENER);
  }
  
  
  //observer
  void playerConnectionFailed( string errorTxt )
  {
    Debug.Log("MultiplayerManager.playerConnectionFailed: " + errorTxt);
    Messenger<string>.Broadcast("MultiplayerPlayerConnectionFailed", errorTxt, MessengerMode.DONT_REQUIRE_LISTENER);
  }
}

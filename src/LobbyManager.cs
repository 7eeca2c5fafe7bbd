/*
 * Lobby scene controller. On start it listens for multiplayer notifications and asks the
 * multiplayer manager for a two-player match. The start button broadcasts a one-time PlayerReady
 * message carrying the local player id. Receiving any PlayerReady message, including the local
 * echo of one's own, moves the app into the game, selects multiplayer arcade mode and loads the
 * Match level. Connect and disconnect notifications are only logged.
 */
using UnityEngine;
using System.Collections;

/*
NOTIFICATIONS:
- MultiplayerPlayerConnected
- MultiplayerPlayerDisconnected
- MultiplayerMessageReceived
*/

public class LobbyManager : MonoBehaviour {

  /// <summary>
  /// Guards onStartButton so PlayerReady is sent at most once per lobby instance.
  /// </summary>
  private bool _playerReady = false;


  //MonoBehaviour methods
  void Start () {
    Debug.Log("LobbyManager.Start(): called.");
    
    // Requesting notifications.
    Messenger<Player>.AddListener("MultiplayerPlayerConnected", OnMultiplayerPlayerConnected);
    Messenger<Player>.AddListener("MultiplayerPlayerDisconnected", OnMultiplayerPlayerDisconnected);
    Messenger<MultiplayerMessage>.AddListener("MultiplayerMessageReceived", OnMultiplayerMessageReceived);
    // Called after the listeners are registered, so connection notifications raised by the match
    // search have a receiver.
    MultiplayerManager.instance.StartMatchWithPlayers(2);
    
  }
  
  
  //MonoBehaviour methods
  void OnDestroy () {
    Debug.Log("LobbyManager.OnDestroy(): called.");
    
    // Stopping to listen for notifications.
    Messenger<Player>.RemoveListener("MultiplayerPlayerConnected", OnMultiplayerPlayerConnected);
    Messenger<Player>.RemoveListener("MultiplayerPlayerDisconnected", OnMultiplayerPlayerDisconnected);
    Messenger<MultiplayerMessage>.RemoveListener("MultiplayerMessageReceived", OnMultiplayerMessageReceived);
  }
  
  
  //fn needed by the button to start game
  void onStartButton() {
    Debug.Log("LobbyManager.onStartButton(): called.");
    // Repeated presses after the first do nothing.
    if( !_playerReady ) {
      _playerReady = true;
      Hashtable data = new Hashtable();
      data.Add("playerId", MultiplayerManager.instance.localPlayerId);
      // The broadcast is also delivered locally, so this same object's
      // OnMultiplayerMessageReceived sees the message and loads the match.
      MultiplayerMessage.BroadcastMessageToAllPeers( "PlayerReady", MiniJSON.jsonEncode(data) );
    }
    
  }
  
  
  //notification callbacks
  void OnMultiplayerPlayerConnected(Player player) {
    Debug.Log("LobbyManager.onMultiplayerPlayerConnected(): called; alias = " + player.alias);
  }
  
  
  //notification callbacks
  void OnMultiplayerPlayerDisconnected(Player player) {
    Debug.Log("LobbyManager.onMultiplayerPlayerDisconnected(): called; alias = " + player.alias);
  }
  
  
  //notification callbacks
  void OnMultiplayerMessageReceived(MultiplayerMessage message) {
    // The sender id is not checked: a PlayerReady from any peer, or from self, triggers the level
    // load.
    if( message.command == "PlayerReady" ) {
      ApplicationState.currentUserLocationInApplication = userAppLocation.kUserIn_Game;
      PlayerData.instance.SetGameMode(SpectrumMode.MultiplayerArcade);
      Application.LoadLevel("Match");
    }
  }
}

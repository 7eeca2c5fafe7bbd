/*
 * Keeps the chat history for a multiplayer session and shows it in a text sprite, newest line
 * first. Incoming chat arrives as MultiplayerMessageReceived notifications with the ChatMessage
 * command and a JSON table as string payload. Player joins and leaves become bold system lines.
 * Outgoing text is packed into the same JSON table and broadcast to all peers. The sender's own
 * line is not added directly: the manager's broadcast also feeds the bytes back through
 * ReceiveMessage, so it returns by the same received-message path. Listeners are added in Start
 * and removed in OnDestroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/*
NOTIFICATIONS:
- MultiplayerPlayerConnected
- MultiplayerPlayerDisconnected
- MultiplayerMessageReceived
*/

public class ChatManager : MonoBehaviour {
  
  
  //member variables
  private bool _isTyping = false;
  /// <summary>
  /// Full history in arrival order; updateChatLog rebuilds the whole visible log from it on every
  /// addition.
  /// </summary>
  private List<ChatEntry> _chatEntries = new List<ChatEntry>();
  private UITextField _chatInput;
  private SpriteText _chatLog;
  private SpriteText _loading;
  private string _playerAlias;
  private string _playerId;
  
  private class ChatUser {
    public string playerAlias;
    public string playerId;
    public bool playerReady;
  }
  
  /// <summary>
  /// A bold entry is rendered as *text* without an alias; a normal entry is rendered as "alias:
  /// text".
  /// </summary>
  private class ChatEntry {
    public ChatUser user;
    public string text;
    public bool bold;
  }
  
  /*************************************/
  /* DEBUG CODE 
  */
  /*******************************/
  private void generateDebugChat() {
  }
  
  
  //properties
  public bool isTyping {
    get { return _isTyping; }
  }
  
  
  //MonoBehaviour methods
  void Awake () {
    // The scene must contain objects named ChatInput, ChatLog and LoadingText with these
    // components; Start and later calls use them without null checks.
    _chatInput = GameObject.Find("ChatInput").GetComponent<UITextField>();
    _chatLog = GameObject.Find("ChatLog").GetComponent<SpriteText>();
    _loading = GameObject.Find("LoadingText").GetComponent<SpriteText>();
  }
  void Start () {
    Debug.Log("ChatManager.Start(): called.");
    
    _playerAlias = MultiplayerManager.instance.localPlayerAlias;
    _playerId = MultiplayerManager.instance.localPlayerId;
    
    // Random.Range with ints excludes the upper bound, so the fallback alias runs from RandomName1
    // to RandomName998.
    if( _playerAlias == string.Empty ) {
      _playerAlias = "RandomName" + Random.Range(1,999);
    }
    
    // Requesting notifications.
    Messenger<Player>.AddListener("MultiplayerPlayerConnected", OnMultiplayerPlayerConnected);
    Messenger<Player>.AddListener("MultiplayerPlayerDisconnected", OnMultiplayerPlayerDisconnected);
    Messenger<MultiplayerMessage>.AddListener("MultiplayerMessageReceived", OnMultiplayerMessageReceived);
    
    // The loading text is hidden once listeners are in place.
    _loading.renderer.enabled = false;
    
    Enable();
  }
  
  
  //MonoBehaviour methods
  void OnDestroy () {
    Debug.Log("ChatManager.OnDestroy(): called.");
    
    // Stopping to listen for notifications.
    Messenger<Player>.RemoveListener("MultiplayerPlayerConnected", OnMultiplayerPlayerConnected);
    Messenger<Player>.RemoveListener("MultiplayerPlayerDisconnected", OnMultiplayerPlayerDisconnected);
    Messenger<MultiplayerMessage>.RemoveListener("MultiplayerMessageReceived", OnMultiplayerMessageReceived);
  }
  
  
  //notification callbacks
  void OnMultiplayerPlayerConnected(Player player) {
    addSystemMessage("Player " + player.alias + " has joined the game!");
  }
  
  
  //notification callbacks
  void OnMultiplayerPlayerDisconnected(Player player) {
    addSystemMessage("Player " + player.alias + " has left the game.");
  }
  
  
  //notification callbacks
  void OnMultiplayerMessageReceived(MultiplayerMessage message) {
    // Other commands on the same notification are ignored here, so lobby or game messages pass
    // through untouched.
    if( message.command == "ChatMessage" ) {
      // The keys read below must match the ones written in onChatInput, which fills playerId,
      // playerAlias and chatText.
      Hashtable data = (Hashtable)MiniJSON.jsonDecode(message.dataString);
      
      ChatEntry entry = new ChatEntry();
      entry.user = new ChatUser();
      entry.user.playerId = (string)data["playerId"];
      entry.user.playerAlias = (string)data["playerAlias"];
      entry.text = (string)data["chatText"];
      addChatEntry( entry );
    }
  }
  
  void addChatEntry( ChatEntry entry ) {
    _chatEntries.Add(entry);
    updateChatLog();
    Debug.Log("ChatManager.addChatEntry(): added 1 entry; total = " + _chatEntries.Count);
  }
  
  void updateChatLog() {
    _chatLog.Text = string.Empty;
    // Each entry is prepended, so the newest ends up on top: adding A then B gives "B\nA\n".
    foreach( ChatEntry entry in _chatEntries ) {
      if( entry.bold ) {
        _chatLog.Text = "*" + entry.text + "*\n" + _chatLog.Text;
      }
      else {
        _chatLog.Text = entry.user.playerAlias + ": " + entry.text + "\n" + _chatLog.Text;
      }
    }
  }
  
  /// <summary>
  /// The line is not added to _chatEntries here; it returns through OnMultiplayerMessageReceived
  /// because the broadcast is echoed locally.
  /// </summary>
  void onChatInput() {
    
    //Send a message.
    Hashtable data = new Hashtable();
    data.Add("playerId", _playerId);
    data.Add("playerAlias", _playerAlias);
    data.Add("chatText", _chatInput.text);
    MultiplayerMessage.BroadcastMessageToAllPeers( "ChatMessage", MiniJSON.jsonEncode(data) );
    _chatInput.Text = string.Empty;
    
  }
  
  /// <summary>
  /// System lines carry the user id -1 and the alias System, and are marked bold so updateChatLog
  /// drops the alias prefix.
  /// </summary>
  void addSystemMessage(string text) {
    ChatEntry entry = new ChatEntry();
    entry.text = text;
    entry.bold = true;
    entry.user = new ChatUser();
    entry.user.playerId = "-1";
    entry.user.playerAlias = "System";
    addChatEntry(entry);
  }
  
  /// <summary>
  /// Clears the input and the history; the visible log text is rebuilt only on the next
  /// addChatEntry.
  /// </summary>
  void Enable() {
    _chatInput.Text = string.Empty;
    _chatEntries.Clear();
  }
  
  void Disable() {
    _chatInput.Text = string.Empty;
    _chatEntries.Clear();
  }

}

/*
 * Fixed-size multiplayer message: sender id, command name, a typed payload and the compact byte
 * format used to send it between peers. The typed data properties write the raw payload and then
 * set the type tag. Their getters return a default unless the tag matches. Serialize packs only
 * the used bytes with one-byte length prefixes, and Deserialize checks every length against the
 * received array and the fixed buffers before filling a message. The static overloads build a
 * message for a command and an optional value, then hand it to the multiplayer manager for
 * sending.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using System.Text;

/// <summary>
/// Sequential layout with Pack = 1 and fixed array sizes gives the struct a fixed marshaled size,
/// apart from the compact Serialize format.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct MultiplayerMessage
{
  [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
  public char[] playerIdChars; //64 chars
  /// <summary>
  /// Count of valid characters in playerIdChars; the rest of the 64-slot array is padding.
  /// </summary>
  public int playerIdSize;
  [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
  public char[] commandChars; //32 chars
  public int commandSize;
  /// <summary>
  /// Tag telling the typed getters how to read dataBytes; only the matching getter returns a
  /// non-default value.
  /// </summary>
  public MultiplayerMessageDataType dataType;
  [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
  public byte[] dataBytes;  //512 bytes
  public int dataSize;
  

  
  /**** PROPERTIES ****/
  public string playerId
  {
    get { return playerIdSize > 0 ? new string( playerIdChars, 0, playerIdSize ) : string.Empty; }
    // Replaces the buffer with a fresh 64-slot array; a value longer than 64 chars makes CopyTo
    // throw, which is why Deserialize checks the length first.
    set {
      char[] chars = value.ToCharArray();
      playerIdChars = new char[64];
      playerIdSize = value.Length;
      chars.CopyTo(playerIdChars, 0);
    }
  }
  /// <summary>
  /// Looks up the sender by id in the manager's player list; null when no player with that id is
  /// known.
  /// </summary>
  public Player player
  {
    get { return MultiplayerManager.instance.GetPlayerWithId(playerId); }
  }
  public string command
  {
    get { return commandSize > 0 ? new string( commandChars, 0, commandSize ) : string.Empty; }
    set {
      char[] chars = value.ToCharArray();
      commandChars = new char[32];
      commandSize = value.Length;
      chars.CopyTo(commandChars, 0);
    }
  }
  public bool dataBool
  {
    get {
      bool val = false;
      if( dataType == MultiplayerMessageDataType.Boolean ) {
        byte[] data = this.data;
        if( data != null ) {
          val = System.BitConverter.ToBoolean( this.data, 0 );
        }
      }
      return val;
    }
    set {
      // Order matters: the data setter sets the type to Bytes, so the Boolean tag must be assigned
      // after it. The int, float and string setters follow the same order.
      this.data = System.BitConverter.GetBytes(value);
      this.dataType = MultiplayerMessageDataType.Boolean;
    }
  }
  public int dataInt
  {
    get {
      int val = 0;
      if( dataType == MultiplayerMessageDataType.Integer ) {
        byte[] data = this.data;
        if( data != null ) {
          val = System.BitConverter.ToInt32( this.data, 0 );
        }
      }
      return val;
    }
    set {
      this.data = System.BitConverter.GetBytes(value);
      this.dataType = MultiplayerMessageDataType.Integer;
    }
  }
  public float dataFloat
  {
    get {
      float val = 0;
      if( dataType == MultiplayerMessageDataType.Float ) {
        byte[] data = this.data;
        if( data != null ) {
          val = System.BitConverter.ToSingle( this.data, 0 );
        }
      }
      return val;
    }
    set {
      this.data = System.BitConverter.GetBytes(value);
      this.dataType = MultiplayerMessageDataType.Float;
    }
  }
  public string dataString
  {
    get {
      string val = string.Empty;
      if( dataType == MultiplayerMessageDataType.String ) {
        byte[] data = this.data;
        if( data != null ) {
          val = System.Text.Encoding.UTF8.GetString( this.data );
        }
      }
      return val;
    }
    set {
      this.data = System.Text.Encoding.UTF8.GetBytes(value);
      this.dataType = MultiplayerMessageDataType.String;
    }
  }
  public byte[] data
  {
    get {
      // An empty payload reads as null, and the typed getters then fall back to their defaults.
      if( dataSize == 0 ) {
        return null;
      }
      
      byte[] temp = new byte[dataSize];
      for( int i=0; i < dataSize; i++ ) {
        temp[i] = dataBytes[i];
      }
      return temp;
    }
    // Always allocates the full 512-byte buffer; a value longer than 512 bytes makes CopyTo throw.
    set {
      this.dataType = MultiplayerMessageDataType.Bytes;
      this.dataSize = value.Length;
      this.dataBytes = new byte[512];
      value.CopyTo(this.dataBytes, 0);
    }
  }
  
  
  /// <summary>
  /// Translates message contents into flat byte array for transmission, 
  /// format is: [Byte] [ID String] [Byte] [Command String] [Byte Data Type] [x Data Bytes]  
  /// <summary>
  public byte[] Serialize()
  {
    byte[] idBytes = System.Text.Encoding.UTF8.GetBytes(playerId);
    byte[] cmdBytes = System.Text.Encoding.UTF8.GetBytes(command);
    // Layout: id length, id bytes, command length, command bytes, type byte, payload. Example: id
    // "ab", command "Go", 4 data bytes give 2+2+4+3 = 11 bytes, with lengths at indices 0 and 3,
    // the type at 6 and the data at 7 to 10.
    int byteCount = idBytes.Length + cmdBytes.Length + dataSize + 3; //includes byte to mark length of strings
    byte[] bytes = new byte[byteCount];
    int offset = 0;
    // The pre-increment skips the slot for the length byte, which is filled in after the copies.
    System.Buffer.BlockCopy(idBytes, 0, bytes, ++offset, idBytes.Length);
    offset += idBytes.Length;
    System.Buffer.BlockCopy(cmdBytes, 0, bytes, ++offset, cmdBytes.Length);
    offset += cmdBytes.Length;
    if( dataSize > 0 ) {
      System.Buffer.BlockCopy(dataBytes, 0, bytes, ++offset, dataSize);
    }
    // Each length and the type are stored as a single byte.
    bytes[0] = (byte)idBytes.Length;
    bytes[idBytes.Length + 1] = (byte)cmdBytes.Length;
    bytes[idBytes.Length + cmdBytes.Length + 2] = (byte)dataType;
    return bytes;
  }
  
  
  /// <summary>
  /// Converts an array of bytes into a MultiplayerMessage struct.
  /// </summary>
  /// <param name="bytes">An array of bytes that was received via Game Center peer-to-peer messaging.</param>
  public static MultiplayerMessage Deserialize(byte[] bytes)
  {
    // The smallest valid message is three bytes: empty id, empty command and the type byte.
    if( bytes == null || bytes.Length < 3 ) {
      throw new System.ArgumentException("Message is too short.", "bytes");
    }
    
    MultiplayerMessage message = new MultiplayerMessage();
    //read the Game Center player id (to identify the sender)
    int idCount = bytes[0];
    // The id plus the three marker bytes must fit, so bytes[offset] below can be read.
    if( idCount + 3 > bytes.Length ) {
      throw new System.ArgumentException("Player id length exceeds message size.", "bytes");
    }
    string receivedPlayerId = System.Text.Encoding.UTF8.GetString(bytes, 1, idCount);
    // Checked in characters, not bytes, because the playerId setter copies characters into a
    // 64-slot array.
    if( receivedPlayerId.Length > 64 ) {
      throw new System.ArgumentException("Player id is too long.", "bytes");
    }
    message.playerId = receivedPlayerId;
    
    //read the command name
    int offset = idCount + 1;
    int cmdCount = bytes[offset];
    // Whatever remains after the two strings and the three marker bytes is payload; negative means
    // the command length overruns the array.
    int dataCount = bytes.Length - idCount - cmdCount - 3;
    if( dataCount < 0 ) {
      throw new System.ArgumentException("Command length exceeds message size.", "bytes");
    }
    if( dataCount > 512 ) {
      throw new System.ArgumentException("Message payload is too long.", "bytes");
    }
    string receivedCommand = System.Text.Encoding.UTF8.GetString(bytes, offset + 1, cmdCount);
    if( receivedCommand.Length > 32 ) {
      throw new System.ArgumentException("Command is too long.", "bytes");
    }
    message.command = receivedCommand;
    
    //now deal with the payload (if any)
    offset = offset + cmdCount + 1;
    if( dataCount > 0 ) {
      byte[] dataBytes = new byte[dataCount];
      System.Buffer.BlockCopy(bytes, offset + 1, dataBytes, 0, dataCount);
      message.data = dataBytes;
    }
    // Set after data, since the data setter overwrites the tag with Bytes.
    message.dataType = (MultiplayerMessageDataType)bytes[offset];
    
    //return the newly-minted message instance
    return message;
  }
  
  
  /****
    CLASS METHODS
  ****/

  /// <summary>
  /// Wraps multiplayer chain notification package up and sends it off to GameKit
  /// </summary>
  public static void BroadcastMessageToAllPeers(string command)
  {
    // The one-argument forms send as the manager's local player.
    BroadcastMessageToAllPeers(command, MultiplayerManager.instance.localPlayer);
  }
  public static void BroadcastMessageToAllPeers(string command, Player player)
  {
    MultiplayerMessage message = new MultiplayerMessage();
    message.playerId = player.playerId;
    message.command = command;
    // A command-only message: dataSize stays 0, so Serialize writes no payload.
    message.dataType = MultiplayerMessageDataType.Void;
    
    MultiplayerManager.instance.BroadcastMessageToAllPeers(message);
  }
  public static void BroadcastMessageToAllPeers(string command, bool val)
  {
    BroadcastMessageToAllPeers(command, val, MultiplayerManager.instance.localPlayer);
  }
  public static void BroadcastMessageToAllPeers(string command, bool val, Player player)
  {
    MultiplayerMessage message = new MultiplayerMessage();
    message.playerId = player.playerId;
    message.command = command;
    message.dataBool = val;
    
    MultiplayerManager.instance.BroadcastMessageToAllPeers(message);
  }
  public static void BroadcastMessageToAllPeers(string command, float val)
  {
    BroadcastMessageToAllPeers(command, val, MultiplayerManager.instance.localPlayer);
  }
  public static void BroadcastMessageToAllPeers(string command, float val, Player player)
  {
    MultiplayerMessage message = new MultiplayerMessage();
    message.playerId = player.playerId;
    message.command = command;
    message.dataFloat = val;
    
    MultiplayerManager.instance.BroadcastMessageToAllPeers(message);
  }
  public static void BroadcastMessageToAllPeers(string command, int val)
  {
    BroadcastMessageToAllPeers(command, val, MultiplayerManager.instance.localPlayer);
  }
  public static void BroadcastMessageToAllPeers(string command, int val, Player player)
  {
    MultiplayerMessage message = new MultiplayerMessage();
    message.playerId = player.playerId;
    message.command = command;
    message.dataInt = val;
    
    MultiplayerManager.instance.BroadcastMessageToAllPeers(message);
  }
  public static void BroadcastMessageToAllPeers(string command, string val)
  {
    BroadcastMessageToAllPeers(command, val, MultiplayerManager.instance.localPlayer);
  }
  public static void BroadcastMessageToAllPeers(string command, string val, Player player)
  {
    MultiplayerMessage message = new MultiplayerMessage();
    message.playerId = player.playerId;
    message.command = command;
    message.dataString = val;
    
    MultiplayerManager.instance.BroadcastMessageToAllPeers(message);
  }

}

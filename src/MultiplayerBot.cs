using UnityEngine;
using System.Collections;

/// <summary>
/// Test opponent that plays a fake random move every 3 seconds in multiplayer modes and broadcasts
/// it under the assigned player.
/// </summary>
public class MultiplayerBot : MonoBehaviour {
  
  private Player _player;
  private int _score;
  private float _lastScoredAt;
  
  public Player player {
    get { return _player; }
    set { _player = value; }
  }

  //init variables
  void Start () {
    _lastScoredAt = Time.time;
  }
  
  // Update is called once per frame
  void Update () {
    if( Spectrum.instance ) {
      switch( Spectrum.instance.mode ) {
        
        case SpectrumMode.MultiplayerArcade:
        case SpectrumMode.MultiplayerTreasure:
          // Moves are spaced by more than 3 seconds of game time.
          if( Time.time - _lastScoredAt > 3 ) {
            _lastScoredAt = Time.time;
            
            //create a random message and broadcast it from as if it were from this player
            //{playerId, chain: [{x,y},{x,y}], scoreChange, score, timeChange, time}
            
            int scoreChange = Random.Range(30, 1000);
            _score += scoreChange;
            TileSelection selection = new TileSelection();
            // The start cell is anywhere on the 8 by 10 grid the bot assumes.
            Coord lastCoord = new Coord(Random.Range(0,8), Random.Range(0,10));
            selection.AddCoord( lastCoord );
            while( true ) {
              int nSize = selection.length;
              // Chains are at least 3 long; after that each step ends the chain with 40% chance.
              if( nSize >= 3 && Random.value > 0.6f ) {
                break;
              }
              
              //pick a random valid neighbor
              int neighbor = Random.Range(0, 4);
              Coord nextCoord = new Coord( lastCoord );
              switch( neighbor ) {
                case 0:
                  nextCoord.y += 1;
                  break;
                  
                case 1:
                  nextCoord.y -= 1;
                  break;
                  
                case 2:
                  nextCoord.x -= 1;
                  break;
                  
                case 3:
                  nextCoord.x += 1;
                  break;
              }
              
              //must be in grid and not already selected for me to accept it!
              if( nextCoord.x < 0 || nextCoord.x >= 8 || nextCoord.y < 0 || nextCoord.y >= 10 || selection.ContainsCoord(nextCoord) ) {
                continue;
              }
              
              //add the point
              selection.AddCoord( nextCoord );
              lastCoord = nextCoord;
            }
            
            //send a message
            Hashtable data = new Hashtable();
            data.Add("chain", selection.toArrayList());
            data.Add("scoreChange", scoreChange);
            data.Add("score", _score);
            // A random time change in -5 to 14, since Random.Range excludes its int upper bound.
            data.Add("timeChange", Random.Range(-5, 15));
            data.Add("time", Spectrum.instance.matchTimeRemaining);
            data.Add("playerAlias", "Bot Man");
            data.Add("playerId", "bot");
            // player must be set before Update runs in these modes, since its playerId is read
            // when the message is built.
            MultiplayerMessage.BroadcastMessageToAllPeers( "MovePlayed", MiniJSON.jsonEncode(data), player );
          }
          break;
      }
    }
  }
}

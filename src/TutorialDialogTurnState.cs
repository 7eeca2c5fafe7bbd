/*
 * Tutorial turn state that lays out a fixed tile pattern and then hands control to the next
 * tutorial step. BuildGrid replaces every cell covered by the template: template tiles are
 * highlighted, and the other cells get random tiles that can't be selected. New tiles start above
 * the grid and fall into place. Advancing creates the next state, makes it the game's custom turn
 * state, starts it and destroys this one; with no next state the match ends.
 */
using UnityEngine;

public class TutorialDialogTurnState : CustomTurnState {

  public CustomTurnState nextTurnState;
  public TileGridTemplate gridTemplate;
  private bool _started = false;  
  
  void Start(){    
    // The flag keeps the analytics event to a single send per instance.
    if(!_started) {
      _started = true;
      if( AnalyticsManager.instance ) {
        // "(Clone)" is stripped so instances created by Instantiate report under the prefab's
        // name.
        AnalyticsManager.instance.send("FTUE_Funnel", "Play1", "Tutorial", 1, this.gameObject.name.Replace("(Clone)", string.Empty));
      }
    }
  }

  public override bool BuildGrid() {
    TileGrid grid = Spectrum.instance.grid;
    for( int y = 0; y < gridTemplate.height; y++ ) {
      for( int x = 0; x < gridTemplate.width; x++ ) {
        Tile tileInGrid = grid.GetTileAt(new Coord(x,y));
        if( tileInGrid ) {
          Spectrum.instance.DestroyTileInstantly( tileInGrid );
        }
        
        Tile tile = gridTemplate.GetTileAt(x, y);
        if( tile != null ) {
          tileInGrid = Spectrum.instance.CreateTile( tile.gameObject );
          tileInGrid.tutorialHighlight = true;
        } else {
          tileInGrid = Spectrum.instance.RandomTile();
          tileInGrid.selectable = false;
        }        
        // Tiles start above the grid, spaced two rows apart: with a grid 10 rows high, row 3
        // starts at row 16 before FallTile moves it to (x,3).
        tileInGrid.transform.position = grid.GetPositionForCoord(new Coord(x,y * 2 + grid.dimensions.y));
        Spectrum.instance.FallTile( tileInGrid, new Coord(x,y) );
      }
    }   
    return false;
  }

  void ShowNextTurnState() {
    if( nextTurnState != null ) {
      GameObject newTurnStateObject = Object.Instantiate( nextTurnState.gameObject, new Vector3(0,0,-50), Quaternion.identity ) as GameObject;
      Spectrum.instance.customTurnState = newTurnStateObject.GetComponent<CustomTurnState>();

      // The next state's object must carry a TutorialDialogTurnState, because beginState is called
      // on this component without a null check.
      TutorialDialogTurnState tutorialTurnState = newTurnStateObject.GetComponent<TutorialDialogTurnState>();
      tutorialTurnState.beginState();

      Object.Destroy( gameObject );
    }    
    else {
      // Without a next state the tutorial sequence ends the match.
      Spectrum.instance.EndMatch();
    }
  }

  //for turn state with no action required (like a dialog saying you lost a turn)
  public override void UpdateTurnState() {
    ShowNextTurnState();
    // Set after the new state is installed so the game goes back to tile selection under it.
    Spectrum.instance.turnState = TurnState.Selecting;
    //make it so we move on to the next thing          
  }

  public void Tapped() {
    ShowNextTurnState();
  }
}

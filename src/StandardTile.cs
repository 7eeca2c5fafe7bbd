/*
 * The ordinary chain tile. Each one adds 1 to chain length and sets the chain color to its own
 * color. Its position in a long enough chain turns it into a chain bomb: it marks a square of
 * neighbors while selected and destroys them when it is destroyed. Every destruction broadcasts
 * tileScore under the "Score" key for TurnCounter to accumulate.
 */
using UnityEngine;

public class StandardTile : BehaviorTile {
	/// <summary>
	/// The bomb radius this tile reached during the current selection. It is 0 when the tile is not
	/// a chain bomb.
	/// </summary>
	int _destroySize;
	
	public override void Awake()
	{
		base.Awake();
		gameObject.SetActive(true);
	}
	
	public override int AffectChainLength(int chainLength)
	{
		return chainLength + 1;
	}
	
	public override Color AffectChainColor(Color chainColor)
	{
		return this.color;
	}
	
	public override void ClearTileSelection()
	{
		base.ClearTileSelection();
		_destroySize = 0;
	}
	
	public override void UpdateTileSelection(TileSelection selection)
	{
		base.UpdateTileSelection(selection);
		int i = selection.IndexOfTile(this);
		// Radius grows with chain position, e.g. with chainBombLength 3 the tile at index 5 gets
		// (5+1)/3 = 2. Without chainBombRadiusIncrease the radius is capped at 1.
		int destroySize = (i + 1) / SpectrumGlobalRules.instance.chainBombLength;
		if(!SpectrumGlobalRules.instance.chainBombRadiusIncrease && destroySize > 1)
			destroySize = 1;
		
		// The radius only grows within a selection, so neighbors are re-marked only when the
		// radius increases. ClearTileSelection resets it to 0.
		if (destroySize > _destroySize) {
			_destroySize = destroySize;
			
			for (int x = -_destroySize; x <= _destroySize; x++) {
				for (int y = -_destroySize; y <= _destroySize; y++) {
					if (x != 0 || y != 0) {
						TargetTileAt(new Coord(coord.x + x, coord.y + y));
					}
				}
			}
		}
	}
	
	public override void TileDestroyed()
	{
		base.TileDestroyed();
		
		// Destroys the same square that was marked during selection, minus the center.
		if(_destroySize > 0) {
			for(int x = -_destroySize; x <= _destroySize; x++) {
				for(int y = -_destroySize; y <= _destroySize; y++) {
					if(x != 0 || y != 0) {
						Spectrum.instance.DestroyTileAt(new Coord(coord.x + x, coord.y + y));
					}
				}
			}
		}
		
		// TurnCounter receives this through its "AddTurnCount" listener and adds it to the "Score"
		// total.
		Messenger<string, float>.Broadcast("AddTurnCount", "Score", SpectrumGlobalRules.instance.tileScore);
	}
}

/*
 * A wildcard tile. It resets the chain color to white, which TileSelection.ValidAddition treats as
 * accepting any color, and it plays a sound when selected.
 */
using UnityEngine;

public class PrismTile : Tile
{
	public override void Awake()
	{
		base.Awake();
	}
	
	public override Color AffectChainColor(Color chainColor)
	{
		return Color.white;
	}

	public override void UpdateTileSelection(TileSelection selection)
	{
		base.UpdateTileSelection(selection);
		AudioManager.Play("select_prism");
	}
}

/*
 * When destroyed, plays a bonus sound and multiplies the score by multiplier, which defaults to 2.
 */
using UnityEngine;

public class MultiplierTile : Tile
{
	public MultiplierTileType mode;
	public float multiplier = 2.0f;
	
	public override void Awake()
	{
		base.Awake();
	}
	
	public override void TileDestroyed()
	{
		base.TileDestroyed();
		AudioManager.Play("double_bonus");
		Spectrum.instance.MultiplyScore(multiplier);
	}
}

/*
 * Makes a tile that can never be selected and whose properties mark it NonEdible and
 * NonInfectible.
 */
using UnityEngine;

public class BlockTile : Tile
{
	public override void Awake()
	{
		base.Awake();
		_properties.SetBool("NonEdible", true);
		_properties.SetBool("NonInfectible", true);
	}
	
	public override bool selectable
	{
		get {
			return false;
		}
	}
}

/*
 * A coin tile. Selecting it plays a sound. When it is destroyed it adds coinValue × the global
 * coinReward coins, e.g. 1 × 5 = 5.
 */
using UnityEngine;

public class CoinTile : Tile
{
	public int coinValue = 1;
	
	public override void Awake()
	{
		base.Awake();
	}
	
	public override void TileDestroyed()
	{
		base.TileDestroyed();
		AudioManager.Play("coin_collected");
		Spectrum.instance.AddCoins(coinValue * SpectrumGlobalRules.instance.coinReward);
	}
	
	public override void UpdateTileSelection(TileSelection selection)
	{
		base.UpdateTileSelection(selection);
		AudioManager.Play("select_coin");
	}
}

using UnityEngine;

namespace com.drabetec.spectrum.strategy.bombtilecreation
{
	/// <summary>
	/// A long enough chain leaves an uber bomb tile (the uber bomb boost).
	/// </summary>
	public class UberBombTileCreationForChainStrategy : BombTileCreationForChainStrategy
	{
		public UberBombTileCreationForChainStrategy(Spectrum game, GameObject tileUpgradePrefab)
			: base(game, tileUpgradePrefab)
		{
			// The chain length of the rules' chain bombs.
			bonusTileSelectionLength = SpectrumGlobalRules.instance.chainBombLength;
		}

		public override bool CanRun(int selectionIndex)
		{
			return IsBombTile(selectionIndex);
		}

		public override void Run(int selectionIndex)
		{
			UpgradeTile(selectionIndex, TileType.UberBomb);
		}
	}
}

using UnityEngine;

namespace com.drabetec.spectrum.strategy.bombtilecreation
{
	/// <summary>
	/// A long enough chain leaves a neighbour-destroying bomb tile.
	/// </summary>
	public class NeighborBombTileCreationForChainStrategy : BombTileCreationForChainStrategy
	{
		public NeighborBombTileCreationForChainStrategy(Spectrum game, GameObject tileUpgradePrefab)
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
			UpgradeTile(selectionIndex, TileType.DestroyNeighbors);
		}
	}
}

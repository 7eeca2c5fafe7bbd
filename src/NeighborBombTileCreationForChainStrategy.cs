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
			// TODO(#4) set bonusTileSelectionLength.
		}

		public override bool CanRun(int selectionIndex)
		{
			// TODO(#4)
			throw new System.NotImplementedException();
		}

		public override void Run(int selectionIndex)
		{
			// TODO(#4)
			throw new System.NotImplementedException();
		}
	}
}

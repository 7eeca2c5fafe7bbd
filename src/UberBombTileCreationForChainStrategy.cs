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

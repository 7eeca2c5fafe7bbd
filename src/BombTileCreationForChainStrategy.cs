using UnityEngine;

namespace com.drabetec.spectrum.strategy.bombtilecreation
{
	/// <summary>
	/// Decides, per tile of a finished chain, whether the tile becomes a bomb tile instead of
	/// being destroyed. Spectrum sets selection, then for each index calls Run when CanRun.
	/// </summary>
	public abstract class BombTileCreationForChainStrategy
	{
		/// <summary>
		/// The chain length at which a bomb will be made (Spectrum plays a cue on reaching it).
		/// </summary>
		public int bonusTileSelectionLength;
		public TileSelection selection;

		protected Spectrum		_game;
		protected GameObject	_tileUpgradePrefab;

		protected BombTileCreationForChainStrategy()
		{
		}

		protected BombTileCreationForChainStrategy(Spectrum game, GameObject tileUpgradePrefab)
		{
			_game = game;
			_tileUpgradePrefab = tileUpgradePrefab;
		}

		public abstract bool CanRun(int selectionIndex);
		public abstract void Run(int selectionIndex);
	}
}

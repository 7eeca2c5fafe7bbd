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

		/// <summary>
		/// True for the chain's last tile once the chain reaches bonusTileSelectionLength.
		/// </summary>
		protected bool IsBombTile(int selectionIndex)
		{
			return bonusTileSelectionLength > 0 && selection.length >= bonusTileSelectionLength
				&& selectionIndex == selection.length - 1;
		}

		/// <summary>
		/// Destroys the chain tile as usual and drops a bomb tile of the given type into its cell,
		/// with the upgrade effect following the bomb while it falls.
		/// </summary>
		protected void UpgradeTile(int selectionIndex, TileType bombType)
		{
			Tile tile = selection.GetTile(selectionIndex);
			Coord coord = tile.coord;
			Vector3 position = tile.transform.position;
			_game.DestroyTile(tile);

			Tile bomb = _game.CreateTile(_game.boardGenerator.GetTilePrefab(bombType));
			bomb.transform.position = position;
			GameObject effect = ObjectPoolController.Instantiate(_tileUpgradePrefab, position, Quaternion.identity);
			bomb.tileFallingObserver = new CreateBombTileFallingObserver(bomb, effect);
			_game.FallTile(bomb, coord);
		}
	}
}

using System.Collections.Generic;
using AssemblyCSharp;
using UnityEngine;

namespace com.drabetec.spectrum.spectrum_game_commands
{
	/// <summary>
	/// The colour bomb boost: destroys the tiles of one colour, with its effect shown at the
	/// position set by setEffectPosition.
	/// </summary>
	public class ColorBombSpectrumGameCommand : SpectrumGameCommand
	{
		protected Vector3 _effectPosition;

		public ColorBombSpectrumGameCommand()
		{
		}

		public void setEffectPosition(Vector3 position)
		{
			_effectPosition = position;
		}

		// Inherited methods ---------------------------------
		/// <summary>
		/// Takes the colour with the most tiles on the board, destroys those tiles and refills the
		/// board; it finishes in begin.
		/// </summary>
		public override void begin()
		{
			base.begin();

			Tile[] tiles = _game.grid.GetAllTiles();
			Dictionary<TileType, int> counts = new Dictionary<TileType, int>();
			TileType colour = TileType.Null;
			foreach (Tile tile in tiles)
			{
				if (tile == null || tile.type < TileType.Red || tile.type > TileType.Magenta)
					continue;
				int count;
				counts.TryGetValue(tile.type, out count);
				counts[tile.type] = ++count;
				if (colour == TileType.Null || count > counts[colour])
					colour = tile.type;
			}

			_game.playEffectPrefab("Boosts/Color Bomb Effect", _effectPosition);

			foreach (Tile tile in tiles)
			{
				if (tile != null && tile.type == colour)
					_game.DestroyTile(tile);
			}
			_game.FallTiles();

			_complete = true;
		}
	}
}

/*
 * Rearranges every board tile in one step. It settles falling tiles, sorts all tiles by type,
 * spreads uber tiles among the type groups, then refills the grid column by column. begin runs
 * this on the game instance and completes at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AssemblyCSharp
{
	public class ShuffleSpectrumGameCommand : SpectrumGameCommand
	{
		public ShuffleSpectrumGameCommand (){}

		private void sortTiles(Spectrum game)
		{
			if( game.fallingTiles.Count >= 1 )
			{
				float at = game.fallAt;
				// Zeroing fallAt for this one call lets HandleFallingTiles settle pending falls
				// now; the old value is put back afterwards.
				game.fallAt = 0f;
				game.HandleFallingTiles(true);
				game.fallAt = at;
			}

			Tile[] tiles = game.grid.GetAllTiles();
			List<Tile> tilesList = new List<Tile>( game.grid.dimensions.x * game.grid.dimensions.y );
			int tilesCount = game.grid.dimensions.x * game.grid.dimensions.y;

			for( int i = 0; i < tilesCount; i ++ )
			{
				tilesList.Add( tiles[i] );
			}

			tilesList.Sort( delegate(Tile i1, Tile i2) 
			                { return i1.type.CompareTo(i2.type); } 
			);

			// Ubers
			List<Tile> ubers = new List<Tile> ();

			// Locations to be swapped
			List<int> swaps = new List<int> ();

			TileType backupTileType = TileType.Null;

			// Walking from the end records the highest index of each normal type group; types
			// after BOMB_ALL_VERTICAL are pulled out as ubers.
			for( int i = tilesCount - 1; i >= 0; i-- )
			{
				Tile t = tilesList[i];
				if( t.type > TileType.BOMB_ALL_VERTICAL )
				{
					ubers.Add( t );
					continue;
				}
				if ( t.type != backupTileType )
				{
					backupTileType = t.type;
					swaps.Add( i );
				}
			}

			while( swaps.Count > 0 && ubers.Count > 0 )
			{
				Tile t1 = ubers[0];
				// Each uber goes just after the last tile of a type group, and the clamp keeps the
				// index inside the list.
				int location = Mathf.Min( swaps[0]+1, tilesList.Count-1 );
				tilesList.Remove(t1);
				tilesList.Insert(location, t1);
				
				ubers.RemoveAt(0);
				swaps.RemoveAt(0);
			}

			while( ubers.Count > 0 )
			{
				Tile t = ubers[0];
				tilesList.Remove(t);
				// Ubers left over once the groups run out go to random spots; the int Random.Range
				// excludes its upper bound, so the final slot is never picked.
				tilesList.Insert(UnityEngine.Random.Range(0, tilesList.Count-1), t);
				ubers.Remove(t);
			}

			// For right-to-left columns
			bool right = false;

			for( int x = 0; x < game.grid.dimensions.x; x++ )
			{
				for( int y = 0; y < game.grid.dimensions.y; y++ )
				{
					// Odd columns are read in reverse, so the sorted order snakes up one column
					// and down the next, and list neighbours stay adjacent at the column ends.
					int yCoord = right ? game.grid.dimensions.y - 1 - y : y;

					Tile t = tilesList[ (x*game.grid.dimensions.y) + yCoord ];
					game.FallTile( t, new Coord(x, y));
				}

				// Switch for next column
				right = !right;
			}
		}

		// Inherited methods ---------------------------------
		public override void begin ()
		{
			base.begin ();
			sortTiles(Spectrum.instance);

			_complete = true;
		}
	}
}

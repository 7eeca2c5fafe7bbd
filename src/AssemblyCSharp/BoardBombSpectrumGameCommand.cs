using UnityEngine;

namespace AssemblyCSharp
{
	/// <summary>
	/// The mega bomb: clears the whole board. MegaBombTile runs it with a single execute() and no
	/// initializeWith, so it works on Spectrum.instance.
	/// </summary>
	public class BoardBombSpectrumGameCommand : SpectrumGameCommand
	{
		public BoardBombSpectrumGameCommand ()
		{
		}

		// Inherited methods ---------------------------------
		/// <summary>
		/// Destroys every tile still in play, each scored and set off as in a chain; the caller
		/// refills the board.
		/// </summary>
		public override void execute ()
		{
			Spectrum game = Spectrum.instance;
			foreach (Tile tile in game.grid.GetAllTiles())
			{
				game.DestroyTile(tile);
			}
			_complete = true;
		}
	}
}

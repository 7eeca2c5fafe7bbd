/*
 * Runs its base class's real-time countdown, and can also end once the player has built a
 * selection of three or more tiles and then stops building it.
 */
using UnityEngine;

namespace AssemblyCSharp
{
	public class IdleSpectrumGameCommand : PauseSpectrumGameCommand
	{
		private bool _isSelecting;
	
		public IdleSpectrumGameCommand ()
		{
		}
	
		public override void begin ()
		{
			base.begin ();
			_isSelecting = false;
		}
	
		// Inherited methods ---------------------------------
		public override void execute ()
		{
			base.execute ();
			if(_game.isBuildingSelection && _game._currentSelection.length >= 3)
			{
				_isSelecting = true;
			}
			else if(_isSelecting)
			{
				_complete = true;
			}
		}
	}
}

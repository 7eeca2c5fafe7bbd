/*
 * A bomb tile that plays the bomb sound when selected. When destroyed, it executes a board-bomb
 * command immediately. It then adds a stepped slow-time command, initialized with
 * Spectrum.instance, to Spectrum's active commands.
 */
using UnityEngine;

public class MegaBombTile : BehaviorTile
{
	public override void UpdateTileSelection(TileSelection selection)
	{
		base.UpdateTileSelection(selection);
		AudioManager.Play("select_bomb");
	}
	
	public override void TileDestroyed()
	{
		base.TileDestroyed();
		
		AssemblyCSharp.BoardBombSpectrumGameCommand boardBombCommand = new AssemblyCSharp.BoardBombSpectrumGameCommand ();
		boardBombCommand.execute();

		SteppedSlowTimeSpectrumGameCommand slowMoCommand = new SteppedSlowTimeSpectrumGameCommand();
		slowMoCommand.initializeWith(Spectrum.instance);
		Spectrum.instance.activeCommands.addCommand(slowMoCommand);
	}
}

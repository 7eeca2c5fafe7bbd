/*
 * Turns a boost type into a GameBoostObject. The switch picks and sets up a game command, and the
 * freeze and slow motion commands get a full-screen effect found by name in the scene. The command
 * is then bound to the game and wrapped with the boost type and a single execution.
 */
using com.drabetec.spectrum.spectrum_game_commands;
using UnityEngine;

namespace AssemblyCSharp
{
	/// <summary>
	/// Builds the GameBoostObject for a boost type.
	/// </summary>
	public class GameBoostObjectBuilder
	{
		// Each boost fires once a round.
		private const int executions = 1;
		private const float pauseTime = 5f;

		public GameBoostObjectBuilder ()
		{
		}

		public GameBoostObject buildObjectForType(GameBoostTypes gameBoostType, BoostTypes boostType, Spectrum game)
		{
			SpectrumGameCommand command = null;
			switch (gameBoostType)
			{
			case GameBoostTypes.kGAMEBOOST_PAUSE:
				// The freeze stops the clock for a few seconds of real time.
				PauseSpectrumGameCommand pause = new PauseSpectrumGameCommand();
				pause.setTimeScale(0f);
				pause.setTimeLimit(pauseTime);
				pause.setBoostEffect(findEffect("Freeze Effect"));
				command = pause;
				break;
			case GameBoostTypes.kGAMEBOOST_SLOWMOTION:
				SlowTimeSpectrumGameCommand slowTime = new SlowTimeSpectrumGameCommand();
				slowTime.setBoostEffect(findEffect("Slow Motion Effect"));
				command = slowTime;
				break;
			case GameBoostTypes.kGAMEBOOST_COLORBOMB:
				command = new ColorBombSpectrumGameCommand();
				break;
			case GameBoostTypes.kGAMEBOOST_SHUFFLE:
				command = new ShuffleSpectrumGameCommand();
				break;
			}
			// ActiveSpectrumCommands.addCommand takes commands already given their game, so
			// initializeWith runs here.
			command.initializeWith(game);
			return new GameBoostObject(boostType, command, game, executions);
		}

		private FullScreenBoostEffect findEffect(string name)
		{
			// GameObject.Find sees only active objects, so a missing or inactive effect leaves the
			// command with a null effect.
			GameObject effect = GameObject.Find(name);
			return effect ? effect.GetComponent<FullScreenBoostEffect>() : null;
		}
	}
}

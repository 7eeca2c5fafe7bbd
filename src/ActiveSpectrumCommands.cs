using System.Collections.Generic;
using AssemblyCSharp;

namespace com.drabetec.spectrum.spectrum_game_commands
{
	/// <summary>
	/// The game commands running during a round; Spectrum updates them every frame.
	/// </summary>
	public class ActiveSpectrumCommands
	{
		private List<SpectrumGameCommand> _commands = new List<SpectrumGameCommand>();

		public ActiveSpectrumCommands()
		{
		}

		/// <summary>
		/// Takes a command already given its game (initializeWith).
		/// </summary>
		public void addCommand(SpectrumGameCommand command)
		{
			command.begin();
			_commands.Add(command);
		}

		/// <summary>
		/// Executes each command; a completed one is ended and dropped.
		/// </summary>
		public void update()
		{
			foreach (SpectrumGameCommand command in _commands.ToArray()) {
				command.execute();
				if (command.isComplete()) {
					command.end();
					_commands.Remove(command);
				}
			}
		}
	}
}

using AssemblyCSharp;

namespace com.drabetec.spectrum.spectrum_game_commands
{
	/// <summary>
	/// The game commands running during a round; Spectrum updates them every frame.
	/// </summary>
	public class ActiveSpectrumCommands
	{
		public ActiveSpectrumCommands()
		{
		}

		/// <summary>
		/// Takes a command already given its game (initializeWith).
		/// </summary>
		public void addCommand(SpectrumGameCommand command)
		{
			// TODO(#4)
			throw new System.NotImplementedException();
		}

		public void update()
		{
			// TODO(#4)
			throw new System.NotImplementedException();
		}
	}
}

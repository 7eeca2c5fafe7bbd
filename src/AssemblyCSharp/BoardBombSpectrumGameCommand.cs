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
		public override void execute ()
		{
			// TODO(#4)
			throw new System.NotImplementedException();
		}
	}
}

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
		public override void begin()
		{
			// TODO(#6)
			throw new System.NotImplementedException();
		}
	}
}

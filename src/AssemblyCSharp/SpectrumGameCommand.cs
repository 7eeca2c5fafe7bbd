/*
 * Base boost command. initializeWith sets the game, begin starts the command, execute is called
 * until isComplete is true, end marks it complete, and shelf reports whether the command handled a
 * boost type.
 */
using UnityEngine;

namespace AssemblyCSharp
{
	public class SpectrumGameCommand
	{
		protected Spectrum	_game;
		protected bool		_complete;
	
		public SpectrumGameCommand ()
		{
		}
	
		public virtual void initializeWith(Spectrum game)
		{
			_game = game;
			_complete = false;
		}
	
		public bool isComplete()
		{
			return _complete;
		}
	
		public virtual void begin(){}
		public virtual void execute(){}
		public virtual void end()
		{
			_complete = true;
		}
	
		public virtual bool shelf(BoostTypes type)
		{
			return false;
		}
	}
}

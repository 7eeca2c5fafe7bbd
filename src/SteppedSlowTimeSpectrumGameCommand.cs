/*
 * Runs three slow-time steps in order: 0.8 for 0.2 s, 0.6 for 0.2 s, then 0.45 for 1.6 s. It
 * finishes when the last one completes.
 */
using System.Collections.Generic;
using UnityEngine;

public class SteppedSlowTimeSpectrumGameCommand : AssemblyCSharp.SpectrumGameCommand
{
	private List<AssemblyCSharp.SpectrumGameCommand> _commands;

	public SteppedSlowTimeSpectrumGameCommand ()
	{
		_commands = new List<AssemblyCSharp.SpectrumGameCommand>();
	}

	private void addSlowTimeCommand(float timeMultiplier, float timeLimit)
	{
		AssemblyCSharp.SlowTimeSpectrumGameCommand slowTimeFunction = new AssemblyCSharp.SlowTimeSpectrumGameCommand();
		slowTimeFunction.initializeWith(_game );
		slowTimeFunction.timeFactor = timeMultiplier;
		slowTimeFunction.timeLimit = timeLimit;
		
		_commands.Add(slowTimeFunction);
	}
	
	
	public override void begin ()
	{
		base.begin ();
		addSlowTimeCommand (0.80f, 0.2f);
		addSlowTimeCommand (0.6f, 0.2f);
		addSlowTimeCommand (0.45f, 1.6f);

		_commands[0].begin();
	}
	
	public override void execute ()
	{
		AssemblyCSharp.SpectrumGameCommand command = _commands[0];
		command.execute();
		if (command.isComplete())
		{
			// Each step ends before the next begins, which restores the normal time scale, physics
			// step and fall values. The next step therefore saves and scales the originals, not
			// the previous step's values.
			command.end();
			
			_commands.Remove(command);
			_complete = _commands.Count == 0;
			if(!_complete)
			{
				_commands[0].begin();
			}
		}
	}
	
	public override void end ()
	{
		base.end ();
		_commands.Clear();
	}
}

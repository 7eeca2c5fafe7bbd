/// <summary>
/// A boost in play: wraps the SpectrumGameCommand that does its work, and is fired, updated and
/// stopped by GameBoostObjectManager.
/// </summary>
public class GameBoostObject
{
	private BoostTypes _type;
	private AssemblyCSharp.SpectrumGameCommand _command;
	private Spectrum _game;
	private int _executionsLeft;
	private bool _running;

	public GameBoostObject(BoostTypes type, AssemblyCSharp.SpectrumGameCommand command, Spectrum game, int executions)
	{
		_type = type;
		_command = command;
		_game = game;
		_executionsLeft = executions;
		_running = false;
	}

	public BoostTypes getType()
	{
		return _type;
	}

	public AssemblyCSharp.SpectrumGameCommand getCommand()
	{
		return _command;
	}

	public void fire()
	{
		_executionsLeft--;
		_running = true;
		_command.initializeWith(_game);
		_command.begin();
	}

	/// <summary>
	/// True while the boost is still running.
	/// </summary>
	public bool update()
	{
		if (!_running)
			return false;

		_command.execute();
		if (_command.isComplete())
		{
			_running = false;
			_command.end();
		}
		return _running;
	}

	public void stop()
	{
		if (_running)
		{
			_running = false;
			_command.end();
		}
	}

	public bool isInUse()
	{
		return _running;
	}

	/// <summary>
	/// True when the boost has no uses left.
	/// </summary>
	public bool finishedAllExecutions()
	{
		return _executionsLeft <= 0;
	}
}

/// <summary>
/// A boost in play: wraps the SpectrumGameCommand that does its work, and is fired, updated and
/// stopped by GameBoostObjectManager.
/// </summary>
public class GameBoostObject
{
	public BoostTypes getType()
	{
		// TODO(#6)
		throw new System.NotImplementedException();
	}

	public AssemblyCSharp.SpectrumGameCommand getCommand()
	{
		// TODO(#6)
		throw new System.NotImplementedException();
	}

	public void fire()
	{
		// TODO(#6)
		throw new System.NotImplementedException();
	}

	/// <summary>
	/// True while the boost is still running.
	/// </summary>
	public bool update()
	{
		// TODO(#6)
		throw new System.NotImplementedException();
	}

	public void stop()
	{
		// TODO(#6)
		throw new System.NotImplementedException();
	}

	public bool isInUse()
	{
		// TODO(#6)
		throw new System.NotImplementedException();
	}

	/// <summary>
	/// True when the boost has no uses left.
	/// </summary>
	public bool finishedAllExecutions()
	{
		// TODO(#6)
		throw new System.NotImplementedException();
	}
}

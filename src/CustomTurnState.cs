using UnityEngine;

/// <summary>
/// A scripted turn controller (the tutorial steps derive from it). In the scripted modes Spectrum
/// asks it to build the grid, for the state each turn starts in, and to update after a chain.
/// </summary>
public class CustomTurnState : MonoBehaviour
{
	/// <summary>
	/// Fills the grid for this step; Spectrum ignores the result.
	/// </summary>
	public virtual bool BuildGrid()
	{
		// TODO(#4)
		throw new System.NotImplementedException();
	}

	/// <summary>
	/// Called by Spectrum after a chain of the minimum length is made.
	/// </summary>
	public virtual void UpdateTurnState()
	{
		// TODO(#4)
		throw new System.NotImplementedException();
	}

	/// <summary>
	/// The state each turn starts in while this step is active.
	/// </summary>
	public virtual TurnState getStartTurnState()
	{
		// TODO(#4)
		throw new System.NotImplementedException();
	}

	/// <summary>
	/// Called when this step takes over from the previous one; steps that need set-up override it.
	/// </summary>
	public virtual void beginState()
	{
	}
}

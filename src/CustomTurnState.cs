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
		// A plain step lays out nothing; Spectrum's FallTiles fills the board.
		return false;
	}

	/// <summary>
	/// Called by Spectrum after a chain of the minimum length is made.
	/// </summary>
	public virtual void UpdateTurnState()
	{
		// A plain step scores the chain as a normal turn does.
		Spectrum.instance.turnState = TurnState.Finished;
	}

	/// <summary>
	/// The state each turn starts in while this step is active.
	/// </summary>
	public virtual TurnState getStartTurnState()
	{
		return TurnState.Selecting;
	}

	/// <summary>
	/// Called when this step takes over from the previous one: lays out the step's grid; steps
	/// that need more set-up override it and call this first.
	/// </summary>
	public virtual void beginState()
	{
		BuildGrid();
	}
}

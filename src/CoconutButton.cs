using System;
using UnityEngine;

/// <summary>
/// One coconut on the completion screen; the player taps it to reveal the bonus item behind it.
/// </summary>
public class CoconutButton : MonoBehaviour
{
	/// <summary>
	/// Position among the completion screen's coconuts; indexes its bonus items.
	/// </summary>
	public int index;

	// TODO(#5) raised when the coconut is tapped.
	public event Action<CoconutButton> coconutPressed;

	public void Init(BonusItem item)
	{
		// TODO(#5)
		throw new NotImplementedException();
	}

	public void OpenCoconut()
	{
		// TODO(#5)
		throw new NotImplementedException();
	}

	public void ResetAnimation()
	{
		// TODO(#5)
		throw new NotImplementedException();
	}
}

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

	/// <summary>
	/// Raised when the coconut is tapped while still closed.
	/// </summary>
	public event Action<CoconutButton> coconutPressed;

	private BonusItem _item;
	private bool _opened;

	public void Init(BonusItem item)
	{
		_item = item;
		_opened = false;
	}

	/// <summary>
	/// Called by the coconut's button.
	/// </summary>
	public void OnButtonPressed()
	{
		if (!_opened && coconutPressed != null)
		{
			coconutPressed(this);
		}
	}

	/// <summary>
	/// Puts the bonus item where the coconut is and awards it.
	/// </summary>
	public void OpenCoconut()
	{
		_opened = true;
		_item.transform.position = transform.position;
		_item.PlayAudio();
		_item.AwardBonus();
	}

	/// <summary>
	/// Shows the coconut closed again, replaying its appear animation when it has one.
	/// </summary>
	public void ResetAnimation()
	{
		_opened = false;
		if (gameObject.animation != null)
		{
			gameObject.animation.Play();
		}
	}
}

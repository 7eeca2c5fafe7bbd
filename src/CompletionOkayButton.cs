using System;
using UnityEngine;

/// <summary>
/// The continue button of the completion screen.
/// </summary>
public class CompletionOkayButton : MonoBehaviour
{
	/// <summary>
	/// Raised when the button is clicked.
	/// </summary>
	public event Action OnButtonClicked;

	/// <summary>
	/// Called by the button.
	/// </summary>
	public void OnButtonPressed()
	{
		if (OnButtonClicked != null)
		{
			OnButtonClicked();
		}
	}
}

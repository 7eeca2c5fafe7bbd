using System;
using UnityEngine;

/// <summary>
/// The continue button of the completion screen.
/// </summary>
public class CompletionOkayButton : MonoBehaviour
{
	// TODO(#5) raised when the button is clicked.
	public event Action OnButtonClicked;
}

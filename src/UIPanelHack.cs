/*
 * Dismisses the linked panel when its button is clicked.
 */
using UnityEngine;

public class UIPanelHack : MonoBehaviour
{
	public UIPanel panel;

	private void OnButtonClick()
	{
		panel.Dismiss();
	}
}

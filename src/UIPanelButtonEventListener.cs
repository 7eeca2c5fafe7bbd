/*
 * Handles the Escape key for a panel, closing the innermost open layer first. When the panel sits
 * off center it acts through the pause button; otherwise it closes the mission screen, then the
 * confirmation dialog, and finally the panel itself, which raises panelDismissed.
 */
using UnityEngine;

public class UIPanelButtonEventListener : MonoBehaviour
{
	public UIPanel panel;

	public ConfirmationDialog dialog;

	public MissionAchievementScreenManager missionScreen;

	public UIBtnChangePanel pauseButton;

	public UIBtnChangePanel closeButton;

	public event System.Action panelDismissed;

	private void Update()
	{
		if (!Input.GetKeyDown(KeyCode.Escape))
		{
			return;
		}
		if (panel.transform.localPosition.x != 0f)
		{
			pauseButton.changePanel();
			pauseButton.buttonPressed();
		}
		else if (missionScreen.transform.localPosition.y == 0f)
		{
			missionScreen.hide();
		}
		else if (dialog.isVisible())
		{
			dialog.hide();
		}
		else
		{
			closeButton.changePanel();
			closeButton.buttonPressed();
			if (this.panelDismissed != null)
			{
				this.panelDismissed();
			}
		}
	}
}

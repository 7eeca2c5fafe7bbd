using UnityEngine;

/// <summary>
/// Decides and grants the daily coin reward, shown through its popup.
/// </summary>
public class DailyCoinRewardsSystem
{
	private DailyCoinRewardsPopup _popup;

	public DailyCoinRewardsSystem(DailyCoinRewardsPopup popup)
	{
		_popup = popup;
	}

	public void displayWithMessageAndPosition(string message, Vector3 position)
	{
		// TODO(#13)
		throw new System.NotImplementedException();
	}
}

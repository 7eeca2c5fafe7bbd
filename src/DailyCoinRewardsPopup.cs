using UnityEngine;

/// <summary>
/// Popup that shows the daily coin reward.
/// </summary>
public class DailyCoinRewardsPopup : MonoBehaviour
{
	// TODO(#13)
}

using System;
using UnityEngine;

/// <summary>
/// Panel offering a rewarded video ad; raises userRequestedVideoAd when the player asks for one.
/// </summary>
public class ApplifierRewarderPanel : MonoBehaviour
{
	public event Action userRequestedVideoAd;

	/// <summary>
	/// The panel's video button.
	/// </summary>
	void userPressedVideoButton()
	{
		if (userRequestedVideoAd != null)
		{
			userRequestedVideoAd();
		}
	}
}

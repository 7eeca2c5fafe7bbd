using System;
using UnityEngine;

/// <summary>
/// Panel offering a rewarded video ad; raises userRequestedVideoAd when the player asks for one.
/// </summary>
public class ApplifierRewarderPanel : MonoBehaviour
{
	// TODO(#13) raise when the player asks for the video ad.
	public event Action userRequestedVideoAd;
}

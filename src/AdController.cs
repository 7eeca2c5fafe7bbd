using UnityEngine;

/// <summary>
/// Ad network controller: shows interstitials and is told what the player spent. Absent from a
/// scene means no ads, so callers test the instance before use. Interstitials come from the
/// Iddiction library when the display settings ask for it, otherwise from PlayHaven; at most one
/// each cool-down.
/// </summary>
public class AdController : MonoBehaviour
{
	public string iddictionAppID;
	public string iddictionAppSecret;
	public string playHavenPlacement = "interstitial";

	private static AdController _instance;

	public static AdController instance
	{
		get { return _instance; }
	}

	void Awake()
	{
		_instance = this;
		DontDestroyOnLoad(gameObject);
		IddictionSDK.Initialize(iddictionAppID, iddictionAppSecret, OnIddictionInitialized);
	}

	void OnIddictionInitialized(string error)
	{
		if (!string.IsNullOrEmpty(error))
		{
			Debug.Log("AdController: Iddiction not initialized: " + error);
		}
	}

	public void DisplayInterstitial()
	{
		PersistentTimedCooldown coolDown = AdQueue.instance.getCoolDown();
		if (!coolDown.pingExpired())
		{
			Debug.Log("AdController: interstitial skipped, cool-down running");
			return;
		}
		if (!AdQueue.instance.getDisplaySettings().showIddiction)
		{
			PlayHaven.PlayHavenManager.instance.ContentRequest(playHavenPlacement);
		}
		else if (IddictionSDK.IsInterstitialAvailable())
		{
			coolDown.resetPingTime();
			IddictionSDK.PresentInterstitial(OnInterstitialDismissed);
		}
		else
		{
			Debug.Log("AdController: no Iddiction interstitial available");
		}
	}

	void OnInterstitialDismissed()
	{
		Debug.Log("AdController: interstitial dismissed");
	}

	/// <summary>
	/// Passed on to analytics as the ads' "purchase" event, valued in dollars.
	/// </summary>
	public void NotifyPurchaseAmount(int dollarValue)
	{
		if (AnalyticsManager.instance)
		{
			AnalyticsManager.category1 = "ads";
			AnalyticsManager.category2 = "purchase";
			AnalyticsManager.eventValue = dollarValue;
			AnalyticsManager.instance.logEvent("purchase_amount");
		}
	}
}

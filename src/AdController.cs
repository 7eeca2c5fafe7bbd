using UnityEngine;

/// <summary>
/// Ad network controller: shows interstitials and is told what the player spent. Absent from a
/// scene means no ads, so callers test the instance before use.
/// </summary>
public class AdController : MonoBehaviour
{
	private static AdController _instance;

	public static AdController instance
	{
		get { return _instance; }
	}

	void Awake()
	{
		_instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public void DisplayInterstitial()
	{
		// TODO(#13)
		throw new System.NotImplementedException();
	}

	public void NotifyPurchaseAmount(int dollarValue)
	{
		// TODO(#13)
		throw new System.NotImplementedException();
	}
}

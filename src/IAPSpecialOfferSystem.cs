using UnityEngine;

/// <summary>
/// Decides whether to show a special in-app purchase offer on the boost screen. Created by
/// BoostManager at start-up.
/// </summary>
public class IAPSpecialOfferSystem
{
	public IAPSpecialOfferSystem()
	{
	}

	public void checkAndServe(Vector3 position, bool forceShow)
	{
		// TODO(#9): pick and show an offer at position
		throw new System.NotImplementedException();
	}
}

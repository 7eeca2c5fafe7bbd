using UnityEngine;

/// <summary>
/// Decides whether to show a special in-app purchase offer on the boost screen. Created by
/// BoostManager at start-up.
/// </summary>
public class IAPSpecialOfferSystem
{
	const string coinOfferPrefab = "Store/IAP Offer Dialog";
	const string livesOfferPrefab = "Store/Lives IAP Offer Dialog";

	public IAPSpecialOfferSystem()
	{
	}

	/// <summary>
	/// forceShow comes from a play attempt with no lives left: the lives deal of the config's
	/// special_offer section is offered. Otherwise the first enabled happy-hour coin pack
	/// (hh_store) is offered, if the config has one. One dialog of each kind at a time.
	/// </summary>
	public void checkAndServe(Vector3 position, bool forceShow)
	{
		Properties config = RemoteConfig.config;
		if (forceShow)
		{
			if (Object.FindObjectOfType(typeof(LivesIAPOfferDialog)) != null) return;
			string sku = config.GetProperties("special_offer").GetString("lives_sku", null);
			foreach (Properties item in config.GetList<Properties>("lives_store"))
			{
				if (item.GetString("sku") == sku)
				{
					LivesIAPOfferDialog dialog = Spawn<LivesIAPOfferDialog>(livesOfferPrefab);
					dialog.displayWithSku(sku, position, item.GetString("title"), item.GetInt("bounty"), item.GetString("price"), false);
					return;
				}
			}
		}
		else
		{
			if (Object.FindObjectOfType(typeof(IAPOfferDialog)) != null) return;
			foreach (Properties item in config.GetList<Properties>("hh_store"))
			{
				if (item.GetBool("enabled", false))
				{
					// The dialog's button image is art, which is not part of the config.
					Spawn<IAPOfferDialog>(coinOfferPrefab).displayWithSku(item.GetString("sku"), position, null);
					return;
				}
			}
		}
	}

	T Spawn<T>(string prefab) where T : Component
	{
		GameObject go = Object.Instantiate(Resources.Load(prefab)) as GameObject;
		return go.GetComponent<T>();
	}
}

/*
 * Sells lives through the store base class, using the "lives_store" section of the remote config
 * to map each SKU to a bounty of lives. After a purchase, the matching config item is found, its
 * lives are added and saved, and then the network layer, the ad controller and the purchase menu
 * are told. Loading the inventory locks the menu screen while products are fetched.
 * UpdateInventory sorts the products and passes them to the menu with a "best item" SKU.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LivesStoreManager : StoreManagerBase
{
	public LivesPurchaseMenu livesPurchaseMenu;
	
	static LivesStoreManager _instance;
	
	/// <summary>
	/// Finds the manager in the scene on first access and reuses the cached reference after that.
	/// </summary>
	public static LivesStoreManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(LivesStoreManager)) as LivesStoreManager;
			}
			return _instance;
		}
	}
	
	protected override string configSection
	{
		get { return "lives_store"; }
	}
	
	protected override void Awake()
	{
		_allSkus = new string[] { "lives_1", "lives_2", "lives_5", "lives_10", "lives_20", "lives_50" };
		base.Awake();
	}
	
	protected override void DoPurchaseReward(string productIdentifier)
	{
		Properties config = RemoteConfig.instance.Get("config");
		List<Properties> storeItems = config.GetList<Properties>(configSection);
		int bounty = 0;
		int dollarValue = 0;
		Properties purchasedItem = null;
		
		Log("purchased: " + productIdentifier);
		foreach (Properties item in storeItems)
		{
			// Only the first config item whose sku matches counts. If none matches, no lives are
			// added and purchasedItem stays null. The save, the ad notification with a value of 0
			// and the unlock still run.
			if (item.GetString("sku") == productIdentifier)
			{
				bounty = item.GetInt("bounty");
				dollarValue = GetDollarValueFromSku(productIdentifier);
				Log("OnPurchaseSuccessful! SKU: " + productIdentifier + " dollarValue: " + dollarValue);
				LivesManager.instance.AddLives(bounty);
				purchasedItem = item;
				break;
			}
		}
		PlayerData.instance.Save();
		
		if (NetworkManager.Instance && purchasedItem != null)
		{
			List<Properties> happyHourItems = config.GetList<Properties>("hh_store");
			// The reported amount is one cent below the dollar value, so a value of 5 is sent as
			// 4.99. The last argument says whether the purchased config item also appears in the
			// "hh_store" list.
			NetworkManager.Instance.SendPurchase(dollarValue - 0.01f, true, productIdentifier, happyHourItems.Contains(purchasedItem));
		}
		if (AdController.instance)
		{
			AdController.instance.NotifyPurchaseAmount(dollarValue);
		}
		UnlockScreen();
	}
	
	protected override void UpdateInventory()
	{
		if (_products != null)
		{
			_products.Sort(new ProductSorter());
			Properties config = RemoteConfig.instance.Get("config");
			Properties options = config.GetProperties("lives_store_options");
			string bestItem;
			// Without a "lives_store_options" section, "lives_50" is shown as the best item.
			if (options == null)
			{
				bestItem = "lives_50";
			}
			else
			{
				bestItem = options.GetString("best_item");
			}
			if (livesPurchaseMenu != null)
			{
				livesPurchaseMenu.UpdateInventory(_products, bestItem);
			}
		}
	}
	
	public override void LoadInventory()
	{
		if (canMakePayments)
		{
			LockScreen(Translations.Xlat("loadingloots"));
			Properties config = RemoteConfig.instance.Get("config");
			List<Properties> storeItems = config.GetList<Properties>(configSection);
			List<string> skus = new List<string>();
			foreach (Properties item in storeItems)
			{
				if (item.GetBool("enabled"))
				{
					skus.Add(item.GetString("sku"));
				}
			}
			_queryingInventory = true;
			List<StoreKitProduct> products = GetProducts();
			OnProductListReceived(products);
		}
	}
	
	/// <summary>
	/// Loads only while no product list has been received yet, so repeated calls don't refetch.
	/// </summary>
	public void CheckLoadInventory()
	{
		if (_products == null)
		{
			LoadInventory();
		}
	}
	
	/// <summary>
	/// Locks or unlocks the purchase menu's own overlay first and then the base screen lock, which
	/// keeps both in step.
	/// </summary>
	public override void LockScreen(string text)
	{
		livesPurchaseMenu.LockScreen(text);
		base.LockScreen(text);
	}
	
	public override void UnlockScreen()
	{
		livesPurchaseMenu.UnlockScreen();
		base.UnlockScreen();
	}
}

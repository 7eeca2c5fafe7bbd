/*
 * Runs the in-app coin store on top of StoreManagerBase. It loads the products named in the remote
 * config store section plus any happy-hour entries, builds the purchase list, and after a purchase
 * grants coins or the permanent x3 coin multiplier. LoadInventory fills _rankDictionary and
 * _nonTabledSkus, which UpdateInventory then reads, so products must be loaded before the list is
 * drawn. A purchase reward saves player data, reports the amount to the network and ad services,
 * and unlocks the screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

// The store manager will do the dance of loading products and doing purchases.
public class StoreManager : StoreManagerBase
{
    public UIPanel iapScreenPanel;
    public UIScrollList iapScrollList;
    public GameObject iapListItemPrefab;
    public GameObject iapListItemPrefabSponsorPay;
    public GameObject freeCoinsButton;
    public SpriteText[] balanceFields;
    public UIButton timesThreeButton;
    public Texture2D coin_pack_1, coin_pack_2, coin_pack_3, coin_pack_4, coin_pack_5, coin_multiplier, slot_purchased;
    public GameObject components;
    /// <summary>
    /// Maps each enabled SKU to its pack icon through its config "rank"; LoadInventory rebuilds it
    /// on each call.
    /// </summary>
    private Dictionary<string, Texture2D> _rankDictionary;
    /// <summary>
    /// SKUs kept out of the purchase list: the coin multiplier, plus each happy-hour SKU once
    /// LoadInventory has seen it.
    /// </summary>
    List<string> _nonTabledSkus;
    private static StoreManager _instance;
    /// <summary>
    /// Finds the scene's StoreManager on first access and caches it in _instance.
    /// </summary>
    public static StoreManager instance {
		get {
			if (null == _instance) {
				_instance = FindObjectOfType(typeof(StoreManager)) as StoreManager;
			}
			return _instance;
		}
	}
	
	/// <summary>
	/// Both helpers move the x3 button only along z: 1000 pushes it out of view and -10 brings it
	/// forward.
	/// </summary>
	private void hideExtraCoinsButton() {
		Vector3 localPosition = timesThreeButton.transform.localPosition;
		localPosition.z = 1000f;
		timesThreeButton.transform.localPosition = localPosition;
	}
	
	private void showExtraCoinsButton() {
		Vector3 localPosition = timesThreeButton.transform.localPosition;
		localPosition.z = -10f;
		timesThreeButton.transform.localPosition = localPosition;
	}
	
    /// <summary>
    /// These are read from remote config on every access and default to false and "top" when the
    /// key is missing.
    /// </summary>
    private bool enableSponsorpay {
                               get { return RemoteConfig.config.GetProperties("ad_controller").GetBool("enable_sponsorpay", false); }
                              }
    private string sponsorpayPosition {
                                      get { return RemoteConfig.config.GetProperties("ad_controller").GetString("sponsorpay_position", "top"); }
                                     }
	
	protected override void Awake() {
		// The x3 offer is shown only while the multiplier is still 1, meaning it has not been
		// bought.
		if (PlayerData.instance.coinMultiplier == 1f) {
			showExtraCoinsButton();
		} else {
			hideExtraCoinsButton();
		}
        _allSkus = new string[]
        { "aquapop.nonconsumable.coinmultiplier",
          "aquapop.consumable.coinpack_1",
          "aquapop.consumable.coinpack_2",
          "aquapop.consumable.coinpack_5",
          "aquapop.consumable.coinpack_10",
          "aquapop.consumable.coinpack_20",
          "aquapop.consumable.coinpack_50"
        };
        base.Awake();
        
        _nonTabledSkus = new List<string>();
        
        // The multiplier is bought through PurchaseCoinBooster rather than as a list row.
        _nonTabledSkus.Add("aquapop.nonconsumable.coinmultiplier");
	}
	
	/// <summary>
	/// Finds an enabled pack whose bounty covers the shortfall, keeping the smallest surplus seen.
	/// For a shortfall of 120 with bounties 100, 150 and 500: 100 is skipped at -20, 150 gives 30,
	/// and 500 gives 380, which is not smaller, so 150 is returned. It returns null when no enabled
	/// pack covers the shortfall.
	/// </summary>
	public Properties SuggestSkuForCoinDifference(int unsignedDifference)	{
		Properties suggestedSku = null;
        int roundingError = 0;
        Properties remote = RemoteConfig.config;
        List<Properties> props = remote.GetList<Properties>(configSection);
        foreach (Properties prop in props)
        {
            int challengerBounty = prop.GetInt("bounty");
            challengerBounty -= unsignedDifference;
            if (!prop.GetBool("enabled", false)) {
                continue;
            }
            if (challengerBounty < 0) {
                continue;
            }
            if ((challengerBounty < roundingError) || (roundingError == 0)) {
                roundingError = challengerBounty;
                suggestedSku = prop;
            }
        }
        return suggestedSku;
	}
	
	public override void PurchaseSku(string sku) {
		// An empty list means the inventory was never loaded, so it is loaded before the base
		// class handles the purchase.
		if (iapScrollList.Count == 0) {
			LoadInventory();
		}
		base.PurchaseSku(sku);
	}
	
	protected override void DoPurchaseReward(string productIdentifier)
	{
        Properties rootProperties = RemoteConfig.instance.Get("config");
        List<Properties> configProps = rootProperties.GetList<Properties>(configSection);
        int bounty = 0;
        int dollarValue = 0;
        string shortSku = GetShortSku(productIdentifier);
        bool happyHour = false;
		
		Debug.Log("purchased: " + productIdentifier);
		
		// The multiplier is non-consumable. Buying it sets the multiplier to 3 and records the SKU
		// in nonConsumablePurchases, which UpdateInventory later uses to mark it purchased. It
		// also hides the x3 button.
		if (productIdentifier == "aquapop.nonconsumable.coinmultiplier") {
			// adjust the coin amount for the player
			PlayerData.instance.coinMultiplier = 3f;
			// count the number of non consumable purchases made
			Hashtable consumables = PlayerData.instance.nonConsumablePurchases;
			if (null == consumables) consumables = new Hashtable();
			consumables[productIdentifier] = 1;
			
			PlayerData.instance.nonConsumablePurchases = consumables;
			
			hideExtraCoinsButton();
		} else {
	        foreach (Properties configProp in configProps)
	        {
	            if (configProp.GetString("sku") == productIdentifier)
	            {
	                // A purchase counts as happy hour when the matched config entry is also found
	                // in the "hh_store" list.
	                List<Properties> happyHourConfigs = rootProperties.GetList<Properties>("hh_store");
	                if ((null != happyHourConfigs) && happyHourConfigs.Contains(configProp))
	                {
			            happyHour = true;
			            Debug.Log("Store purchased happy hour broadcast");
			            Messenger<string>.Broadcast("store_purchased_happyhour", productIdentifier);
	                }
	                bounty = configProp.GetInt("bounty");
	                dollarValue = GetDollarValueFromSku(productIdentifier);
	                Log("OnPurchaseSuccessful! shortSKU: " + shortSku + " dollarValue: " + dollarValue);
	                // The bounty is added without the multiplier, so the x3 boost does not scale
	                // bought coins.
	                PlayerData.instance.addCoinsWithoutMultiplier(bounty);
	                // Only the first config entry with a matching sku is rewarded.
	                break;
	            }
	        }
        }
        PlayerData.instance.Save();
        // Both reports are skipped when those singletons are absent. For the multiplier,
        // dollarValue stays 0, so -0.01 is what gets sent.
        if (NetworkManager.Instance)
            NetworkManager.Instance.SendPurchase(dollarValue - .01f, false, productIdentifier, happyHour);
        if (AdController.instance)
            AdController.instance.NotifyPurchaseAmount(dollarValue);
        UnlockScreen();
    }
	
    protected override void PurchaseFailed(string error)
    {
		// Failures are passed to the base class only while a purchase is in progress.
		if (_purchasing) {
	        base.PurchaseFailed(error);
		}
    }

    protected override void UpdateInventory()
    {
        iapScrollList.ClearList(true);
        // Rows are built after sorting, so the list order follows ProductSorter.
        _products.Sort(new ProductSorter());
		Hashtable consumables = PlayerData.instance.nonConsumablePurchases;
		
		Properties remote = RemoteConfig.instance.Get("config");
		Properties storeOptions = remote.GetProperties("store_options");
		string bestItem;
		// Without a "store_options" section, the coinpack_50 SKU is marked as the best deal.
		if (null == storeOptions) {
			bestItem = "aquapop.consumable.coinpack_50";
		} else {
			bestItem = storeOptions.GetString("best_item");
		}
		foreach (StoreKitProduct product in _products) {
			bool isBestDeal = product.productIdentifier == bestItem;
            // Skips the multiplier and happy-hour SKUs, which LoadInventory put in _nonTabledSkus.
            if (_nonTabledSkus.Contains(product.productIdentifier)) continue;
			IAPListItem item;
			GameObject itemObj = Instantiate(iapListItemPrefab) as GameObject;
			item = itemObj.GetComponent<IAPListItem>();
			if (isBestDeal) {
				item.miscText.Text = Translations.Xlat("bestdeal");
			}
			UIListItemContainer container = itemObj.GetComponent<UIListItemContainer>();
			iapScrollList.AddItem(container);
			Properties pp = GetRemoteProduct(product.productIdentifier);
			// purchased
			if (null != consumables && consumables.ContainsKey(product.productIdentifier)) {
				item.setProduct(product, slot_purchased, pp, false);
				Rendering.HideObject(item.purchaseButton.transform);
				item.descriptionText.Text = Translations.Xlat("purchased");
				item.descriptionText.Color = new Color(1f, 0.952941179275513f, 0.188235297799110f);
			} else if (_rankDictionary.ContainsKey(product.productIdentifier)) {
				item.setProduct(product, _rankDictionary[product.productIdentifier], pp, false);
			}
			// pp is used without a null check, so GetRemoteProduct must return an entry for every
			// listed product. The description uses "displaystring" when it is present, otherwise
			// the bounty formatted with "n0".
			if (!pp.ContainsKey("displaystring")) {
				item.setDescription(pp.GetInt("bounty").ToString("n0"));
			} else {
				item.setDescription(pp.GetString("displaystring"));
			}
			item.setBestDeal(isBestDeal);
			item.setStoreManager(this);
		}
		if (enableSponsorpay) {
		}
    }
	
	/// <summary>
	/// Ranks 1 to 5 map to the pack textures; any other rank gets the multiplier icon.
	/// </summary>
	Texture2D GetTextureForRank(int rank) {
		switch(rank) {
			case 1:
				return coin_pack_1;
			case 2:
				return coin_pack_2;
			case 3:
				return coin_pack_3;
			case 4:
				return coin_pack_4;
			case 5:
				return coin_pack_5;
			default:
				return coin_multiplier;
		}
	}

    public override void LoadInventory()
    {
        // When payments are unavailable this does nothing, leaving the screen unlocked and the
        // list unchanged.
        if (canMakePayments)
        {
            LockScreen(Translations.Xlat("loadingloots"));
            Properties rootProp = RemoteConfig.instance.Get("config");
            List<Properties> props = rootProp.GetList<Properties>(configSection);
            List<Properties> happyProps = rootProp.GetList<Properties>("hh_store");
            if ((null != happyProps) && (happyProps.Count > 0)) {
                // Happy-hour entries are queried together with the regular entries.
                props.AddRange(happyProps);
            }
            List<string> identifiers = new List<string>();
			if (null == _rankDictionary) {
				_rankDictionary = new Dictionary<string, Texture2D>();
			} else {
				_rankDictionary.Clear();
			}
            foreach (Properties prop in props)
            {
                if (prop.GetBool("enabled"))
                {
                    string sku = prop.GetString("sku");
                    // Happy-hour SKUs are still queried, but they are added to _nonTabledSkus so
                    // UpdateInventory leaves them out of the list.
                    if ((null != happyProps) && happyProps.Contains(prop) && !(_nonTabledSkus.Contains(sku))) {
                        _nonTabledSkus.Add(sku);
                    }
                    identifiers.Add(sku);
					int rank = prop.GetInt("rank");
					// The first entry for each SKU decides its icon. Later duplicates are skipped,
					// so Dictionary.Add cannot throw on a repeated key.
					if (!_rankDictionary.ContainsKey(sku)) {
						_rankDictionary.Add(sku, GetTextureForRank(rank));
					}
                }
            }
			
			// Marks a query as in progress before handing the products to OnProductListReceived.
			_queryingInventory = true;
			OnProductListReceived(GetProducts());
        }
    }
	
	/// <summary>
	/// Loads the inventory when products or rows are missing; otherwise it only rebuilds the rows
	/// from the cached _products.
	/// </summary>
	public void MakeSureInventoryLoaded() {
		if ((null == _products) || (iapScrollList.Count == 0)) {
			LoadInventory();
		} else {
			UpdateInventory();
		}
	}
	
	// Convenience function.
	public void PurchaseCoinBooster() {
		QueuePurchaseAndLoad("aquapop.nonconsumable.coinmultiplier");
	}
	
	public void userPressedFreeCoins() {
	}

    public override void LockScreen(string text)
    {
        base.LockScreen(text);
    }

    public override void UnlockScreen()
    {
        base.UnlockScreen();
    }
}

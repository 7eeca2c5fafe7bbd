/*
 * Drives Google Play in-app billing for a store screen through the GoogleIAB plugin, whose static
 * GoogleIABManager events are hooked in Awake and released in OnDestroy. A purchase runs through
 * PurchaseSku, PurchaseSucceeded, ValidatePurchase (which asks the game server to check the
 * receipt), ConsumePurchase and ConsumePurchaseSucceeded, which calls DoPurchaseReward and raises
 * userPurchasedItem. The flags _purchasing and _purchaseSuccess, and the _productsToConsume queue,
 * carry state between these callbacks. Each purchase and consume callback does nothing while
 * _purchasing is false. Subclasses supply the reward, the inventory loading and the remote config
 * section that lists their products.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StoreManagerBase : MonoBehaviour, GameScreen
{
	/// <summary>
	/// Error source that HandleIapError logs and reports without showing an alert.
	/// </summary>
	protected const string PURCHASE_CANCELLED = "OnPurchaseCancelled";
	public bool verbose = false;
	
	public bool canMakePayments
	{
		get
		{
			return true;
		}
	}

	protected bool _canMakePayments;
	/// <summary>
	/// Product-list replies in OnProductListReceived and OnProductListRequestFailed are acted on
	/// only while this is set.
	/// </summary>
	protected bool _queryingInventory; 
	/// <summary>
	/// Set by QueryInventory and cleared by the first inventory reply, so replies this instance did
	/// not ask for are ignored.
	/// </summary>
	protected bool _queryingPurchases;
	protected string[] _allSkus;

	/// <summary>
	/// Cached product list; while it is null, PurchaseSku calls LoadInventory before buying.
	/// </summary>
	protected List<StoreKitProduct> _products;
	
	/// <summary>
	/// Name of the remote config list holding this store's product definitions, read by GetProducts
	/// and GetRemoteProduct.
	/// </summary>
	protected virtual string configSection
	{
		get { return "store"; }
	}
	
	/// <summary>
	/// Sku saved by QueuePurchaseAndLoad and bought once the product list arrives.
	/// </summary>
	protected string _purchasingSku;
	
	/// <summary>
	/// True from a purchase or consume request until it fails or the consume queue empties;
	/// purchase and consume callbacks are ignored while it is false.
	/// </summary>
	protected bool _purchasing;
	/// <summary>
	/// Result of the last server validation; a consume success grants the reward only while this is
	/// true, then clears it.
	/// </summary>
	protected bool _purchaseSuccess;
	
	/// <summary>
	/// Skus waiting to be consumed, in order; only the head is sent to the store at a time.
	/// </summary>
	protected List<string> _productsToConsume = new List<string>();
	
	/// <summary>
	/// With the defaults of 1 second and 25 ticks, TimeoutController gives up after 26 one-second
	/// waits.
	/// </summary>
	public float timeoutTimerTickInterval = 1.0f;
	public float timeoutTimeInTicks = 25.0f;
	
	/// <summary>
	/// Set by LockScreen and cleared by UnlockScreen; the timeout coroutine reports an error only
	/// if it is still set.
	/// </summary>
	protected bool _talkingToStore;
	
	/// <summary>
	/// Raised after DoPurchaseReward for a validated, consumed purchase.
	/// </summary>
	public event System.Action userPurchasedItem;
	
	#region Events, User Input and overwriteable methods
	
	protected virtual void Awake()
	{
		// GoogleIABManager events are static, so each handler added here must also be removed in
		// OnDestroy, or the destroyed object keeps receiving callbacks.
		GoogleIABManager.billingSupportedEvent += OnBillingSupported;
		GoogleIABManager.billingNotSupportedEvent += OnBillingNotSupported;
		GoogleIABManager.queryInventorySucceededEvent += OnQueryInventorySucceeded;
		GoogleIABManager.purchaseSucceededEvent += PurchaseSucceeded;
		GoogleIABManager.purchaseFailedEvent += PurchaseFailed;
		GoogleIABManager.consumePurchaseSucceededEvent += ConsumePurchaseSucceeded;
		GoogleIABManager.consumePurchaseFailedEvent += ConsumePurchaseFailed;
	}
	
	protected virtual void Start()
	{
		string key = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
		
		GoogleIAB.init(key);
		// Local signature checks are off; ValidatePurchase sends each purchase's signed data and
		// signature to the server before it is consumed.
		GoogleIAB.setAutoVerifySignatures(false);
	}
	
	protected void OnBillingSupported()
	{
		Log("billing supported *********************************** ");
		_canMakePayments = true;
		// QueryInventory asks for purchases the user already owns, so unconsumed ones get
		// validated and consumed.
		QueryInventory();
		LoadInventory();

		UpdateInventory();
	}
	
	protected void OnBillingNotSupported(string error)
	{
		Debug.Log("billing NOT supported *********************** " + error);
		_canMakePayments = false;
	}
	
	protected virtual void OnDestroy()
	{
		GoogleIAB.unbindService();

		GoogleIABManager.billingSupportedEvent -= OnBillingSupported;
		GoogleIABManager.billingNotSupportedEvent -= OnBillingNotSupported;
		GoogleIABManager.queryInventorySucceededEvent -= OnQueryInventorySucceeded;
		GoogleIABManager.purchaseSucceededEvent -= PurchaseSucceeded;
		GoogleIABManager.purchaseFailedEvent -= PurchaseFailed;
		GoogleIABManager.consumePurchaseSucceededEvent -= ConsumePurchaseSucceeded;
		GoogleIABManager.consumePurchaseFailedEvent -= ConsumePurchaseFailed;
		
		PlayerData.instance.Save();
	}
	
	protected void OnProductListReceived(List<StoreKitProduct> products)
	{
		if(_queryingInventory)
		{
			_queryingInventory = false;
			
			_products = products;
			PlayerData.instance.sessionProperties.SetObject("StoreProducts", products);
	
			UpdateInventory();
			UnlockScreen();
			
			// A sku queued by QueuePurchaseAndLoad is bought now that products are known, then
			// cleared so it is bought only once.
			if(_purchasingSku != null)
			{
				string savedSku = _purchasingSku;
				PurchaseSku( savedSku );
				_purchasingSku = null;	
				
			} 
		}
	}
	
	protected void OnProductListRequestFailed(string error)
	{
		if(_queryingInventory) 
		{
			HandleIapError(error, "OnProductListRequestFailed");
		}
	}
	
	public virtual void PurchaseSku( string sku )
	{
		// LoadInventory is empty here; subclasses decide how the product list gets filled.
		if(_products == null)
		{
			LoadInventory();
		}

		// Analytics use the sku without its prefix and the amount encoded after its first
		// underscore.
		string shortSku = GetShortSku(sku);
		int dollarValue = GetDollarValueFromSku(sku);

		if(canMakePayments)
		{
			if(AnalyticsManager.instance)
			{
				AnalyticsManager.category1 = "iap";
				AnalyticsManager.category2 = "attempt";
				AnalyticsManager.eventValue = dollarValue;
				AnalyticsManager.instance.logEvent("click_" + shortSku);
				
			}
			// LockScreen also starts the timeout coroutine; the store's answer arrives through
			// PurchaseSucceeded or PurchaseFailed.
			_purchasing = true;
			LockScreen(LocalText.GetLocalizedString("contactingitunes"));
			
			GoogleIAB.purchaseProduct(sku);
		}
		else
		{
			EtceteraAndroid.showAlert(Translations.Xlat("error"), Translations.Xlat("nopurchase"),Translations.Xlat("okay"));

			if(AnalyticsManager.instance)
			{
				AnalyticsManager.category1 = "iap";
				AnalyticsManager.category2 = "fail";
				AnalyticsManager.instance.logEvent("fail_" + shortSku);
			}
		}
	}
	
	protected string GetShortSku(string longSku)
	{
		// Strips the nonconsumable prefix when the sku contains that word, else the consumable
		// prefix; a sku with neither comes back unchanged.
		if(longSku.Contains("nonconsumable")) return longSku.Replace("aquapop.nonconsumable.", string.Empty);
		return longSku.Replace("aquapop.consumable.", string.Empty);
	}

	protected int GetDollarValueFromSku(string longSku)
	{
		// Reads the piece after the first underscore: "a_5_b" gives 5, a sku with no underscore
		// gives 0, and a non-numeric piece makes int.Parse throw.
		string[] parts = longSku.Split(new char[]{'_'});
		return int.Parse(parts.Length > 1 ? parts[1] : "0");
	}
	
	protected void PurchaseSucceeded(GooglePurchase purchase)
	{
		if(_purchasing)
		{
			ValidatePurchase(purchase);
		}
	}
	
	protected void ValidatePurchase(GooglePurchase purchase)
	{
		// The server gets the purchase's original JSON, its signature and the device id; the reply
		// callback then chooses between error and consume.
		Hashtable ht = new Hashtable();
		ht["signedData"] = purchase.originalJson;
		ht["signature"] = purchase.signature;
		ht["ugdid"] = UniqueDeviceIdentifier.instance.globalDeviceIdentifier;
		
		
		NetworkManager.Instance.ValidateIAP(ht, delegate(NetworkReply validateReply) 
		{
			_purchaseSuccess = validateReply.success;
			// On rejection the flow ends here and the purchase stays unconsumed.
			if(!_purchaseSuccess)
			{
				HandleIapError("Purchase error", "OnValidationFailed");
				Debug.Log("ValidatePurchaseFailed!");
				_purchasing = false;
				return;
			}
		  	
			// ValidatePurchase is also called for owned purchases found by
			// OnQueryInventorySucceeded, when _purchasing may be false; ConsumePurchase sets it so
			// the consume callbacks are handled.
			ConsumePurchase(purchase.productId);
		});
	}

	protected void ConsumePurchase(string sku)
	{
		_productsToConsume.Add(sku);
		// we never consume multiple at once
		// this manages the signle-flow
		if(_productsToConsume.Count == 1)
		{
			_purchasing = true;
			GoogleIAB.consumeProduct(sku);
		}
	}
	
	protected void ConsumePurchaseSucceeded(GooglePurchase purchase)
	{
		if(!_purchasing) return;
		
		// Without a passed validation the sku is still removed from the queue, but no reward is
		// given.
		if(_purchaseSuccess)
		{
			DoPurchaseReward(purchase.productId);
			if(userPurchasedItem != null) userPurchasedItem();
			_purchaseSuccess = false;
		}
		
		_productsToConsume.Remove(purchase.productId);
		// Moves on to the next queued sku, or ends the purchase state once the queue is empty.
		if(_productsToConsume.Count > 0)
		{
			GoogleIAB.consumeProduct(_productsToConsume[0]);
		}
		else
		{
			_purchasing = false;
		}
	}
	
	protected void ConsumePurchaseFailed(string error)
	{
		if(!_purchasing) return;
		
		// The error alert shows only for a purchase that passed validation.
		if(_purchaseSuccess)
		{
			HandleIapError("Purchase error", "ConsumePurchaseFailed");
			Debug.Log("ConsumePurchaseFailed: " + error);
		}
		
		// The failed sku stays in the queue: with two or more waiting the second is tried, and
		// with one the same sku is tried again.
		if(_productsToConsume.Count > 1)
		{
			GoogleIAB.consumeProduct(_productsToConsume[1]);
		}
		else if(_productsToConsume.Count > 0)
		{
			GoogleIAB.consumeProduct(_productsToConsume[0]);
		}
		else
		{
			_purchasing = false;
		}
	}
	
	/// <summary>
	/// Subclasses grant the item for a validated, consumed sku here.
	/// </summary>
	protected virtual void DoPurchaseReward(string productIdentifier){}
	
	protected virtual void PurchaseFailed(string error)
	{
		if(_purchasing)
		{
			_purchasing = false;
			Debug.Log("PurchaseFailed: " + error);
			HandleIapError(Translations.Xlat("purchaserror"), "OnPurchaseFailed");
		}
	}
	
	protected IEnumerator TimeoutController()
	{
		int ticks = 0;
		// The loop exits early once UnlockScreen clears _talkingToStore; otherwise, with the
		// defaults, ticks reaches 26 after 26 waits, which passes the check below.
		while(_talkingToStore && ticks <= timeoutTimeInTicks)
		{
			ticks++;
			yield return new WaitForSeconds(timeoutTimerTickInterval);
		}
	
		if(_talkingToStore && ticks >= timeoutTimeInTicks)
		{
			// timed out so close the screen
			HandleIapError(Translations.Xlat("itunestook"), "TimeoutController");
			FlowManager.instance.popPanel();
		}
	}
	
	protected void HandleIapError(string error, string source)
	{
		// Unlocking first stops any running TimeoutController from also reporting an error.
		UnlockScreen();
		// Cancellations are logged and sent to analytics but raise no alert.
		if(source != PURCHASE_CANCELLED) EtceteraAndroid.showAlert(Translations.Xlat("error"), error + ",  " + source, Translations.Xlat("okay"));
		
		Debug.LogWarning ("PURCHASE ERROR: " + error + " SOURCE: " + source);

		// log it analytics
		if(AnalyticsManager.instance)
		{
			Dictionary<string, string> analyticsDicelement = new Dictionary<string, string>();
			analyticsDicelement.Add("ErrorString", error);	
			analyticsDicelement.Add("ErrorSource", source);
			AnalyticsManager.AddDeviceIdentifiersToDictionary(analyticsDicelement);
			AnalyticsManager.category1 = "iap";
			AnalyticsManager.category2 = "fail";
			// The error text becomes the analytics event name, with error, source and device
			// identifiers as parameters.
			AnalyticsManager.instance.logEventWithParameters( error, analyticsDicelement );
		}
	}
	
	protected virtual void UpdateInventory() {}

	protected void QueryInventory()
	{
		_queryingPurchases = true;
		GoogleIAB.queryInventory(_allSkus);
	}
	
	private void OnQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		if(!_queryingPurchases) return;
		_queryingPurchases = false;

		foreach(GooglePurchase p in purchases)
		{
			// Both store managers hear every inventory reply; each settles only its own section's skus.
			if(GetRemoteProduct(p.productId) == null) continue;
			Log("Query Inventory Purchase " + p.productId);
			ValidatePurchase(p);
		}
		foreach(GoogleSkuInfo s in skus)
		{
			Log("Query Inventory SKU " + s.productId);

		}

	}
	
	public virtual void LoadInventory()
	{
	}
	
	#endregion
	
	/// <summary>
	/// Builds a product for every entry in this store's section of RemoteConfig.config.
	/// </summary>
	protected List<StoreKitProduct> GetProducts()
	{
		List<StoreKitProduct> p = new List<StoreKitProduct>();
		
		StoreKitProductFactory fact = new StoreKitProductFactory();
		Properties config = RemoteConfig.config;
		
		List<Properties> prods = config.GetList<Properties>(configSection);
		foreach(Properties iapDef in prods)
		{
			StoreKitProduct product = fact.FromProperties( iapDef );
			p.Add(product);
		}
		
		return p;
	}
	
	/// <summary>
	/// Linear search of this store's section of the "config" entry; returns null when no entry has
	/// the sku.
	/// </summary>
	public Properties GetRemoteProduct(string sku)
	{
		Properties config = RemoteConfig.instance.Get ("config");
		
		List<Properties> prods = config.GetList<Properties>(configSection);
		foreach(Properties iapDef in prods)
		{
			if(iapDef.GetString("sku") == sku) return iapDef;
		}
		return null;
	}
	
	public void QueuePurchaseAndLoad(string sku)
	{
		_purchasingSku = sku;
		LoadInventory();
	}
	
	
	#region Screen and App Management
	
	public virtual void LockScreen(string text)
	{
		_talkingToStore = true;
		// Each call starts another TimeoutController, which ends early once UnlockScreen runs.
		StartCoroutine("TimeoutController");
		
	}
	
	public virtual void UnlockScreen()
	{
		_talkingToStore = false;
	}
	
	public void userPressedEscape()
	{
		FlowManager.instance.popPanel();
	}
	
	public void appEnteredForeground()
	{
		
	}
	
	public void servePanel()
	{

	}
	
	public void unservePanel()
	{
	}
	#endregion
	
	protected void Log(string msg)
	{
		if(verbose) Debug.Log(msg);
	}
	
	public struct ProductSorter : IComparer<StoreKitProduct>
    {
        /// <summary>
        /// Sorts by price from highest to lowest and breaks ties by title: with prices 4.99 and
        /// 1.99 the comparison gives -1, so 4.99 comes first.
        /// </summary>
        public int Compare(StoreKitProduct x, StoreKitProduct y)
        {
			if(x.priceFloat == y.priceFloat) return string.Compare(x.title, y.title);
            return (x.priceFloat >= y.priceFloat) ? -1 : 1;
        }
    }
}

/*
 * Offers a single product when a boost needs it, showing the panel by moving it to the origin and
 * hiding it by moving it to -500, -500. Yes waits until the store can take payments, then listens
 * to the purchase events and asks the StoreManager to buy. A matching success plays the boost,
 * while No clears the boost slots.
 */
using UnityEngine;

public class SuggestIAPScreen : MonoBehaviour
{
	
	private Properties _sku;
	private BoostManager _boostManager;
	private StoreManager _storeManager;
	
	public SpriteText _description;
	private string _descriptionFormat;
	
	public ApplifierRewarderPanel _applifierRewarderPanel;
	
	
	void Start()
	{
		// A video-ad request from the rewarder panel hides this screen.
		_applifierRewarderPanel.userRequestedVideoAd += hide;
		// The label's authored text is kept as the template whose {quantity} token launchWithSKU
		// fills.
		_descriptionFormat = _description.Text;
	}
	
	void OnDestroy()
	{
		_applifierRewarderPanel.userRequestedVideoAd -= hide;
		// Handlers added by attemptPurchaseRequest are removed here too, in case a purchase is
		// still pending when the object is destroyed.
		GoogleIABManager.purchaseSucceededEvent -= purchaseCompleted;
		GoogleIABManager.purchaseFailedEvent -= purchaseFailed;
	}
	
	private void hide()
	{
		Vector3 pos = transform.localPosition;
		pos.x = -500;
		pos.y = -500;
		transform.localPosition = pos;
	}
	
	public string getCurrentSKUString()
	{
		// Null until launchWithSKU has set a product.
		return _sku == null ? null : _sku.GetString("sku");
	}
	
	public void launchWithSKU(Properties sku, StoreManager storeManager, BoostManager boostManager, int coinDiff)
	{
		Vector3 pos = transform.localPosition;
		pos.x = 0;
		pos.y = 0;
		transform.localPosition = pos;
		
		_sku = sku;
		_storeManager = storeManager;
		_boostManager = boostManager;
		
		// The bounty is shown with group separators, so 12000 reads as "12,000" in cultures that
		// use commas.
		int quantity = _sku.GetInt("bounty");
		_description.Text = _descriptionFormat.Replace("{quantity}", quantity.ToString("n0")); 
	}
	
	/// <summary>
	/// The success event fires for every purchase, so other skus are ignored and the handlers
	/// unsubscribe after a match or a failure.
	/// </summary>
	private void purchaseCompleted(GooglePurchase purchase)
	{
		Debug.Log("PURCHASING: " + purchase.productId);
		if(purchase.productId != _sku.GetString("sku"))
			return;
		
		Debug.Log("PURCHASED: " + purchase.productId);
		GoogleIABManager.purchaseSucceededEvent -= purchaseCompleted;
		GoogleIABManager.purchaseFailedEvent -= purchaseFailed;
		_boostManager.play();
	}
	
	private void purchaseFailed(string error)
	{
		GoogleIABManager.purchaseSucceededEvent -= purchaseCompleted;
		GoogleIABManager.purchaseFailedEvent -= purchaseFailed;
	}
	
	/// <summary>
	/// Retries every half second until payments are possible.
	/// </summary>
	private void attemptPurchaseRequest()
	{
		if(_storeManager.canMakePayments)
		{
			// buy shit
			Debug.Log("Attempting to suggest sku: " + _sku);
			GoogleIABManager.purchaseSucceededEvent += purchaseCompleted;
			GoogleIABManager.purchaseFailedEvent += purchaseFailed;
			_storeManager.PurchaseSku(_sku.GetString("sku"));
		}
		else
		{
			Invoke("attemptPurchaseRequest", 0.5f);
		}
	}
	
	public void userHitYes()
	{
		// The first attempt is delayed half a second, while the screen hides at once.
		Invoke("attemptPurchaseRequest", 0.5f);
		hide();
	}
	
	public void userHitNo()
	{
		_boostManager.clearSlots();
		hide();
	}
}

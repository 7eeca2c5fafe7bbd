/*
 * One row of the in-app purchase list. setProduct copies price and SKU from a StoreKitProduct and
 * can put a texture on the coin pile. setDescription adds a localized unit word, and purchaseItem
 * hands the SKU to the assigned store manager.
 */
using UnityEngine;
using System;

public class IAPListItem : MonoBehaviour
{
	public UIButton purchaseButton;
	public SpriteText priceText;
	public SpriteText miscText;
	public GameObject coinPileRank; // the coin pile graphic to display
	public SpriteText descriptionText;
	public GameObject banner; // the banner to display perk/savings
	
	StoreKitProduct _product;
	bool _isLivesBased = false;
   
	bool _bestDeal = false;
	int _bounty = 0;
	string _SKU = "EXAMPLE_SKU";
	string _description = "1,000";
	string _price = "$0.00";
	
	StoreManagerBase _storeManager;
	
	public void sync()
	{
		// Rewrites the price from the product, so setProduct must have run first. The description
		// is written here without the unit word that setDescription adds.
		priceText.Text = _product.currencySymbol + _product.price;
		descriptionText.Text = _description;
		setBestDeal(_bestDeal);
	}
	
	public void show()
	{
		Rendering.ShowObject(purchaseButton.transform);
		Rendering.ShowObject(priceText.transform);
		Rendering.ShowObject(miscText.transform);
		Rendering.ShowObject(descriptionText.transform);
		
		if (coinPileRank != null)
			Rendering.ShowObject(coinPileRank.transform);
		
		if (banner != null)
			Rendering.ShowObject(banner.transform);
	}
	
	public void hide()
	{
	}
	
	public void setPrice(string price)
	{
		_price = price;
		priceText.Text = _price;
	}
	
	public void setDescription(string description)
	{
		_description = description;
		// The unit word follows livesBased from setProduct, so set the product before the
		// description. For example, "1,000" gets a space and the localized coins text.
		descriptionText.Text = _description + " " + (_isLivesBased ? LocalText.GetLocalizedString("lives") : LocalText.GetLocalizedString("coins"));
	}
	
	public void setBestDeal(bool isBestDeal)
	{   
		_bestDeal = isBestDeal;
	}
	
	public void setSKU(string SKU)
	{
		_SKU = SKU;
	}
	
	public void setBounty(int bounty)
	{
		_bounty = bounty;
	}
	
	public int getBounty()
	{
	   return _bounty;
	}
	
	public void setProduct(StoreKitProduct product, Texture2D rank, Properties remoteProduct, bool livesBased = false)
	{
      _product = product;
      _isLivesBased = livesBased;
		setPrice(_product.currencySymbol + _product.price);
		setSKU(_product.productIdentifier);

		// The texture changes only when both a coin pile object and a rank texture are given.
		if (coinPileRank != null && rank != null)
		{
			coinPileRank.renderer.material.mainTexture = rank;
		}		
	}
	
	public void setStoreManager(StoreManagerBase manager)
	{
		_storeManager = manager;
	}

	private string shortSKU
	{
		get
		{
			// The SKU with a fixed consumable prefix removed.
			return _SKU.Replace("aquapop.consumable.", string.Empty);
		}
	}
	
	void purchaseItem()
	{
		 // setStoreManager must have been called first. The full SKU, not shortSKU, is passed on.
		 _storeManager.PurchaseSku(_SKU);
	}
}

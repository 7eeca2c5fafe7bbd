/*
 * Popup that offers a boost for coins: initialize fills in name, description, price and icon, and
 * the claim, pass and get-coins handlers raise events for the owner. toggleAffordable swaps the z
 * depth of the claim and coins buttons, and isAffordable reads that depth back.
 */
using System;
using UnityEngine;

public class UberBoostPopupScreen : MonoBehaviour
{
	public SpriteText _titleText;
	public SpriteText _priceText;
	public SpriteText _descriptionText;
	public GameObject _claimButton;
	public GameObject _coinsButton;
	
	public GameObject _boostIcon;
	public UberBoostPopupScreenTextureHelper _helper;
	
	int _cost;
	
	public event Action claimUberBoost;
    public event Action passUberBoost;
	public event Action getMoreCoins;
	
	public bool isAffordable()
	{
	    // True when toggleAffordable(true) last pushed the coins button to z 25.
	    return _coinsButton.transform.localPosition.z > 0;
	}
	
	public void initialize(string baseCostText,UberBoostPopupCalculator calc)
	{
		_titleText.text = calc.name;
		_descriptionText.text = calc.description;
		updateCost(calc.cost, baseCostText);
		_boostIcon.renderer.material.mainTexture = _helper.getTextureForType(calc.boostType);
	}

    public void updateCost(int cost, string baseCostText)
    {
        _cost = cost;
        // Fills {qty} with the cost, using group separators.
        _priceText.Text = baseCostText.Replace("{qty}", _cost.ToString("n0"));
    }
	
	void changeZPosition(GameObject obj, float zPos)
	{
		Vector3 pos = obj.transform.localPosition;
		pos.z = zPos;
		obj.transform.localPosition = pos;
	}
	
	public void toggleAffordable(bool affordable)
	{
		if(affordable)
		{
			changeZPosition(_claimButton, 0);
			changeZPosition(_coinsButton, 25);
		}
		else
		{
			changeZPosition(_claimButton, 25);
			changeZPosition(_coinsButton, 0);
		}
	}
	
	void claim()
	{
		Debug.Log("UBER BOOST POPUP: CLAIMED");
	    // Each handler raises its event directly, so a subscriber must be attached before any of
	    // these buttons is used.
	    claimUberBoost();
	}
	
    void pass()
    {
		Debug.Log("UBER BOOST POPUP: PASSED");
        passUberBoost();
    }
    
    void getCoins()
    {
		Debug.Log("UBER BOOST POPUP: GET COINS");
    	getMoreCoins();
    }
}

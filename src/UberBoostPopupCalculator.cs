/*
 * Holds one boost's popup state: a percent chance that the popup appears, and an index into its
 * price list. canAppear rolls a whole number from 0 to 100 and passes when the roll is at or below
 * the chance. A chance of 7 therefore passes on 8 of 101 rolls, and a negative chance never
 * passes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
public class UberBoostPopupCalculator
{
	string _name;
	string _description;
	List<int> _prices;
	int _priceIndex;
	float _currentPercent;
	float _percentStep;
	string _priceKey;
	
	UberBoostType _eBoostType;
	
	public UberBoostPopupCalculator(float currentPercent, float percentPerStep, UberBoostType uberBoostType, uberBoostData data)
	{
		_currentPercent = currentPercent;
		_percentStep = percentPerStep;
		_eBoostType = uberBoostType;
		_prices = data.prices;
		_priceIndex = data.priceIndex; 
		_name = data.name;
		_priceKey = data.priceKey;
		_description = data.description;
	}
	
	
	public UberBoostType boostType { get { return _eBoostType; } }
    public int cost { get { return _prices[_priceIndex]; } }
	
	public int priceIndex { get { return _priceIndex ;} }
	
	public float percentStep { get { return _percentStep; } }
	
	public float currentPercent { get { return _currentPercent; } }
    public string name { get { return _name; } }
	
	public string priceKey { get { return _priceKey; } }
	
	public string description { get { return _description; } }
	
	public bool canAppear()
	{
		float appearanceChance = Random.Range (0, 101);
		return appearanceChance <= _currentPercent;
	}
	
	public void reset()
	{
		_priceIndex = 0;
		resetAppearancePossibility();
	}
	
	public void incrementPrice()
	{
		// Past the last price it returns to the first price and a chance of -21; otherwise a
		// chance of 100 makes the next check always pass.
		if( ++_priceIndex >= _prices.Count )
		{
			reset();
		}
		else
		{
		    setAppearanceChance(100);
		}
	}
	
	public void incrementAppearancePossibility( float customNum = 0 )
	{
	   // A zero argument means the default step; with a step of 7, a chance of -21 reaches 0 after
	   // three calls.
	   float at = customNum == 0 ? _percentStep : customNum;
	   _currentPercent +=  at;
        Debug.Log("Uber Boost Screen added: " + at + "% chance to appear with:" + _currentPercent + "% total chance of appearing");
	}
	
	public void resetAppearancePossibility()
	{
	    _currentPercent = -21;
	}
	
	public void setAppearanceChance(int percentChance)
	{
	    _currentPercent = percentChance;
	}
}

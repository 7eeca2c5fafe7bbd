/*
 * Keeps one calculator for each boost type the builder defines and picks one of them as active.
 * The price, the price text and price increments all go through that calculator, and pushData
 * saves every calculator.
 */
using UnityEngine;
using System.Collections.Generic;

public class UberBoostPopupSystem
{
	private Dictionary<UberBoostType, UberBoostPopupCalculator> _popupData;
	private UberBoostType _activeCalculatorType = UberBoostType.UBERBOOST_NONE;
		
	public UberBoostPopupSystem()
	{
        _popupData = new Dictionary<UberBoostType, UberBoostPopupCalculator>();
		UberBoostPopupSystemBuilder builder = new UberBoostPopupSystemBuilder();
		builder.buildDictionary( _popupData, this );
		
		//Determine current active type...
		List<UberBoostType> existingTypes = new List<UberBoostType>();
		_activeCalculatorType = UberBoostType.UBERBOOST_NONE;
		// Walks the enum up to UBERBOOST_NONE; the last type with a nonzero price index or a
		// positive chance becomes active.
		for(UberBoostType t = UberBoostType.UBERBOOST_CHAINBOMBS; t < UberBoostType.UBERBOOST_NONE; t++)
		{
			if(_popupData.ContainsKey(t))
			{
				existingTypes.Add(t);
				if(_popupData[t].priceIndex != 0 || _popupData[t].currentPercent > 0)
				{
					_activeCalculatorType = t;	
				}
			}
		}
		
		if(_activeCalculatorType == UberBoostType.UBERBOOST_NONE)
		{
			// When no type qualifies, as on a first run with chance -50 and index 0, a random
			// built type is picked; Random.Range's upper bound is exclusive, so every type can be
			// chosen.
			_activeCalculatorType = existingTypes[Random.Range(0, existingTypes.Count)];
		}
	}
	
	~UberBoostPopupSystem ()
	{
	    _popupData = null;
	}
	
	public int currentPrice()
	{
		return activeCalculator().cost;
	}
	
	public string priceDescriptionForCurrentPrice()
	{
		// Price index 0 gets the first-purchase text, and later prices get the buy-again text.
		return activeCalculator().priceIndex == 0 ? Translations.Xlat("buyultraboost") : Translations.Xlat("buyagain");
	}
	
	public UberBoostPopupCalculator activeCalculator()
	{
		return _popupData[_activeCalculatorType];
	}

	public void reset()
	{
		foreach(UberBoostPopupCalculator calc in _popupData.Values)
		{
			calc.reset();
		}
	}

	public void incrementPrice()
	{
		activeCalculator().incrementPrice();
	}
	
	public void pushData()
	{
		List<UberBoostPopupCalculator> list = new List<UberBoostPopupCalculator>();
		list.AddRange(_popupData.Values);
		UberBoostDataSaver.pushData( list );
	}
	
	public UberBoostPopupCalculator getPopCalculatorForUberBoostType(UberBoostType type)
	{
		// The dictionary indexer throws for a type the builder did not define.
		return _popupData[type];
	}
	

}

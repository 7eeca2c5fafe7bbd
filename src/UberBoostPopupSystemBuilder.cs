/*
 * Defines the boosts the popup system offers and turns them, together with saved progress, into
 * calculators. The constructor gives two boost types three descending coin prices each and reads
 * their saved price index from Persistence. pullData adds each type's saved appearance chance from
 * PlayerData's popup table, keyed by the type's name, and buildDictionary stores the results by
 * type.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Static definition of one boost: display name, description, price list, saved price index, and
/// the Persistence key that index is saved under.
/// </summary>
public struct uberBoostData
{
	public string name;
	public string description;
	public List<int> prices;
	public int priceIndex;
	public string priceKey;
	
	public uberBoostData(string n, string d, string k, List<int> p, int i)
	{
		name = n;
		description = d;
		priceKey = k;
		prices = p;
		priceIndex = i;
	}
}

public class UberBoostPopupSystemBuilder
{
	private Dictionary<UberBoostType, uberBoostData> _dataDictionary;

	public UberBoostPopupSystemBuilder()
	{
	    _dataDictionary = new Dictionary<UberBoostType, uberBoostData>();
	
	    List<int> chainBombPrices = new List<int>();
        chainBombPrices.Add(15000);
        chainBombPrices.Add(12000);
		chainBombPrices.Add(10000);
        _dataDictionary.Add(UberBoostType.UBERBOOST_CHAINBOMBS,
            new uberBoostData( "Cocoa La Bomba", Translations.Xlat("producefiery"), "currentuberboostprice", chainBombPrices, Persistence.GetInt("currentuberboostprice")));
            
        List<int> fruitBombPrices = new List<int>();
        fruitBombPrices.Add(6000);
        fruitBombPrices.Add(5000);
		fruitBombPrices.Add(4000);
        _dataDictionary.Add(UberBoostType.UBERBOOST_FIREORANGE,
            new uberBoostData("Scorchin Orange", Translations.Xlat("orangesfireballs"), "currentuberboostprice_firebomb", fruitBombPrices, Persistence.GetInt("currentuberboostprice_firebomb")));
	}
	
	public void buildDictionary(Dictionary<UberBoostType, UberBoostPopupCalculator> data, UberBoostPopupSystem popupSystem)
	{
		
		//Builder data
		List<UberBoostPopupCalculator> saveList = pullData(popupSystem);
		
		foreach( UberBoostPopupCalculator calc in saveList )
	    {
	    	data.Add( calc.boostType, calc );
	    }
	}
	
	private List<UberBoostPopupCalculator> pullData(UberBoostPopupSystem popupSystem)
	{
        Hashtable saveTable = PlayerData.instance.uberBoostPopupData;
        if (saveTable == null)
	    {
	        saveTable = new Hashtable();	
	    }
	    
		List<UberBoostPopupCalculator> list = new List<UberBoostPopupCalculator>();
        // Every calculator steps its chance by 7 points.
        float percentChanceIncrement = 0.7f * 10;

        for (UberBoostType i = UberBoostType.UBERBOOST_CHAINBOMBS; i < UberBoostType.UBERBOOST_NONE; i++)
        {
            // Only types defined in the constructor get a calculator.
            if (!_dataDictionary.ContainsKey(i))  continue;

            // Unsaved types start at -50, so with steps of 7 the chance first becomes positive
            // after eight increments: -50 plus 56 is 6.
            float percentChance = -50;
            if (saveTable.ContainsKey(i.ToString()))
            {
                var o = saveTable[i.ToString()];
                percentChance = float.Parse(o.ToString());
            }
            
		    UberBoostPopupCalculator newCalc = new UberBoostPopupCalculator(percentChance, percentChanceIncrement, i, _dataDictionary[i]);
		    list.Add(newCalc);
        }
        return list;
	}


}

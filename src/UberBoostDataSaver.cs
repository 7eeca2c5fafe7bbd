/*
 * Writes each calculator's appearance chance into PlayerData's popup table, keyed by boost type
 * name, and its price index into Persistence under its price key; UberBoostPopupSystemBuilder
 * reads the same keys back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UberBoostDataSaver 
{
	public static void pushData(List<UberBoostPopupCalculator> data)
	{
		Hashtable saveTable = PlayerData.instance.uberBoostPopupData;
		if (saveTable == null)
	    {
	        saveTable = new Hashtable();	
	    }
	    
	    foreach(UberBoostPopupCalculator calc in data)
	    {
	        saveTable[calc.boostType.ToString()] = calc.currentPercent;
	        Persistence.SetInt(calc.priceKey, calc.priceIndex);
	    }	
	    
	    PlayerData.instance.uberBoostPopupData = saveTable;
	}
}

/*
 * Fills a scroll list with one row per boost type found in the player's boost usage counts. Each
 * row is made by the stats screen from the cell prefab and gets the boost's name, its icon texture
 * and a usage line, so a count of 3 reads "used 3 times".
 */
using UnityEngine;

public class BoostsStatsScrollViewBuilder
{
	GameObject _cellPrefab;
	PlayerStatsScreen _statsScreen;
	
	public BoostsStatsScrollViewBuilder (GameObject cellPrefab, PlayerStatsScreen statsScreen)
	{
		this._cellPrefab = cellPrefab;
		this._statsScreen = statsScreen;
	}
	
	public void populateScrollListWithStats(UIScrollList list, PlayerStatistics stats)
	{
		// Old rows are cleared first, so calling this again rebuilds the list instead of appending
		// duplicate rows.
		list.ClearList(true);
		
		foreach (BoostTypes boostType in stats._boostsUsed.Keys)
		{
			GameObject g = _statsScreen.instantiateItem(_cellPrefab);
			
			BoostStatTableCell cell = g.GetComponentInChildren<BoostStatTableCell>();
			UIListItemContainer item = g.GetComponent<UIListItemContainer>();
			
			cell.basicText.Text = "used " + stats._boostsUsed[ boostType ] + " times";
			cell.title.Text = _statsScreen.boostsStatshelper.getNameForBoostType( boostType );
 			
			cell.icon.renderer.material.mainTexture = _statsScreen.boostsStatshelper.getTextureForBoostType( boostType );
			
			list.AddItem(item);
		}
	}
}

/*
 * Reports how many distinct colours a turn destroyed, counting each colour from Red through
 * Magenta that has a positive count; 3 red and 2 blue report 2.
 */
using System.Collections.Generic;
public class MultiColoredChainAchievementFamily : AchievementFamilyObject
{
	public MultiColoredChainAchievementFamily():base()
	{
	}
	
	public override List<AchievementObject> reportProgress(EndOfTurnDestroyedTilesData data)
	{
		float progress = 0.0f;
		
		Dictionary<TileType, int> dict = data.getTilesDestroyed();
		
		for (TileType i = TileType.Red; i <= TileType.Magenta; i++)
		{
			if (dict.ContainsKey(i) && dict[i] > 0)
			{
				progress++;
			}
		}
		
		return reportProgress(progress);
	}
}

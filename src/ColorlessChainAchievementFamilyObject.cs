/*
 * Counts every tile destroyed in a turn, but only when the data reports the turn as colourless;
 * any other turn reports 0.
 */
using System.Collections.Generic;
public class ColorlessChainAchievementFamilyObject : AchievementFamilyObject
{
	public ColorlessChainAchievementFamilyObject():base()
	{
	}
	
	public override List<AchievementObject> reportProgress(EndOfTurnDestroyedTilesData data)
	{
		float progress = 0.0f;
		
		if (data.colorLess())
		{
			Dictionary<TileType, int> dict = data.getTilesDestroyed();
			foreach (int i in dict.Values)
			{
				progress += i;
			}
		}
		
		return reportProgress(progress);
	}
}

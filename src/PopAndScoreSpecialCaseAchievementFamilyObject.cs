/*
 * Checks end-of-round totals for missions that need both a tile count and a score condition. Each
 * completion sends its analytics, real-time families stop at the first one, and completed missions
 * leave the family.
 */
using System.Collections.Generic;
public class PopAndScoreSpecialCaseAchievementFamilyObject : AchievementFamilyObject
{
	public PopAndScoreSpecialCaseAchievementFamilyObject():base()
	{
	}
	
	public override List<AchievementObject> reportProgress(EndOfRoundData data)
	{
		List<AchievementObject> achievements = new List<AchievementObject>();
		int numberDestroyed = data.getTotalDestroyedTiles();
		int numberScore = (int)data._totalScore;
		
		// The foreach casts each mission to the pop-and-score subclass, which the builder creates
		// for this type.
		foreach (PopAndScoreSpecialCaseAchievementObject obj in _achievements)
		{
			if (obj.isComplete(numberDestroyed, numberScore))
			{
				achievements.Add(obj);
				obj.sendAnalyticsData();
				if (_realTime)
				{
					break;
				}
			}
		}
		
		//remove objects...
		foreach (AchievementObject obj in achievements)
		{
			// Removal is done in a second loop because changing _achievements during the first
			// foreach would throw.
			_achievements.Remove(obj);
		}
		
		return achievements;
	}
}

/*
 * Writes achievement progress into PlayerData as a hashtable of reference names. Completed and
 * unclaimed achievements become name lists, the achievements list keeps its order under ordered,
 * and each achievement's attempted-rounds count is stored under a rounds_ key.
 */
using System.Collections;
using System.Collections.Generic;

public class AchievementSerializer
{
	public void serializeAchievements(List<AchievementObject> completed, List<AchievementObject> achievements, List<AchievementObject> unclaimed)
	{
		Hashtable hashtable = new Hashtable();
		ArrayList completedNames = new ArrayList();
		foreach (AchievementObject achievement in completed)
		{
			completedNames.Add(achievement.getReferenceName());
		}
		ArrayList unclaimedNames = new ArrayList();
		foreach (AchievementObject achievement in unclaimed)
		{
			unclaimedNames.Add(achievement.getReferenceName());
		}
		ArrayList orderedNames = new ArrayList();
		foreach (AchievementObject achievement in achievements)
		{
			orderedNames.Add(achievement.getReferenceName());
		}
		foreach (AchievementObject achievement in achievements)
		{
			// E.g. an achievement named m1 with 3 rounds attempted stores rounds_m1 = 3.
			hashtable["rounds_" + achievement.getReferenceName()] = achievement.roundsAttempted;
		}
		hashtable["completed"] = completedNames;
		hashtable["unclaimed"] = unclaimedNames;
		hashtable["ordered"] = orderedNames;
		PlayerData.instance.achievementData = hashtable;
	}
}

using System.Collections;
using System.Collections.Generic;

public class AchievementSerializer
{
	/// <summary>
	/// Stores reference names only, so loading must match names against the configured
	/// achievements; rounds are saved only for the ordered list.
	/// </summary>
	public void serializeAchievements(List<AchievementObject> completed, List<AchievementObject> achievements, List<AchievementObject> unclaimed)
	{
		Hashtable hashtable = new Hashtable();
		ArrayList arrayList = new ArrayList();
		foreach (AchievementObject item in completed)
		{
			arrayList.Add(item.getReferenceName());
		}
		ArrayList arrayList2 = new ArrayList();
		foreach (AchievementObject item2 in unclaimed)
		{
			arrayList2.Add(item2.getReferenceName());
		}
		ArrayList arrayList3 = new ArrayList();
		foreach (AchievementObject achievement in achievements)
		{
			arrayList3.Add(achievement.getReferenceName());
		}
		foreach (AchievementObject achievement2 in achievements)
		{
			hashtable["rounds_" + achievement2.getReferenceName()] = achievement2.roundsAttempted;
		}
		hashtable["completed"] = arrayList;
		hashtable["unclaimed"] = arrayList2;
		hashtable["ordered"] = arrayList3;
		PlayerData.instance.achievementData = hashtable;
	}
}

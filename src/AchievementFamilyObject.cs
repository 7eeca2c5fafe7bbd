/*
 * Groups achievements that share a threshold progression and marks them won when a reported value
 * reaches their threshold. initialize links every achievement back to this family, so each one can
 * build its title from the family description and be removed through it. A number report checks
 * the pending achievements in list order, returns those completed and drops them from the list, so
 * a completed achievement is not checked again. In real-time mode at most one achievement
 * completes per report.
 */
using System.Collections.Generic;
using UnityEngine;

public class AchievementFamilyObject
{
	protected List<AchievementObject> _achievements;

	protected string _familyPrefix;

	protected string _familyDescription;

	protected bool _realTime;

	public void initialize(List<AchievementObject> achievements, string familyPrefix, string familyDescription, bool realTime)
	{
		_achievements = achievements;
		_familyPrefix = familyPrefix;
		_familyDescription = familyDescription;
		_realTime = realTime;
		foreach (AchievementObject achievement in _achievements)
		{
			// The back-link must be set before reportProgress runs, because sendAnalyticsData
			// builds its title through the family.
			achievement.achievementFamily = this;
		}
	}

	public virtual List<AchievementObject> reportProgress(float number)
	{
		List<AchievementObject> list = new List<AchievementObject>();
		foreach (AchievementObject achievement in _achievements)
		{
			if (achievement.isComplete(number))
			{
				list.Add(achievement);
				achievement.sendAnalyticsData();
				// Real time stops at the first match; e.g. thresholds 10 and 20 with a report of
				// 25 complete only whichever comes first in the list.
				if (_realTime)
				{
					break;
				}
			}
		}
		// Removal happens after the scan because removing from _achievements while enumerating it
		// would throw.
		foreach (AchievementObject item in list)
		{
			_achievements.Remove(item);
		}
		return list;
	}

	public virtual List<AchievementObject> reportProgress(EndOfTurnDestroyedTilesData data)
	{
		return new List<AchievementObject>();
	}

	public virtual List<AchievementObject> reportProgress(EndOfRoundData data)
	{
		return new List<AchievementObject>();
	}

	public void orderAscending()
	{
	}

	public void orderDescending()
	{
	}

	public bool isRealTime()
	{
		return _realTime;
	}

	public string getFamilyPrefix()
	{
		return _familyPrefix;
	}

	public string getFamilyDescription()
	{
		return _familyDescription;
	}

	public List<AchievementObject> getAchievements()
	{
		return _achievements;
	}

	public AchievementObject getAchievementById(string refId)
	{
		foreach (AchievementObject achievement in _achievements)
		{
			if (achievement.getReferenceName().Equals(refId))
			{
				return achievement;
			}
		}
		return null;
	}

	public void removeAchievement(AchievementObject achievement)
	{
		_achievements.Remove(achievement);
	}

	public void printDebugInfo()
	{
		Debug.Log("ACHIEVEMENT FAMILY: " + _familyDescription);
		foreach (AchievementObject achievement in _achievements)
		{
			achievement.printDebugInfo();
		}
	}

	public AchievementObject getNextAchievement()
	{
		// Linear scan for the smallest order(); on ties the earlier entry wins, since only a
		// strictly smaller order moves nextIndex.
		int nextIndex = 0;
		if (_achievements.Count == 0)
		{
			return null;
		}
		if (_achievements.Count != 1)
		{
			for (int i = 1; i < _achievements.Count; i++)
			{
				if (_achievements[i].order() < _achievements[nextIndex].order())
				{
					nextIndex = i;
				}
			}
		}
		return _achievements[nextIndex];
	}
}

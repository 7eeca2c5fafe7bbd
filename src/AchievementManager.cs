/*
 * Holds every achievement family, grouped by achievement type as loaded from config at
 * construction, and routes progress reports to them. A typed report goes only to that type's
 * families, gathers what they complete and appends it to a completed list. A broadcast sends round
 * or turn data to every family of every type and returns the results without adding them to that
 * list. Lookups by reference id search all families, and the real-time families supply the list of
 * currently active round achievements.
 */
using System.Collections.Generic;

public class AchievementManager
{
	private Dictionary<AchievementTypes, List<AchievementFamilyObject>> _achievements;

	private List<AchievementObject> _completedAchievements;

	public AchievementManager()
	{
		_completedAchievements = new List<AchievementObject>();
		AchievementsBuilder achievementsBuilder = new AchievementsBuilder();
		_achievements = achievementsBuilder.loadAchievementsFromConfig();
	}

	public bool isFamilyTypeMission(AchievementTypes type)
	{
		// A type absent from config is not a mission type; when present, the first family's
		// real-time flag stands for the whole type.
		if (!_achievements.ContainsKey(type))
		{
			return false;
		}
		return _achievements[type][0].isRealTime();
	}

	public List<AchievementObject> reportProgess(float amount, AchievementTypes type)
	{
		// Unknown types report nothing rather than throwing on the dictionary lookup.
		if (!_achievements.ContainsKey(type))
		{
			return new List<AchievementObject>();
		}
		List<AchievementObject> list = new List<AchievementObject>();
		foreach (AchievementFamilyObject family in _achievements[type])
		{
			list.AddRange(family.reportProgress(amount));
		}
		// Completed results are recorded here as well as returned, so getCompletedAchievements
		// includes them.
		reportAchievements(list);
		return list;
	}

	public List<AchievementObject> reportProgess(EndOfTurnDestroyedTilesData data, AchievementTypes type)
	{
		if (!_achievements.ContainsKey(type))
		{
			return new List<AchievementObject>();
		}
		List<AchievementObject> list = new List<AchievementObject>();
		foreach (AchievementFamilyObject family in _achievements[type])
		{
			list.AddRange(family.reportProgress(data));
		}
		reportAchievements(list);
		return list;
	}

	public List<AchievementObject> reportProgess(EndOfRoundData data, AchievementTypes type)
	{
		if (!_achievements.ContainsKey(type))
		{
			return new List<AchievementObject>();
		}
		List<AchievementObject> list = new List<AchievementObject>();
		foreach (AchievementFamilyObject family in _achievements[type])
		{
			list.AddRange(family.reportProgress(data));
		}
		reportAchievements(list);
		return list;
	}

	public List<AchievementObject> broadcastProgress(EndOfRoundData data)
	{
		List<AchievementObject> list = new List<AchievementObject>();
		foreach (List<AchievementFamilyObject> families in _achievements.Values)
		{
			foreach (AchievementFamilyObject family in families)
			{
				list.AddRange(family.reportProgress(data));
			}
		}
		// Results are only returned; _completedAchievements is left as it was.
		return list;
	}

	public List<AchievementObject> broadcastProgress(EndOfTurnDestroyedTilesData data)
	{
		List<AchievementObject> list = new List<AchievementObject>();
		foreach (List<AchievementFamilyObject> families in _achievements.Values)
		{
			foreach (AchievementFamilyObject family in families)
			{
				list.AddRange(family.reportProgress(data));
			}
		}
		return list;
	}

	private void reportAchievements(List<AchievementObject> unlockedAchievements)
	{
		foreach (AchievementObject unlockedAchievement in unlockedAchievements)
		{
			_completedAchievements.Add(unlockedAchievement);
		}
	}

	public void removeAchievement(AchievementObject achievement)
	{
		// Takes the achievement out of its family via the back-link set in the family's
		// initialize, then counts it as completed.
		achievement.achievementFamily.removeAchievement(achievement);
		_completedAchievements.Add(achievement);
	}

	/// <summary>
	/// Returns the first family, in dictionary then list order, that holds refId, or null when none
	/// does.
	/// </summary>
	private AchievementFamilyObject getFamilyByReferenceId(string refId)
	{
		foreach (List<AchievementFamilyObject> families in _achievements.Values)
		{
			foreach (AchievementFamilyObject family in families)
			{
				if (family.getAchievementById(refId) != null)
				{
					return family;
				}
			}
		}
		return null;
	}

	public void removeAchievementByReferenceId(string refId)
	{
		AchievementFamilyObject family = getFamilyByReferenceId(refId);
		if (family != null)
		{
			// Unlike removeAchievement, this drops the achievement without adding it to the
			// completed list.
			family.removeAchievement(family.getAchievementById(refId));
		}
	}

	public AchievementObject getAchievementById(string refId)
	{
		AchievementFamilyObject family = getFamilyByReferenceId(refId);
		if (family == null)
		{
			return null;
		}
		return family.getAchievementById(refId);
	}

	public List<AchievementObject> getCompletedAchievements()
	{
		return _completedAchievements;
	}

	public void printDebugInfo()
	{
		foreach (List<AchievementFamilyObject> families in _achievements.Values)
		{
			foreach (AchievementFamilyObject family in families)
			{
				family.printDebugInfo();
			}
		}
	}

	public List<AchievementObject> getNextUnorderedActiveRoundAchievementList()
	{
		List<AchievementObject> list = new List<AchievementObject>();
		foreach (List<AchievementFamilyObject> families in _achievements.Values)
		{
			foreach (AchievementFamilyObject family in families)
			{
				if (family.isRealTime())
				{
					// Adds each real-time family's pending achievements as they stand, families in
					// dictionary order.
					list.AddRange(family.getAchievements());
				}
			}
		}
		return list;
	}

	public List<AchievementObject> getNextOrderedActiveRoundAchievementList()
	{
		List<AchievementObject> list = getNextUnorderedActiveRoundAchievementList();
		// Sorts by order() ascending; List.Sort is unstable, so entries with equal orders may come
		// out in any relative order.
		list.Sort((i1, i2) => i1.order().CompareTo(i2.order()));
		return list;
	}
}

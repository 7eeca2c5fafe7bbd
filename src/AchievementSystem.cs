/*
 * Tracks the player's missions. A singleton created on first use keeps static fields for the
 * achievement manager, the ordered active-round list, the list of completed but unclaimed
 * missions, and a serializer. reset rebuilds all four and merges the player's saved achievement
 * data into them. Family-type progress only advances while one of that type is ready and none of
 * that type is waiting to be claimed; those completions become unclaimed and are reported to
 * Spectrum. claimAchievement pays the reward, promotes the next mission and saves, and roundOver
 * counts rounds spent on ready missions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using UnityEngine;
public class AchievementSystem : ScriptableObject
{
	
	/// <summary>
	/// Static, so it is shared by every instance; reset replaces it on each construction,
	/// discarding progress held by the previous objects.
	/// </summary>
	private static AchievementManager _manager = null;
	
	/// <summary>
	/// ActiveRoundAchievementsObject treats the first three entries as ready and the rest as
	/// locked.
	/// </summary>
	private static ActiveRoundAchievementsObject _activeRoundAchievements;
	
	private static AchievementSerializer _achievementSerializer;
	
	/// <summary>
	/// Completed missions whose reward is not yet claimed; getReadyAchievements lists them first,
	/// and they block further progress on their type.
	/// </summary>
	private static List<AchievementObject> _unclaimedAchievements;
	
	private static AchievementSystem _instance;
	
	/// <summary>
	/// Runs reset on every construction, including the CreateInstance call in instance, so saved
	/// data is loaded as soon as the singleton exists.
	/// </summary>
	public AchievementSystem()
	{
		reset();
	}
	
	public static AchievementSystem instance
	{
		get
		{
			// Created on first access and kept across scene loads by DontDestroyOnLoad.
			if (_instance == null)
			{
				_instance = ScriptableObject.CreateInstance<AchievementSystem>();
				DontDestroyOnLoad(_instance);
			}
			return _instance;
		}
	}
	
	/// <summary>
	/// Reports an id from saved data that the manager does not recognise, to the console and, when
	/// an AnalyticsManager exists, as a missions/error event.
	/// </summary>
	private void logAchievementError(string achievementId)
	{
		Debug.Log("ERROR WITH ACHIEVEMENT: " + achievementId);
		
		if (AnalyticsManager.instance)
		{
			AnalyticsManager.category1 = "missions";
			AnalyticsManager.category2 = "error";
			AnalyticsManager.instance.logEvent(achievementId);
		}
	}
	
	/// <summary>
	/// Rebuilds the active round from PlayerData.achievementData, a Hashtable holding string lists
	/// under "completed", "ordered" and "unclaimed", plus per-mission round counts under "rounds_"
	/// followed by the reference name.
	/// </summary>
	private void updateAchievementsWithSavedData()
	{
		Hashtable data = PlayerData.instance.achievementData;
		
		// With no saved data, the round starts from the manager's default ordered list.
		if (data == null)
		{
			_activeRoundAchievements.initialize(_manager.getNextOrderedActiveRoundAchievementList());
			return;
		}
		
		List<object> objCompletedAchievements;
		List<object> objOrderedAchievements;
		List<object> objUnclaimedAchievements;
		
		try
		{
			objCompletedAchievements = data["completed"] as List<object>;
			objOrderedAchievements = data["ordered"] as List<object>;
			objUnclaimedAchievements = data["unclaimed"] as List<object>;
		}
		catch
		{
			//this is a bug that logged data incorrectly... so a safety check
			return;
		}
		
		// `as` yields null for an absent or differently typed entry; the method then returns
		// before initialize, so the active round stays empty and reports no ready missions.
		if (objCompletedAchievements == null || objOrderedAchievements == null || objUnclaimedAchievements == null)
		{
			return;
		}
		
		List<AchievementObject> locals = new List<AchievementObject>();
		List<AchievementObject> orderedAchievements = new List<AchievementObject>();
		// Candidates start as the manager's unordered list. Example: saved order ["b","a"],
		// candidates a, b, c and completed ["c"] give b, a, and c is dropped as completed.
		locals.AddRange(_manager.getNextUnorderedActiveRoundAchievementList());
		
		int max = objOrderedAchievements.Count;
		for (int i = 0; i < max; i++)
		{
			string achievementRefName = (string)objOrderedAchievements[i];
			AchievementObject obj = null;
			foreach (AchievementObject localObj in locals)
			{
				if (localObj.getReferenceName() == achievementRefName)
				{
					obj = localObj;
					break;
				}
			}
			
			// A saved name with no matching candidate is skipped.
			if (obj == null)
			{
				//achievement has not been reported
				continue;
			}
			
			orderedAchievements.Add(obj);
			locals.Remove(obj);
		}
		
		// Candidates missing from the saved order are kept unless their reference name appears in
		// the completed list.
		foreach (AchievementObject local in locals)
		{
			if (objCompletedAchievements.Contains(local.getReferenceName()))
			{
			}
			else
			{
				orderedAchievements.Add(local);
			}
		}
		
		// The final order comes from each mission's order() value, ascending.
		orderedAchievements.Sort((i1, i2) => i1.order().CompareTo(i2.order()));
		
		foreach (AchievementObject obj in orderedAchievements)
		{
			int attempts = 0;
			// A Hashtable returns null for a missing key, so a mission with no saved count starts
			// at 0 attempts.
			if (data["rounds_" + obj.getReferenceName()] != null)
			{
				attempts = Convert.ToInt32(data["rounds_" + obj.getReferenceName()]);
			}
			
			obj.roundsAttempted = attempts;
		}

		
		// initialize copies the entries into its own list, so later changes to orderedAchievements
		// do not reach the active round.
		_activeRoundAchievements.initialize(orderedAchievements);
		
		// Unclaimed ids are resolved through the manager; unknown ids are logged and dropped.
		foreach (string achievementId in objUnclaimedAchievements)
		{
			AchievementObject obj = _manager.getAchievementById(achievementId);
			
			if (obj != null)
			{
				_unclaimedAchievements.Add(obj);
			}
			else
			{
				logAchievementError(achievementId);
			}
		}
		
		// Completed missions are taken out of the manager through removeAchievement; unknown ids
		// are logged.
		foreach (string completedAchievementId in objCompletedAchievements)
		{
			AchievementObject obj = _manager.getAchievementById(completedAchievementId);
			
			if (obj != null)
			{
				_manager.removeAchievement(obj);
			}
			else
			{
				logAchievementError(completedAchievementId);
			}
		}
	}
	
	public void reset()
	{
		if (_manager != null)
		{
			_manager = null;
			_activeRoundAchievements = null;
			_unclaimedAchievements = null;
			_achievementSerializer = null;
		}
		
		_manager = new AchievementManager();
		_activeRoundAchievements = new ActiveRoundAchievementsObject();
		_unclaimedAchievements = new List<AchievementObject>();
		_achievementSerializer = new AchievementSerializer();
		
		// Must run after the four fields are recreated, because it fills them.
		updateAchievementsWithSavedData();
	}
	
	/// <summary>
	/// Only completions still present in the active round, matched by reference name, become
	/// unclaimed.
	/// </summary>
	private void parseUnclaimedAchievements(List<AchievementObject> completedAchievements)
	{
		foreach (AchievementObject obj in completedAchievements)
		{
			if (_activeRoundAchievements.containsAchievement(obj))
			{
				_unclaimedAchievements.Add(obj);
			}
		}
	}
	
	public bool isAchievementUnclaimed(AchievementObject obj)
	{
		return _unclaimedAchievements.Contains(obj);
	}
	
	/// <summary>
	/// Logs the claim and removes the mission from both lists. It then pays the reward without a
	/// multiplier, flags the newly promoted third ready mission and saves.
	/// </summary>
	public void claimAchievement(AchievementObject obj)
	{
		if (AnalyticsManager.instance)
		{
			AnalyticsManager.category1 = "missions";
			AnalyticsManager.category2 = "claimed";
			AnalyticsManager.eventValue = obj.reward();
			AnalyticsManager.instance.logEvent(obj.title());
		}
		
		List<AchievementObject> objectList = new List<AchievementObject>();
		objectList.Add(obj);
		
		_unclaimedAchievements.Remove(obj);
		// Removing the mission shifts later ones forward, so a previously locked mission becomes
		// the third ready one.
		_activeRoundAchievements.achievementsCompleted(objectList);
		
		PlayerData.instance.addCoinsWithoutMultiplier(obj.reward());
		
		List<AchievementObject> achievements = _activeRoundAchievements.getReadyAchievements();
		
		if (achievements.Count >= 3)
		{
			// roundOver adds one to each ready mission, so this new one reads 0 after the next
			// roundOver call.
			achievements[2].roundsAttempted = -1; //if we do it at -2 or else.. sending wrong number on main screen
			
			//new
			if (AnalyticsManager.instance)
			{
				AnalyticsManager.category1 = "missions";
				AnalyticsManager.category2 = "new";
				AnalyticsManager.instance.logEvent(achievements[2].title());
			}
		}
		
		save();
	}
	
	/// <summary>
	/// Non-family types go straight to the manager and skip the unclaimed bookkeeping and Spectrum
	/// reporting. Family types advance only while a ready slot holds that type and no mission of
	/// that type is unclaimed; otherwise the result is an empty list.
	/// </summary>
	public List<AchievementObject> reportProgess(float amount, AchievementTypes type)
	{
		if (!_manager.isFamilyTypeMission(type))
		{
			return _manager.reportProgess(amount, type);
		}
		if (!_activeRoundAchievements.isAchievementTypeReady(type) || isAchievementTypeUnclaimed(type))
		{
			return new List<AchievementObject>();
		}
		
		List<AchievementObject> achievements = new List<AchievementObject>();
		
		if (!_activeRoundAchievements.isAchievementTypeReady(type))
		{
			return achievements;
		}
		
		achievements = _manager.reportProgess(amount, type);
		// Completions become unclaimed before they are reported to the game.
		parseUnclaimedAchievements(achievements);
		ReportToGame(achievements);
		return achievements;
	}
	
	/// <summary>
	/// Same gating as the float overload, applied to per-turn tile data.
	/// </summary>
	public List<AchievementObject> reportProgess(EndOfTurnDestroyedTilesData data, AchievementTypes type)
	{
		if (!_manager.isFamilyTypeMission(type))
		{
			return _manager.reportProgess(data, type);
		}
		if (!_activeRoundAchievements.isAchievementTypeReady(type) || isAchievementTypeUnclaimed(type))
		{
			return new List<AchievementObject>();
		}
		
		List<AchievementObject> achievements = new List<AchievementObject>();
		
		if (!_activeRoundAchievements.isAchievementTypeReady(type))
		{
			return achievements;
		}
		
		achievements =  _manager.reportProgess(data, type);
		parseUnclaimedAchievements(achievements);
		ReportToGame(achievements);
		return achievements;
	}
	
	/// <summary>
	/// Same gating, applied to end-of-round data.
	/// </summary>
	public List<AchievementObject> reportProgess(EndOfRoundData data, AchievementTypes type)
	{
		if (!_manager.isFamilyTypeMission(type))
		{
			return _manager.reportProgess(data, type);
		}
		if (!_activeRoundAchievements.isAchievementTypeReady(type) || isAchievementTypeUnclaimed(type))
		{
			return new List<AchievementObject>();
		}
		
		List<AchievementObject> achievements = new List<AchievementObject>();
		
		if (!_activeRoundAchievements.isAchievementTypeReady(type))
		{
			return achievements;
		}
		
		achievements =  _manager.reportProgess(data, type);
		parseUnclaimedAchievements(achievements);
		ReportToGame(achievements);
		return achievements;
	}
	
	/// <summary>
	/// Covers every type from kACHIEVEMENT_TOTALSCORE up to, but not including, kNUM_ACHIEVEMENTS.
	/// The skip here applies to all types, so non-family types also need a ready slot when
	/// broadcast.
	/// </summary>
	public List<AchievementObject> broadcastProgress(EndOfTurnDestroyedTilesData data)
	{
		List<AchievementObject> achievements = new List<AchievementObject>();
		
		for (AchievementTypes i = AchievementTypes.kACHIEVEMENT_TOTALSCORE; i < AchievementTypes.kNUM_ACHIEVEMENTS; i++)
		{
			if (!_activeRoundAchievements.isAchievementTypeReady(i) || isAchievementTypeUnclaimed(i))
			{
				continue;
			}
			achievements.AddRange(reportProgess(data, i));
		}

		return achievements;
	}
	
	/// <summary>
	/// End-of-round counterpart of the turn broadcast, with the same range and skip.
	/// </summary>
	public List<AchievementObject> broadcastProgress(EndOfRoundData data)
	{
		List<AchievementObject> achievements = new List<AchievementObject>();
		
		for (AchievementTypes i = AchievementTypes.kACHIEVEMENT_TOTALSCORE; i < AchievementTypes.kNUM_ACHIEVEMENTS; i++)
		{
			if (!_activeRoundAchievements.isAchievementTypeReady(i) || isAchievementTypeUnclaimed(i))
			{
				continue;
			}
			achievements.AddRange(reportProgess(data, i));
		}
		
		return achievements;
	}

	public void ReportToGame(List<AchievementObject> data)
	{
		foreach (AchievementObject achievement in data)
		{
			Spectrum.instance.ReportAchievement(achievement);
		}
	}
	
	/// <summary>
	/// Lists all unclaimed missions first, then ready missions that are not unclaimed, until three
	/// are listed. Example: unclaimed [X] with ready [X, Y, Z] gives X, Y, Z; with four unclaimed,
	/// all four are returned and no ready mission is added.
	/// </summary>
	public List<AchievementObject> getReadyAchievements()
	{
		//first thing, grab all the unclaimed achievements
		
		List<AchievementObject> achievements = new List<AchievementObject>();
		achievements.AddRange(_unclaimedAchievements);
		
		//if unclaimed is less than 3, then we need to grab something from the ready achievements...
		if (achievements.Count < 3)
		{
			List<AchievementObject> newAchievements = _activeRoundAchievements.getReadyAchievements();
			
			foreach (AchievementObject newAchievement in newAchievements)
			{
				if (!_unclaimedAchievements.Contains(newAchievement))
				{
					achievements.Add(newAchievement);
					
					//now we have three objects so break out
					if (achievements.Count >= 3)
					{
						break;
					}
				}
			}
			
		}
		
		//else we return unclaimed
		return achievements;
	}
	
	/// <summary>
	/// True when any unclaimed mission has this type.
	/// </summary>
	private bool isAchievementTypeUnclaimed(AchievementTypes type)
	{
		foreach (AchievementObject obj in _unclaimedAchievements)
		{
			if (obj.type == type)
			{
				return true;
			}
		}
		return false;
	}
	
	public List<AchievementObject> getCompletedAchievements()
	{
		return _manager.getCompletedAchievements();
	}
	
	/// <summary>
	/// Returns the internal list itself, so caller changes alter the system's state.
	/// </summary>
	public List<AchievementObject> getUnclaimedAchievements()
	{
		return _unclaimedAchievements;
	}
	
	public List<AchievementObject> getLockedAchievements()
	{
		return _activeRoundAchievements.getLockedAchievements();
	}
	
	public void printDebugInfo()
	{
		Debug.Log("MANAGER ACHIEVEMENT LIST");
		_manager.printDebugInfo();
		
		Debug.Log("ORDERED ACHIEVEMENT LIST");
		foreach (AchievementObject obj in _activeRoundAchievements.getReadyAchievements())
		{
			obj.printDebugInfo();
		}
	}
	
	/// <summary>
	/// Persists the manager's completed missions, every active mission in its current order, and
	/// the unclaimed list.
	/// </summary>
	public void save()
	{
		_achievementSerializer.serializeAchievements(_manager.getCompletedAchievements(),
													 _activeRoundAchievements.getAllAchievements(),
													 _unclaimedAchievements);
	}
	
	/// <summary>
	/// claimAchievement's starting value of -1 relies on this increment.
	/// </summary>
	public void roundOver()
	{
		List<AchievementObject> objects = _activeRoundAchievements.getReadyAchievements();
		
		foreach (AchievementObject obj in objects)
		{
			obj.roundsAttempted += 1;
		}
	}
}

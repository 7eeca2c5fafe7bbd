using System.Collections.Generic;
/// <summary>
/// Holds the ordered active missions. The first _maxReady are ready and the rest are locked until
/// earlier ones are claimed.
/// </summary>
public class ActiveRoundAchievementsObject
{
	private List<AchievementObject> _currentAchievements;
	private int _maxReady = 3;
	public ActiveRoundAchievementsObject()
	{
		_currentAchievements = null;
	}
	
	/// <summary>
	/// Matches by reference name, not by object identity, so a separately loaded copy still counts.
	/// </summary>
	public bool containsAchievement(AchievementObject obj)
	{
		if (_currentAchievements != null)
		{
			int length = _currentAchievements.Count;
			for (int i = 0; i < length; i++)
			{
				if (obj.getReferenceName() == _currentAchievements[i].getReferenceName())
				{
					return true;
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Looks only at the ready slots at the front of the list.
	/// </summary>
	public bool isAchievementReady(AchievementObject obj)
	{
		if (_currentAchievements != null)
		{
			int length = _maxReady > _currentAchievements.Count ? _currentAchievements.Count : _maxReady;
			for (int i = 0; i < length; i++)
			{
				if (obj.getReferenceName() == _currentAchievements[i].getReferenceName())
				{
					return true;
				}
			}
		}
		return false;
	}
	
	public bool isAchievementTypeReady(AchievementTypes type)
	{
		if (_currentAchievements != null)
		{
			int length = _maxReady > _currentAchievements.Count ? _currentAchievements.Count : _maxReady;
			for (int i = 0; i < length; i++)
			{
				if (_currentAchievements[i].type == type)
				{
					return true;
				}
			}
		}
		return false;
	}
	
	public List<AchievementObject> getLockedAchievements()
	{
		List<AchievementObject> locked = new List<AchievementObject>();
		
		if (_currentAchievements != null)
		{
			int max = _currentAchievements.Count;
			for (int i = _maxReady; i < max; i++)
			{
				locked.Add(_currentAchievements[i]);
			}
		}
		return locked;
	}
	
	public List<AchievementObject> getReadyAchievements()
	{
		if (_currentAchievements == null)
		{
			return new List<AchievementObject>();
		}
		
		// Regrouping by type only runs with more than five missions and a duplicate type in the
		// first three. Slots 1 and 2 are compared only with slot 0, not with each other.
		if (_currentAchievements.Count > 5)
		{
			bool same = _currentAchievements[0].type == _currentAchievements[1].type || _currentAchievements[0].type == _currentAchievements[2].type;
			
			if (same)
			{
				sortAchievementsByFamily();
			}
		}

		
		List<AchievementObject> ready = new List<AchievementObject>();
		
		int length = _maxReady > _currentAchievements.Count ? _currentAchievements.Count : _maxReady;
		for (int i = 0; i < length; i++)
		{
			ready.Add(_currentAchievements[i]);
		}
		return ready;
	}
	
	public List<AchievementObject> getAllAchievements()
	{
		List<AchievementObject> all = new List<AchievementObject>();
		
		if (_currentAchievements != null)
		{
			int max = _currentAchievements.Count;
			for (int i = 0; i < max; i++)
			{
				all.Add(_currentAchievements[i]);
			}
		}
		return all;
	}
	
	/// <summary>
	/// Removing a ready mission moves the next locked one into the ready slots.
	/// </summary>
	public void achievementsCompleted(List<AchievementObject> achievementList)
	{
		if (_currentAchievements != null)
		{
			foreach (AchievementObject obj in achievementList)
			{
				_currentAchievements.Remove(obj);
			}
		}
	}
	
	public void initialize(List<AchievementObject> orderedAchievementList)
	{
		_currentAchievements = new List<AchievementObject>();
		_currentAchievements.AddRange(orderedAchievementList);
	}
	
	
	/*
	Sorting is complex when we want to limit clutter.
	**What we want to do**
	* If there are two achievements of the same type, we want to push the ones with similar types down.
	* For example, if you have two tiles destroyed in the first two missions, we want to ignore the second
		and keep it until the first tile-targeted mission has been completed.
	**Solution**
	* Done when there are more than 5 objects.
	* We will have at least two objects of the same type in the first three objects.
	* We need to regenerate the last two in the list in a way that forces the first unique object to show up.
	* Then insert it at the beginning of the list of ready objects...
	* The ready objects will be under it.
	**/
	private void sortAchievementsByFamily()
	{
		// Moves the first mission of each type within the ready window to the front, in order.
		// Each duplicate widens the window by one so another mission is pulled in, as long as the
		// list has one.
		List<AchievementObject> objectsToSendToBack = new List<AchievementObject>();

		if (_currentAchievements != null)
		{
			int max = _currentAchievements.Count;
			int ready = (_maxReady > max) ? max : _maxReady;
			
			for (int i = 0; i < ready; i++)
			{
				bool similar = false;
				foreach (AchievementObject obj in objectsToSendToBack)
				{
					if (obj.type == _currentAchievements[i].type)
					{
						similar = true;
						break;
					}
				}
				
				if (similar && ready+1 <= max)
				{
					ready ++;//this makes sure to pull another so when it inserts, it readys the new one
				}
				else
				{
					objectsToSendToBack.Add(_currentAchievements[i]);
				}
			}
			
			// Going backwards keeps their relative order when each is inserted at index 0.
			for (int i = objectsToSendToBack.Count-1; i >= 0; i--)
			{
				_currentAchievements.Remove(objectsToSendToBack[i]);
				_currentAchievements.Insert(0, objectsToSendToBack[i]);
			}
		}
	}
}

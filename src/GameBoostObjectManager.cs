/*
 * Tracks owned boosts by index, plus a separate list of running boosts. Firing a boost calls fire
 * and then one update. If that update returns true, the boost joins the running list, and update
 * keeps calling it every frame until it returns false. The last-hurrah helpers fire the first
 * pause or colour-bomb boost that can still fire.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameBoostObjectManager
{
	private List<GameBoostObject> _boostObjects = new List<GameBoostObject>();
	private List<GameBoostObject> _executingBoostObjects = new List<GameBoostObject>();
	
	public GameBoostObjectManager()
	{
	}
	
	public void addObject(GameBoostObject obj)
	{
		_boostObjects.Add(obj);
	}
	
	public void removeObject(GameBoostObject obj)
	{
		_boostObjects.Remove(obj);
	}
	
	public void addAndFireTemporaryBoost(GameBoostObject obj)
	{
		obj.fire();
		
		bool result = obj.update();
		if(result==true)
		{
			_executingBoostObjects.Add(obj);
		}
	}
	
	public void update()
	{
		// Removals are gathered and applied after the loop, because changing a List during foreach
		// throws.
		List<GameBoostObject> objectsToRemove = new List<GameBoostObject>();
		foreach(GameBoostObject obj in _executingBoostObjects)
		{
			bool result = obj.update();
			if(result==false)
			{
				objectsToRemove.Add(obj);
			}	
		}
		
		foreach(GameBoostObject obj in objectsToRemove)
		{
			_executingBoostObjects.Remove(obj);
		}
	}

	public bool didBoostFinishAllExecutions(int i)
	{
		// An index past the end counts as finished, so callers can probe slots that hold no boost.
		if(_boostObjects.Count <= i) return true;

		GameBoostObject obj = _boostObjects[i];
		return obj.finishedAllExecutions();
	}
	
	public BoostTypes fireBoost(int i)
	{
		GameBoostObject obj = _boostObjects[i];
		bool isComplete = obj.finishedAllExecutions();
		// Exhausted or in-use boosts return NULL, which the last-hurrah loops treat as a cue to
		// try the next one.
		if( isComplete ) return BoostTypes.NULL;

		bool inUse = obj.isInUse();
		if( inUse ) return BoostTypes.NULL;

		obj.fire ();
		
		bool result = obj.update ();

		if( result == true )
		{
			_executingBoostObjects.Add(obj);
		}

		return obj.getType ();
	}

	public bool fireNextPreLastHurrahBoost()
	{
		for(int i = 0; i < _boostObjects.Count; i++)
		{
			GameBoostObject obj = _boostObjects[i];
			BoostTypes type = obj.getType();
			if(type == BoostTypes.ACTIVE_PAUSE)
			{
				BoostTypes result = fireBoost (i);
				
				if( result != BoostTypes.NULL )
				{
					return true;
				}
			}
		}

		return false;
	}
	
	public bool fireNextLastHurrahBoost()
	{
		for(int i = 0; i < _boostObjects.Count; i++)
		{
			GameBoostObject obj = _boostObjects[i];
			BoostTypes type = obj.getType();
			if(type == BoostTypes.ACTIVE_COLORBOMB)
			{
				BoostTypes result = fireBoost (i);

				if( result != BoostTypes.NULL )
				{
					return true;
				}
			}
		}


		return false;
	}
	
	public void clearActiveBoosts()
	{
		// Only the running list is emptied; the owned boosts stay addressable by index.
		foreach(GameBoostObject obj in _executingBoostObjects)
		{
			obj.stop();
		}
		
		_executingBoostObjects.Clear();
	}

	public AssemblyCSharp.SpectrumGameCommand getCommandByType(BoostTypes type)
	{
		foreach(GameBoostObject boostObject in _boostObjects)
		{
			if(boostObject.getType () == type)
			{
				// The first boost of the matching type wins, and null comes back when none match.
				return boostObject.getCommand ();
			}
		}

		return null;
	}
	
	~GameBoostObjectManager()
	{
		clearActiveBoosts();
		
		_boostObjects.RemoveRange(0, _boostObjects.Count);
		_executingBoostObjects.RemoveRange(0, _executingBoostObjects.Count);
	}
}

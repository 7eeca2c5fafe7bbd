/*
 * Represents one achievement: a reference name, a numeric threshold, an order and a reward, plus a
 * link to its owning family. It counts as complete when a reported number reaches the threshold,
 * and on completion it logs an analytics event titled from the family description and its level.
 */
using UnityEngine;
public class AchievementObject
{
	public AchievementTypes type;

	protected string _referenceName;

	protected string _description;

	protected float _numericalValue;

	protected int _order;

	protected int _reward;

	protected Properties _config;

	protected AchievementFamilyObject _family;

	protected bool _ascending = true;

	public bool needsClaiming;

	public int roundsAttempted;

	public AchievementObject()
	{
		_family = null;
		needsClaiming = false;
		roundsAttempted = 0;
		_description = "NONE";
		_referenceName = "INVALID";
		_numericalValue = -1f;
		_reward = 0;
	}

	public void sendAnalyticsData()
	{
		if (AnalyticsManager.instance)
		{
			AnalyticsManager.category1 = "missions";
			AnalyticsManager.category2 = "completed";
			// The event value carries how many rounds were attempted for this achievement.
			AnalyticsManager.eventValue = roundsAttempted;
			AnalyticsManager.instance.logEvent(title());
		}
	}

	public virtual void initialize(string refName, float numericalValue, string description, int order, int reward, Properties config)
	{
		_referenceName = refName;
		_numericalValue = numericalValue;
		_description = description;
		_order = order;
		_config = config;
		_reward = reward;
	}

	public float getNumericalValue()
	{
		return _numericalValue;
	}

	public string getReferenceName()
	{
		return _referenceName;
	}

	public string getDescription()
	{
		return _description;
	}

	public string title()
	{
		// Needs achievementFamily set first; e.g. a family described as Score with order 2 gives
		// the title Score 3.
		return achievementFamily.getFamilyDescription() + " " + level();
	}

	public int order()
	{
		return _order;
	}

	public int level()
	{
		return _order + 1;
	}

	public int reward()
	{
		return _reward;
	}

	public AchievementFamilyObject achievementFamily
	{
		get
		{
			return _family;
		}
		set
		{
			_family = value;
		}
	}

	public virtual bool isComplete(float number)
	{
		// With _ascending true, a threshold of 50 completes at 50 or more; otherwise it completes
		// at 50 or less.
		return _ascending ? (number >= _numericalValue) : (number <= _numericalValue);
	}

	public void printDebugInfo()
	{
		Debug.Log("ACHIEVEMENT: " + _description + " ID: " + _referenceName + " ROUNDS: " + roundsAttempted + " ORDER: " + _order);
	}
}

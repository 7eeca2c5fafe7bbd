using System;
using UnityEngine;

/// <summary>
/// One boost as configured on SpectrumGlobalRules: its type, text keys, cost and icon, and
/// whether it is equipped for the next round.
/// </summary>
[Serializable]
public class Boost
{
	public BoostTypes type;
	/// <summary>
	/// Translation keys.
	/// </summary>
	public string title;
	public string description;
	public int cost;
	public GameObject icon;
	public bool equipped;
	public int usedCount;

	/// <summary>
	/// Starts the boost in the given game.
	/// </summary>
	public void Activate(Spectrum game)
	{
		// TODO(#6)
		throw new NotImplementedException();
	}

	public void fetchUsedCount()
	{
		// TODO(#6)
		throw new NotImplementedException();
	}

	public bool inUse()
	{
		// TODO(#6)
		throw new NotImplementedException();
	}

	public void useBoost()
	{
		// TODO(#6)
		throw new NotImplementedException();
	}
}

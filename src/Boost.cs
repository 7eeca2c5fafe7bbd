using System;
using UnityEngine;

/// <summary>
/// One boost as configured on SpectrumGlobalRules: its type, text keys, cost and icon, and
/// whether it is equipped for the next round.
/// </summary>
[Serializable]
public class Boost
{
	private const string usedCountPrefix = "boostUses";

	// What the passive boosts give at the start of a round.
	private const float extraTime = 15f;
	private const int startTiles = 3;

	public BoostTypes type;
	/// <summary>
	/// Translation keys.
	/// </summary>
	public string title;
	public string description;
	public int cost;
	public GameObject icon;
	public bool equipped;
	/// <summary>
	/// Uses already paid for and not yet played; while any remain the boost sits locked and free in
	/// its slot.
	/// </summary>
	public int usedCount;

	/// <summary>
	/// Starts the boost in the given game. An active boost is registered as a GameBoostObject, in the
	/// order of its slot button; a passive one acts at once.
	/// </summary>
	public void Activate(Spectrum game)
	{
		AssemblyCSharp.GameBoostObjectBuilder builder = new AssemblyCSharp.GameBoostObjectBuilder();
		switch (type)
		{
		case BoostTypes.ACTIVE_PAUSE:
			game.AddGameBoost(builder.buildObjectForType(GameBoostTypes.kGAMEBOOST_PAUSE, type, game));
			break;
		case BoostTypes.ACTIVE_COLORBOMB:
			game.AddGameBoost(builder.buildObjectForType(GameBoostTypes.kGAMEBOOST_COLORBOMB, type, game));
			break;
		case BoostTypes.ACTIVE_SHUFFLE:
			game.AddGameBoost(builder.buildObjectForType(GameBoostTypes.kGAMEBOOST_SHUFFLE, type, game));
			break;
		case BoostTypes.START_EXTRA_TIME:
			// StartGame adds the bought extra time to the match after the boosts are activated.
			PlayerData.instance.currentExtraGameTime += extraTime;
			break;
		case BoostTypes.START_TIME_TILE:
			game.InjectRandomTile(TileType.ExtraTime, startTiles);
			break;
		case BoostTypes.ACTIVE_SLOWMOTION:
			// Slow motion comes on slow-time tiles; each one chained slows the clock.
			game.InjectRandomTile(TileType.SlowTime, startTiles);
			break;
		case BoostTypes.START_BOMB:
			game.InjectRandomTile(TileType.DestroyNeighbors, startTiles);
			break;
		case BoostTypes.START_ROW:
			game.InjectRandomTile(TileType.DestroyRow, startTiles);
			break;
		case BoostTypes.START_COLUMN:
			game.InjectRandomTile(TileType.DestroyColumn, startTiles);
			break;
		case BoostTypes.START_FOUR_WAY:
			game.InjectRandomTile(TileType.DestroyFourWay, startTiles);
			break;
		case BoostTypes.START_LONG_CHAINS:
			// Prism tiles join any chain, so chains run on across colours.
			game.InjectRandomTile(TileType.Prism, startTiles);
			game.reportBoostToAchievementSystem(type);
			break;
		}
	}

	public void fetchUsedCount()
	{
		usedCount = Persistence.GetInt(usedCountPrefix + type, 0);
	}

	public bool inUse()
	{
		return usedCount > 0;
	}

	/// <summary>
	/// Spends one paid use, if any is left.
	/// </summary>
	public void useBoost()
	{
		if (usedCount > 0)
		{
			usedCount--;
			Persistence.SetInt(usedCountPrefix + type, usedCount);
		}
	}
}

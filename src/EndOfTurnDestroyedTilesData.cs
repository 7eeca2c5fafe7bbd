using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tallies for a single turn, later fed into EndOfRoundData.
/// </summary>
public class EndOfTurnDestroyedTilesData
{
	private Dictionary<TileType, int> _tilesDestroyed;  // Key is tile type, value is number of tiles of that type destroyed
													    // unless Key is boost type, in which case it's the number of tiles
													    // of that type destroyed during that given boost


	public Dictionary<BoostTypes, int> _activeBoostsUsed;  // Key is boost type, value is number of boosts used of that type unless key is one of 
	                                                       // the start type boosts, in which case it's the number used that round.
	
	public float _turnScore;
	
	public EndOfTurnDestroyedTilesData()
	{
		_tilesDestroyed = new Dictionary<TileType, int>();
		_activeBoostsUsed = new Dictionary<BoostTypes, int>();
		_turnScore = 0.0f;
	}
	
    public Dictionary<TileType, int> getTilesDestroyed()
	{
		return _tilesDestroyed;
	}
	
	public void recordTileType(TileType type)
	{
		if(_tilesDestroyed.ContainsKey(type))
		{
			++_tilesDestroyed[type];
		} else {
			_tilesDestroyed.Add(type, 1);
		}
	}

    /// <summary>
    /// Most-destroyed colour; ties go to the later colour because of the &lt;= test.
    /// </summary>
    public TileType dominantColor()
    {
        TileType dominantColor = TileType.Null;
        int dominatColorCount = 0;

        for (TileType i = TileType.Red; i <= TileType.Magenta; i++)
        {
            if (_tilesDestroyed.ContainsKey(i) && dominatColorCount <= (_tilesDestroyed[i]))
            {
                dominatColorCount = (_tilesDestroyed[i]);
                dominantColor = i;
            }
        }

        // Null when no colour tile was destroyed, e.g. a turn of only bonus tiles.
        return dominatColorCount != 0 ? dominantColor : TileType.Null;
    }

    /// <summary>
    /// True once a second colour with a positive count is seen; stops at that point.
    /// </summary>
    public bool hasMultipleColors()
    {
        bool foundFirstColor = false;
        for (TileType i = TileType.Red; i <= TileType.Magenta; i++)
        {
            if (_tilesDestroyed.ContainsKey(i) && _tilesDestroyed[i] > 0)
            {
                if (foundFirstColor)
                {
                    return true;
                }

                foundFirstColor = true;
            }
        }

        return false;
    }

    /// <summary>
    /// True when no colour key is present at all, even one holding zero.
    /// </summary>
    public bool colorLess()
    {
        for (TileType i = TileType.Red; i <= TileType.Magenta; i++)
        {
            if (_tilesDestroyed.ContainsKey(i))
            {
                return false;
            }
        }

        return true;
    }
	
	public void userUsedBoost(BoostTypes type)
	{
		if (_activeBoostsUsed.ContainsKey(type))
		{
			++_activeBoostsUsed[type];
		} else {
			_activeBoostsUsed[type] = 1;
		}
	}
	
}

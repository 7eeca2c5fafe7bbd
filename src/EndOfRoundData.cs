using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Used to pass data about a round to the Game Over panel
/// </summary>
public class EndOfRoundData
{
	/// <summary>
	/// Round totals summed from each turn's tallies.
	/// </summary>
	public Dictionary<TileType, int> _tilesDestroyed;
	public Dictionary<BoostTypes, int> _activeBoostsUsed;  // Key is boost type, value is number of boosts used
	public float _totalScore;
    public EndOfRoundData()
    {
        _activeBoostsUsed = new Dictionary<BoostTypes, int>();
        _tilesDestroyed = new Dictionary<TileType, int>();
        _totalScore = 0;
    }

	/// <summary>
	/// Merges one turn into the round; call once per turn or that turn is counted twice.
	/// </summary>
	public void feedEndOfRoundData(EndOfTurnDestroyedTilesData data)
	{
		Dictionary<TileType, int> localTilesDestroyed = data.getTilesDestroyed();
		
		foreach(TileType key in localTilesDestroyed.Keys)
		{
			if(_tilesDestroyed.ContainsKey(key))
			{
				_tilesDestroyed[key] = _tilesDestroyed[key] + localTilesDestroyed[key];
			} else {
				_tilesDestroyed[key] = localTilesDestroyed[key];
			}
			
			//If tile being destroyed causes this round to use a boost, make sure to add that as well
			if(key == TileType.SlowTime)
			{
				userUsedBoost(BoostTypes.ACTIVE_SLOWMOTION);
			} else if(key == TileType.ExtraTime)
			{
				userUsedBoost(BoostTypes.START_EXTRA_TIME);
			}
			
		}
		
		Dictionary<BoostTypes, int> localActiveBoostsUsed = data._activeBoostsUsed;
		
		foreach(BoostTypes key in localActiveBoostsUsed.Keys)
		{
			if(_activeBoostsUsed.ContainsKey(key))
			{
				_activeBoostsUsed[key] = _activeBoostsUsed[key] + localActiveBoostsUsed[key];
			} else {
				_activeBoostsUsed[key] = localActiveBoostsUsed[key];
			}
		}
		
		// Score accumulates as float; truncation to int happens only in PlayerStatistics.
		_totalScore += data._turnScore;
	}

    public int getTotalDestroyedTiles()
    {
        int destroyedSum = 0;
        // Sums only the enum range Red through Multiplier; any types outside it are left out.
        for (TileType i = TileType.Red; i <= TileType.Multiplier; i++)
        {
            if (_tilesDestroyed.ContainsKey(i))
            {
                destroyedSum += _tilesDestroyed[i];
            }
        }
        return destroyedSum;
    }

    public void userUsedBoost(BoostTypes type)
    {
        if (_activeBoostsUsed.ContainsKey(type))
        {
            ++_activeBoostsUsed[type];
        }
        else
        {
            _activeBoostsUsed[type] = 1;
        }
    }
}

using System;
using System.Collections.Generic;

/// <summary>
/// Lifetime stats; _scores is kept sorted ascending, so its last entry is the best score.
/// </summary>
public class PlayerStatistics
{
    public Dictionary<TileType, int> _tilesDestroyed;
    public Dictionary<BoostTypes, int> _boostsUsed;
    public List<int> _scores;
    public float _averageScore;
    public PlayerStatistics()
    {
        _tilesDestroyed = new Dictionary<TileType,int>();
        _boostsUsed = new Dictionary<BoostTypes,int>();
        _scores = new List<int>();
        _averageScore = 0;
    }

    /// <summary>
    /// Finalizer only nulls fields and frees nothing else.
    /// </summary>
    ~PlayerStatistics()
    {
        _tilesDestroyed = null;
        _boostsUsed = null;
        _scores = null;
    }

    public int highScore()
    {
        // Returns the last entry, valid only because the list stays ascending; 0 when empty.
        return _scores.Count > 0 ? _scores[_scores.Count - 1] : 0;
    }
    /// <summary>
    /// Mean of all scores, e.g. 100, 200, 600 gives 300; also pushes values to the rules object for
    /// the UI.
    /// </summary>
    private void findAverage()
    {
        _averageScore = 0;
        int scoresCount = _scores.Count;
        for (int i = 0; i < scoresCount; ++i)
        {
            _averageScore += _scores[i];
        }
        if (scoresCount > 0)
        {
            _averageScore /= scoresCount;
            // Populate SpectrumGlobalRules.instance.highScore for populating the frontend UI
            SpectrumGlobalRules.instance.highScore = _scores[_scores.Count - 1];
        }
        // Populate averageScore for populating the frontend UI
        SpectrumGlobalRules.instance.averageScore = _averageScore;
    }
    /// <summary>
    /// Inserts the round score in sorted position, truncating the float total.
    /// </summary>
    private void scoreing(EndOfRoundData data)
    {
        if (_scores.Count == 0)
        {
            _scores.Add((int)data._totalScore);
        }
        else
        {
            int scoreCount = _scores.Count;
            // Walk _scores from lowest to highest
            // Place data._totalScore before the first score greater than itself
            for (int i = 0; i < scoreCount; ++i)
            {
                if (_scores[i] > data._totalScore)
                {
                    _scores.Insert(i, (int)data._totalScore);
                    break;
                }
            }
            // Count unchanged means nothing larger was found, so the score goes at the end.
            if (scoreCount == _scores.Count)
            {
                // Our last score is the highest so let's add it at the end.
                _scores.Add((int)data._totalScore);
            }

            // Populate SpectrumGlobalRules.instance.highScore for populating the frontend UI
            SpectrumGlobalRules.instance.highScore = _scores[_scores.Count - 1];
        }
    }

    public void updateWithStartOfRound()
    {
        // Plays counter lives in PlayerPrefs and grows by one every round start.
        int currentPlaysCount = UnityEngine.PlayerPrefs.GetInt("playsThisTime") + 1;
        UnityEngine.PlayerPrefs.SetInt("playsThisTime", currentPlaysCount);
        findAverage();
    }
    /// <summary>
    /// Scores must be sorted in before the average and high score are read back.
    /// </summary>
    public void updateWithEndOfRoundData(EndOfRoundData data)
    {
        scoreing(data);
        findAverage();
        // Tile data loop
        foreach(TileType key in data._tilesDestroyed.Keys)
        {
            // If we don't already have tracking for this tile type, simply set it
            if (_tilesDestroyed.ContainsKey(key) == false)
            {
                _tilesDestroyed[key] = data._tilesDestroyed[key];
            }
            else
            // We have existing tracking for this tile type, so increment it by the incoming value
            {
                _tilesDestroyed[key] += data._tilesDestroyed[key];
            }
        }
    }
    public void printDebugInfo()
    {
        UnityEngine.Debug.Log("- PLAYER STATISTICS -");
        UnityEngine.Debug.Log("AVERAGE SCORE: " + _averageScore);
        UnityEngine.Debug.Log("SCORES:");
        foreach (int score in _scores)
        {
            UnityEngine.Debug.Log(score);
        }
        UnityEngine.Debug.Log("TILES:");
        foreach (TileType type in _tilesDestroyed.Keys)
        {
            UnityEngine.Debug.Log("DESTROYED: " + type + " " + _tilesDestroyed[type] + " TIMES");
        }
        UnityEngine.Debug.Log("BOOSTS:");
        foreach (BoostTypes type in _boostsUsed.Keys)
        {
            UnityEngine.Debug.Log("USED: " + type + " " + _boostsUsed[type] + " TIMES");
        }
        UnityEngine.Debug.Log("- END PLAYER STATISTICS -");
    }
}

/*
 * Converts PlayerStatistics to and from a MiniJSON string holding a "scores" array and "boosts"
 * and "tiles" objects. Parsing reads boost and tile counts by enum name, sums scores into an
 * average and sorts them. Writing copies each list and dictionary into ArrayList and Hashtable
 * containers and hands the whole object to MiniJSON.jsonEncode.
 */
using System;
using System.Collections;

/// <summary>
/// Translates player statistics to JSON.
/// </summary>
public class PlayerStatisticsBuilder
{
	
	public PlayerStatisticsBuilder()
	{
	}
	
	/// <summary>
	/// Parses saved stats; expects "scores", "boosts" and "tiles" keys, otherwise returns null.
	/// </summary>
	public PlayerStatistics buildStatisticsObjectWithJSONString(string dataString)
	{
		PlayerStatistics playerStats = new PlayerStatistics();
		
		Hashtable statsObject = MiniJSON.jsonDecode(dataString) as Hashtable;
		if (statsObject == null || !(statsObject["scores"] is ArrayList) || !(statsObject["boosts"] is Hashtable) || !(statsObject["tiles"] is Hashtable))
			return null;
		
		ArrayList scores = (ArrayList) statsObject["scores"];
        for (int i = 0; i < scores.Count; ++i)
        {
            // Convert.ToInt32 rounds a fractional decoded number to the nearest even integer, e.g.
            // 2.5 becomes 2 and 3.5 becomes 4.
            int score = Convert.ToInt32(scores[i]);
            // Scores are summed before sorting, since order does not matter for the average.
            playerStats._averageScore += score;
            playerStats._scores.Add(score);
        }

        // An empty scores array leaves the average at 0.
        if (scores.Count > 0)
            playerStats._averageScore /= scores.Count;
        // Ascending order keeps the highest score last, which PlayerStatistics.highScore reads;
        // e.g. [300, 120, 450] becomes [120, 300, 450].
        playerStats._scores.Sort((i1, i2) => i1.CompareTo(i2));

		Hashtable boosts = (Hashtable) statsObject["boosts"];
		// Only names from START_EXTRA_TIME up to, but not including, LIVES_BASED_REFUND_SCORE are
		// read; other keys in "boosts" are ignored.
		for (BoostTypes i = BoostTypes.START_EXTRA_TIME; i < BoostTypes.LIVES_BASED_REFUND_SCORE; ++i)
		{
			if(boosts[i.ToString()] != null) 
			{
				playerStats._boostsUsed.Add(i, Convert.ToInt32(boosts[i.ToString()]));
			}
		}
		
		Hashtable tiles = (Hashtable) statsObject["tiles"];
		// Every name from Null up to, but not including, MAX is tried, and absent names are
		// skipped.
		for (TileType i = TileType.Null; i < TileType.MAX; ++i)
		{
			if(tiles[i.ToString()] != null)
			{
				playerStats._tilesDestroyed.Add(i, Convert.ToInt32(tiles[i.ToString()]));
			}
		}
		return playerStats;
	}
	
	
	//this data string would include BOTH tiles and boosts
	public string buildJSONStringWithStatisticsObject(PlayerStatistics statistics)
	{
		Hashtable statsObject = new Hashtable();
		
        ArrayList scores = new ArrayList();
        foreach (int score in statistics._scores)
        {
            scores.Add(score);
        }
        statsObject["scores"] = scores;
		
		Hashtable boosts = new Hashtable();
		foreach (BoostTypes key in statistics._boostsUsed.Keys)
		{
			// Keys are stored as enum values here, while parsing looks them up by their string
			// names.
			boosts[key] = statistics._boostsUsed[key];
		}
		statsObject["boosts"] = boosts;
		
		Hashtable tiles = new Hashtable();
		foreach (TileType key in statistics._tilesDestroyed.Keys)
		{
			tiles[key] = statistics._tilesDestroyed[key];
		}
		statsObject["tiles"] = tiles;
		
		return MiniJSON.jsonEncode(statsObject);
	}
	
}

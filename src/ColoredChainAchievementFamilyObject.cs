/*
 * Measures a turn by how many tiles of one colour it destroyed, and checks that single-turn count
 * against the family's missions.
 */
using System.Collections.Generic;
public class ColoredChainAchievementFamilyObject : AchievementFamilyObject
{
	public ColoredChainAchievementFamilyObject():base()
	{
		//this class is targeted at just one type.
	}
	
	private TileType _type;
	
	/// <summary>
	/// The colour is set only through this five-argument initialize; the four-argument base
	/// initialize leaves it at the enum default.
	/// </summary>
	public void initialize(List<AchievementObject> achievements, string familyPrefix, string familyDescription, bool realTime, TileType type)
	{
		base.initialize(achievements, familyPrefix, familyDescription, realTime);
		_type = type;
	}
	
	public override List<AchievementObject> reportProgress(EndOfTurnDestroyedTilesData data)
	{
		float progress = 0.0f;
		Dictionary<TileType, int> dict = data.getTilesDestroyed();
		// A colour absent from the turn counts as 0.
		if (dict.ContainsKey(_type))
		{
			progress = dict[_type];
		}
		return reportProgress(progress);
	}
}

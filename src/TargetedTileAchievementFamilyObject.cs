/*
 * Adds each turn's count of destroyed tiles of one colour to the inherited running total; the
 * colour comes from setTileType, which the builder calls with the family's "other" value.
 */
using System.Collections.Generic;
public class TargetedTileAchievementFamilyObject : CachedNumberAchievementFamilyObject
{
	private TileType _tileType;
	public TargetedTileAchievementFamilyObject():base()
	{
	}
	
	public override List<AchievementObject> reportProgress(EndOfTurnDestroyedTilesData data)
	{
		float progress = 0.0f;
		
		Dictionary<TileType, int> dict = data.getTilesDestroyed();
		if (dict.ContainsKey(_tileType))
		{
			progress += dict[_tileType];
		}
		
		return base.reportProgress(progress);
	}
	
	public void setTileType(TileType type)
	{
		_tileType = type;
	}
}

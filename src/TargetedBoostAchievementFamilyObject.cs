/*
 * Counts uses of one boost type from _activeBoostsUsed, in both end-of-round and end-of-turn data,
 * and feeds them into the inherited running total; a boost missing from the data adds 0.
 */
using System.Collections.Generic;
public class TargetedBoostAchievementFamilyObject : CachedNumberAchievementFamilyObject
{
	/// <summary>
	/// Stays NULL until setBoostType; the builder sets it from the family's "other" value.
	/// </summary>
	private BoostTypes _boostType = BoostTypes.NULL;
	public TargetedBoostAchievementFamilyObject():base()
	{
	}
	
	public override List<AchievementObject> reportProgress (EndOfRoundData data)
	{
		int number = 0;
		if (data._activeBoostsUsed.ContainsKey(_boostType))
		{
			number = data._activeBoostsUsed[_boostType];
		}
		return base.reportProgress(number);
	}
	
	public override List<AchievementObject> reportProgress (EndOfTurnDestroyedTilesData data)
	{
		int number = 0;
		if (data._activeBoostsUsed.ContainsKey(_boostType))
		{
			number = data._activeBoostsUsed[_boostType];
		}
		return base.reportProgress(number);
	}
	
	public void setBoostType(BoostTypes type)
	{
		_boostType = type;
	}
}

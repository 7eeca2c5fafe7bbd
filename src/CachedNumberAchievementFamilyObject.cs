/*
 * A family that adds each reported value to a running total and checks missions against that
 * total; in real-time mode the total restarts at zero once something completes.
 */
using System.Collections.Generic;
public class CachedNumberAchievementFamilyObject : AchievementFamilyObject
{
	private float _cachedNumber = 0.0f;
	
	public CachedNumberAchievementFamilyObject():base()
	{}
	
	public override List<AchievementObject> reportProgress(float number)
	{
		// Reports of 4 and then 3 are checked as 7.
		_cachedNumber += number;
		
		List<AchievementObject> list = base.reportProgress(_cachedNumber);
		
		if (list.Count != 0 && _realTime)
		{
			_cachedNumber = 0.0f;
		}
		
		return list;
	}
}

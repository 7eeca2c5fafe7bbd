/*
 * Tracks consecutive single-colour turns with the same dominant colour and reports the streak
 * length; a multi-colour turn or a colour change clears the streak and reports nothing.
 */
using System.Collections.Generic;
public class MultipleSameColorChainAchievementFamily : AchievementFamilyObject
{
	private TileType _lastType;
	private int _streak;
	public MultipleSameColorChainAchievementFamily():base()
	{
	}
	
	private void reset()
	{
		_lastType = TileType.Null;
		_streak = 0;
	}
	
	public override List<AchievementObject> reportProgress(EndOfTurnDestroyedTilesData data)
	{
		// Example: red, red, blue reports 1, 2, then nothing; a following blue turn starts again
		// at 1.
		if (_lastType != TileType.Null || data.hasMultipleColors())
		{
			if (data.hasMultipleColors() || _lastType != data.dominantColor())
			{
				reset();
				return new List<AchievementObject>();
			}
		}
		
		_streak++;
		_lastType = data.dominantColor();
		
		return reportProgress(_streak);
	}
}

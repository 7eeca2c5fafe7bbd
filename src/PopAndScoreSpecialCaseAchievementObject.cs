/// <summary>
/// A mission that needs a tile-count threshold plus a score limit read from "scoremax"; the
/// direction flag decides whether the score must stay at or below the limit, or reach it.
/// </summary>
public class PopAndScoreSpecialCaseAchievementObject : AchievementObject
{
	private int _scoreLimit;
	public PopAndScoreSpecialCaseAchievementObject():base()
	{
	}
	
	public override void initialize(string refName, float numericalValue, string description, int order, int reward, Properties config)
	{
		base.initialize (refName, numericalValue, description, order, reward, config);
		
		_scoreLimit = config.GetInt("scoremax");
	}
	
	/// <summary>
	/// Example: with scoremax 100 and ascending order, a score of 90 passes and 120 fails, once the
	/// tile count has passed the base check.
	/// </summary>
	public bool isComplete(float number, int number2)
	{
		if (!base.isComplete (number))
		{
			return false;
		}
		
		if (_ascending)
		{
			return number2 <= _scoreLimit;
		}
		else
		{
			return number2 >= _scoreLimit;
		}
	}
}

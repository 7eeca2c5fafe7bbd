/// <summary>
/// Turns an end-of-match score into coins. The score is passed by ref and may be changed.
/// </summary>
public class ScoreCoinRewarder
{
	public ScoreCoinRewarder()
	{
	}

	public int coinsForScore(ref int score)
	{
		// TODO(#4)
		throw new System.NotImplementedException();
	}
}

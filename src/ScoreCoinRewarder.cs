/// <summary>
/// Turns an end-of-match score into coins. The score is passed by ref and may be changed.
/// </summary>
public class ScoreCoinRewarder
{
	/// <summary>
	/// Points per coin paid at the end of a match.
	/// </summary>
	private const int SCORE_PER_COIN = 100;

	public ScoreCoinRewarder()
	{
	}

	/// <summary>
	/// One coin for every SCORE_PER_COIN points; the score itself is left as it is.
	/// </summary>
	public int coinsForScore(ref int score)
	{
		return score > 0 ? score / SCORE_PER_COIN : 0;
	}
}

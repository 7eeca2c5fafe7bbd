/// <summary>
/// Kind of in-game boost object built by GameBoostObjectBuilder.
/// </summary>
public enum GameBoostTypes
{
	kGAMEBOOST_SLOWMOTION
}

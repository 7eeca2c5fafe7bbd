/// <summary>
/// Kind of in-game boost object built by GameBoostObjectBuilder.
/// </summary>
public enum GameBoostTypes
{
	kGAMEBOOST_SLOWMOTION,
	kGAMEBOOST_PAUSE,
	kGAMEBOOST_COLORBOMB,
	kGAMEBOOST_SHUFFLE
}

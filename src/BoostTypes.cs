/// <summary>
/// A boost. NULL (the empty slot) comes first. Saved statistics are read back for
/// START_EXTRA_TIME up to, not including, LIVES_BASED_REFUND_SCORE, so every boost that can be
/// used lies in that range. Names are stored and parsed as strings.
/// </summary>
public enum BoostTypes
{
	NULL,
	START_EXTRA_TIME,
	START_TIME_TILE,
	START_BOMB,
	START_ROW,
	START_COLUMN,
	START_FOUR_WAY,
	START_LONG_CHAINS,
	CHAIN_BOMBS,
	FIRE_ORANGE,
	ACTIVE_SHUFFLE,
	ACTIVE_PAUSE,
	ACTIVE_SLOWMOTION,
	ACTIVE_COLORBOMB,
	LIVES_BASED_REFUND_SCORE,
	BOOST_COUNT
}

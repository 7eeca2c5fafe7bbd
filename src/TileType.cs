/// <summary>
/// Kind of a board tile. Null is first and MAX last (statistics loop over Null..MAX by name);
/// the six colours Red..Magenta are contiguous, and Red..Multiplier takes in the time tiles;
/// every type from BOMB_ALL_HORIZONTAL to BOMB_ALL_VERTICAL is a bomb (counted when destroyed,
/// and picked at random for a new user's first rounds); values above 16 are uber tiles (shuffle),
/// which takes in the prism, coin and block tiles dealt among the fruit.
/// </summary>
public enum TileType
{
	Null,
	Red,
	Orange,
	Yellow,
	Green,
	Blue,
	Magenta,
	ExtraTime,
	SlowTime,
	Multiplier,
	Empty,
	BOMB_ALL_HORIZONTAL,
	DestroyRow,
	DestroyColumn,
	DestroyNeighbors,
	DestroyFourWay,
	BOMB_ALL_VERTICAL,
	UberBomb,
	Prism,
	Coin,
	Block,
	MAX
}

/// <summary>
/// Face animation of a tile. BehaviorTile picks its random mood from the first three values.
/// </summary>
public enum IdleBehavior
{
	Blink,
	Chuckle,
	Grin,
	GrinForward,
	Nod,
	Fall,
	Ooo
}

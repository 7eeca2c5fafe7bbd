/// <summary>
/// Phase of the current turn.
/// </summary>
public enum TurnState
{
	Invalid,
	Selecting,
	LastHurrah,
	Finished
}

/// <summary>
/// State of the player's chain selection.
/// </summary>
public enum SelectionState
{
	Disabled,
	Ready,
	Building,
	Selected,
	Momentum
}

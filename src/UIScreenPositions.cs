/// <summary>
/// Screen edge or corner that UIScreenPosition snaps to.
/// </summary>
public enum UIScreenPositions
{
	TopLeft,
	TopCenter,
	TopRight,
	LeftCenter,
	RightCenter,
	BottomLeft,
	BottomCenter,
	BottomRight,
	Top,
	Bottom,
	Left,
	Right
}

/// <summary>
/// Global app flags.
/// </summary>
public static class App
{
	/// <summary>
	/// Set when the player pressed Start and a match is being loaded; cleared on return to the
	/// main menu.
	/// </summary>
	public static bool startButtonPressed;
}

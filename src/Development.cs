/// <summary>
/// Build flags.
/// </summary>
public static class Development
{
	public static bool DEBUG = false;
}

/// <summary>
/// Where the user is in the application.
/// </summary>
public enum userAppLocation
{
	kUserIn_FrontEnd,
	kUserIn_Game
}

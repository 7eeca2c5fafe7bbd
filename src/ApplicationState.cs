/// <summary>
/// Where the user is in the application (front end or in a game).
/// </summary>
public static class ApplicationState
{
	public static userAppLocation currentUserLocationInApplication = userAppLocation.kUserIn_FrontEnd;
}

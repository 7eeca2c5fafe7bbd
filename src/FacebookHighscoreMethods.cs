/// <summary>
/// Which Facebook request FacebookHighscores is waiting for; None when idle.
/// </summary>
public enum FacebookHighscoreMethods
{
	None,
	Unknown,
	AppAuthToken,
	CurrentUserInfo,
	RequestScore,
	PostScore
}

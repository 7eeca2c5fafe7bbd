/// <summary>
/// Which Facebook request LivesMessageManager is waiting for; None when idle.
/// </summary>
public enum LivesMessagesMethod
{
	None,
	Messages,
	Delete
}

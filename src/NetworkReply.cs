/// <summary>
/// The reply to a NetworkManager call: whether it succeeded, and the decoded response (a
/// Hashtable for the game server's JSON replies).
/// </summary>
public class NetworkReply
{
	public bool success;
	public object data;
}

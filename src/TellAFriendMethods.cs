/// <summary>
/// Channel used by TellAFriend.sendMessage.
/// </summary>
public enum TellAFriendMethods
{
	EMail,
	SMS,
	FacebookMessage,
	FacebookPost
}

using UnityEngine;

/// <summary>
/// A participant in a match: the local player or a multiplayer opponent. Per-match values such as
/// "Score" and "CoinsEarned" are kept in properties.
/// </summary>
public class Player : ScriptableObject
{
	public string playerId;
	public string alias;
	public int index;
	public bool isLocal;
	public bool isFriend;
	public Properties properties = new Properties();
}

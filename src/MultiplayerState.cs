/// <summary>
/// Connection state of the multiplayer match.
/// </summary>
public enum MultiplayerState
{
	Disconnected,
	Connecting,
	Connected
}

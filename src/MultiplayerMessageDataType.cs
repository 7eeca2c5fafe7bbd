/// <summary>
/// Payload type of a MultiplayerMessage, sent as one byte. Void means no payload.
/// </summary>
public enum MultiplayerMessageDataType
{
	Void,
	Boolean,
	Integer,
	Float,
	String,
	Bytes
}

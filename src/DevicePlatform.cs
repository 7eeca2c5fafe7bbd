/// <summary>
/// Platform a device reports. Platform modifiers act only when their target matches.
/// </summary>
public enum DevicePlatform
{
	IOS,
	ANDROID
}

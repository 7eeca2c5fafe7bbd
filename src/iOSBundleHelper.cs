/// <summary>
/// The app bundle's version string. There is no bundle outside an iOS build, so this gives the
/// value callers treat as "no version" (RemoteConfig then asks for the development config).
/// </summary>
public static class iOSBundleHelper
{
	public static string GetBundleVersion()
	{
		return "in-editor-no-version";
	}
}

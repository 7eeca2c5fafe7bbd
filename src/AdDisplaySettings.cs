/// <summary>
/// When ads may be shown, as returned by AdQueue.getDisplaySettings().
/// </summary>
public class AdDisplaySettings
{
	public bool showAdsOnFirstLoad;
	public bool showAdsOnMainMenuStart;
	public bool showIddiction;
}

/// <summary>
/// Ad scheduling: the cooldown between ads, the display settings, and whether an ad is up.
/// Both come from the "ad_controller" section of the remote "config".
/// </summary>
public class AdQueue
{
	private static AdQueue _instance;

	public static AdQueue instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new AdQueue();
			}
			return _instance;
		}
	}

	private PersistentTimedCooldown _coolDown;

	/// <summary>
	/// The time kept since the last ad; a new user's first visit restarts it. Its length in hours
	/// is the config's "cooldown_hours".
	/// </summary>
	public PersistentTimedCooldown getCoolDown()
	{
		if (_coolDown == null)
		{
			_coolDown = new PersistentTimedCooldown("AdQueue-LastAd");
		}
		_coolDown.cooldown = RemoteConfig.config.GetProperties("ad_controller").GetFloat("cooldown_hours", 1f);
		return _coolDown;
	}

	public AdDisplaySettings getDisplaySettings()
	{
		Properties config = RemoteConfig.config.GetProperties("ad_controller");
		AdDisplaySettings settings = new AdDisplaySettings();
		settings.showAdsOnFirstLoad = config.GetBool("show_ads_on_first_load", false);
		settings.showAdsOnMainMenuStart = config.GetBool("show_ads_on_main_menu_start", false);
		settings.showIddiction = config.GetBool("show_iddiction", false);
		return settings;
	}

	/// <summary>
	/// Whether an ad is up, as the ad library says; Spectrum.saveOnExiting reports it when the app
	/// is paused.
	/// </summary>
	public bool isAdShowing()
	{
		return IddictionSDK.IsInterstitialOpen();
	}
}

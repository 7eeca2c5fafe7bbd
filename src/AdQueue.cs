/// <summary>
/// Ad scheduling: the cooldown between ads, the display settings, and whether an ad is up.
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
	/// The time kept since the last ad; a new user's first visit restarts it.
	/// </summary>
	public PersistentTimedCooldown getCoolDown()
	{
		if (_coolDown == null)
		{
			_coolDown = new PersistentTimedCooldown("AdQueue-LastAd");
		}
		return _coolDown;
	}

	public AdDisplaySettings getDisplaySettings()
	{
		// TODO(#13)
		throw new System.NotImplementedException();
	}

	private bool _adShowing;

	/// <summary>
	/// Whether an ad is up; Spectrum.saveOnExiting reports it when the app is paused.
	/// </summary>
	public bool isAdShowing()
	{
		return _adShowing;
	}
}

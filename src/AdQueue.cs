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

	public PersistentTimedCooldown getCoolDown()
	{
		// TODO(#13)
		throw new System.NotImplementedException();
	}

	public AdDisplaySettings getDisplaySettings()
	{
		// TODO(#13)
		throw new System.NotImplementedException();
	}

	public bool isAdShowing()
	{
		// TODO(#4) called when a round is left (Spectrum.saveOnExiting)
		throw new System.NotImplementedException();
	}
}

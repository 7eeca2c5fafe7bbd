/// <summary>
/// Configuration singleton: the address of the game's server.
/// </summary>
public class AppSettings
{
	private static AppSettings _instance;

	public static AppSettings Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new AppSettings();
			}
			return _instance;
		}
	}

	public string ApiHostUrl
	{
		get
		{
			// TODO(#8) read from Resources/AppSettings.
			throw new System.NotImplementedException();
		}
	}
}

using System.Collections;
using UnityEngine;

/// <summary>
/// Configuration singleton: the address of the game's server, read from Resources/AppSettings.
/// </summary>
public class AppSettings
{
	private static AppSettings _instance;
	private string _apiHostUrl;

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

	/// <summary>
	/// Ends with "/": callers add "?query" for an action or a file name such as a config plist.
	/// </summary>
	public string ApiHostUrl
	{
		get
		{
			if (_apiHostUrl == null)
			{
				TextAsset settings = (TextAsset)Resources.Load("AppSettings", typeof(TextAsset));
				Hashtable table = (Hashtable)MiniJSON.jsonDecode(settings.text);
				_apiHostUrl = (string)table["ApiHostUrl"];
			}
			return _apiHostUrl;
		}
	}
}

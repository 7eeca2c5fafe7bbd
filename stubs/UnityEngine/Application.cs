// Stand-in for Unity's UnityEngine API: Application, Screen, SystemInfo, Network, Physics (platform facts for a headless run)
using System;

namespace UnityEngine
{
	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
		Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian,
		Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian,
		Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, Unknown
	}

	public sealed class Application
	{
		public static void LoadLevel(string name) { Engine.QueueLoad(name, false); }

		public static AsyncOperation LoadLevelAsync(string levelName) { return Engine.QueueLoad(levelName, false); }

		public static AsyncOperation LoadLevelAdditiveAsync(string levelName) { return Engine.QueueLoad(levelName, true); }

		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

		public static void Quit()
		{
			Engine.SendToAll("OnApplicationQuit");
			PlayerPrefs.Save();
			Engine.quitRequested = true;
		}

		public static string persistentDataPath { get { return Engine.dataPath; } }

		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
	}

	public sealed class Screen
	{
		public static int width { get { return 640; } }
		public static int height { get { return 960; } }
	}

	public sealed class SystemInfo
	{
		public static string deviceUniqueIdentifier { get { return "0123456789abcdef0123456789abcdef01234567"; } }
	}

	public enum ConnectionTesterStatus
	{
		Error = -2,
		Undetermined = -1,
		PublicIPIsConnectable = 2,
		PublicIPPortBlocked = 3,
		PublicIPNoServerStarted = 4,
		LimitedNATPunchthroughPortRestricted = 5,
		LimitedNATPunchthroughSymmetric = 6,
		NATpunchthroughFullCone = 7,
		NATpunchthroughAddressRestrictedCone = 8
	}

	public sealed class Network
	{
		// the headless run counts as online (the game's server stand-in is on the loopback address)
		public static ConnectionTesterStatus TestConnection(bool forceTest) { return ConnectionTesterStatus.PublicIPIsConnectable; }
	}

	public sealed class Physics
	{
		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
	}
}

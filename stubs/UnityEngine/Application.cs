// Stand-in for Unity's UnityEngine API: Application (CaptureScreenshot writes a blank PNG), Screen, SystemInfo, Network, Physics (platform facts for a headless run)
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

		/// <summary>
		/// In this stub OpenURL only logs the address. Unity opens it in the system browser or the
		/// app that handles it.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

		// Nothing is drawn headless: writes a blank screen-sized PNG into the data folder (where a device puts a bare file name).
		public static void CaptureScreenshot(string filename)
		{
			string path = System.IO.Path.Combine(persistentDataPath, filename);
			System.IO.File.WriteAllBytes(path, BlankPng(Screen.width, Screen.height));
			Debug.Log("Application.CaptureScreenshot: " + path);
		}

		static byte[] BlankPng(int width, int height)
		{
			var png = new System.IO.MemoryStream();
			png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 });
			Chunk(png, "IHDR", new byte[] { (byte)(width >> 24), (byte)(width >> 16), (byte)(width >> 8), (byte)width, (byte)(height >> 24), (byte)(height >> 16), (byte)(height >> 8), (byte)height, 8, 0, 0, 0, 0 });
			var data = new System.IO.MemoryStream();
			using (var z = new System.IO.Compression.ZLibStream(data, System.IO.Compression.CompressionLevel.Fastest, true))
				z.Write(new byte[(width + 1) * height]);
			Chunk(png, "IDAT", data.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void Chunk(System.IO.Stream png, string type, byte[] data)
		{
			byte[] head = { (byte)(data.Length >> 24), (byte)(data.Length >> 16), (byte)(data.Length >> 8), (byte)data.Length, (byte)type[0], (byte)type[1], (byte)type[2], (byte)type[3] };
			png.Write(head);
			png.Write(data);
			uint crc = 0xffffffff;
			for (int i = 4; i < head.Length + data.Length; i++)
			{
				crc ^= i < head.Length ? head[i] : data[i - head.Length];
				for (int k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? 0xedb88320 ^ (crc >> 1) : crc >> 1;
			}
			crc = ~crc;
			png.Write(new byte[] { (byte)(crc >> 24), (byte)(crc >> 16), (byte)(crc >> 8), (byte)crc });
		}

		public static void Quit()
		{
			Engine.SendToAll("OnApplicationQuit");
			PlayerPrefs.Save();
			Engine.quitRequested = true;
		}

		public static string persistentDataPath { get { return Engine.dataPath; } }

		/// <summary>
		/// This stub always reports English. Unity reports the device's language.
		/// </summary>
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
	}

	public sealed class Screen
	{
		/// <summary>
		/// Fixed at 640 by 960 in this stub. Unity reports the real screen or window size.
		/// </summary>
		public static int width { get { return 640; } }
		public static int height { get { return 960; } }
	}

	public sealed class SystemInfo
	{
		/// <summary>
		/// A fixed identifier in this stub. Unity gives a different one for each device.
		/// </summary>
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

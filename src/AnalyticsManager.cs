using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Analytics facade. Callers set the static category1..3 and eventValue context, then log an
/// event; each logged event uses the context and clears it. Every call is one Debug.Log line.
/// </summary>
public class AnalyticsManager : MonoBehaviour
{
	public static string	category1;
	public static string	category2;
	public static string	category3;
	public static int		eventValue;

	private static AnalyticsManager _instance;

	public static AnalyticsManager instance
	{
		get { return _instance; }
	}

	void Awake()
	{
		_instance = this;
		DontDestroyOnLoad(gameObject);
		// The launch count the first-time-user senders read (AnalyticsSender, Analytics2Sender).
		PlayerPrefs.SetInt("TimesLaunched", PlayerPrefs.GetInt("TimesLaunched", 0) + 1);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Adds the device ids under the keys the game's server reads ("udid", "ugdid").
	/// </summary>
	public static void AddDeviceIdentifiersToDictionary(Dictionary<string, string> dict)
	{
		dict["udid"] = SystemInfo.deviceUniqueIdentifier;
		dict["ugdid"] = SystemInfo.deviceUniqueIdentifier;
	}

	public static void AddDeviceIdentifiersToHashable(Hashtable table)
	{
		table["udid"] = SystemInfo.deviceUniqueIdentifier;
		table["ugdid"] = SystemInfo.deviceUniqueIdentifier;
	}

	public void logEvent(string eventName)
	{
		Debug.Log("Analytics event: " + eventName + " " + context());
		clearContext();
	}

	public void logEventWithParameters(string eventName, Dictionary<string, string> parameters)
	{
		List<string> pairs = new List<string>();
		if (parameters != null)
		{
			foreach (KeyValuePair<string, string> pair in parameters)
			{
				pairs.Add(pair.Key + "=" + pair.Value);
			}
		}
		Debug.Log("Analytics event: " + eventName + " " + context() + " {" + string.Join(", ", pairs.ToArray()) + "}");
		clearContext();
	}

	public void send(string category1, string category2, string category3, int value, string label)
	{
		Debug.Log("Analytics send: " + category1 + "/" + category2 + "/" + category3 + " value=" + value + " label=" + label);
	}

	private static string context()
	{
		return "[" + category1 + "/" + category2 + "/" + category3 + "] value=" + eventValue;
	}

	private static void clearContext()
	{
		category1 = null;
		category2 = null;
		category3 = null;
		eventValue = 0;
	}
}

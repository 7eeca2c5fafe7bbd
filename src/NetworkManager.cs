using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Client for the game's server: install, visit and purchase reports, lives reports, receipt
/// validation and server time. Replies come back through the callback as a NetworkReply.
/// </summary>
public class NetworkManager : MonoBehaviour
{
	private const string GAMEOBJECT_NAME = "NetworkManager";
	private static NetworkManager _instance;

	public static string hashSalt = "YOUR_HASH_SALT";
	public static int hashOffset = 13;

	private string serverUrl { get { return AppSettings.Instance.ApiHostUrl; } }

	/// <summary>
	/// The one in the scene, else a new one on its own object that survives scene loads.
	/// </summary>
	public static NetworkManager Instance
	{
		get
		{
			if (!_instance)
			{
				_instance = FindObjectOfType(typeof(NetworkManager)) as NetworkManager;
			}

			if (!_instance)
			{
				GameObject go = new GameObject(GAMEOBJECT_NAME);
				_instance = go.AddComponent<NetworkManager>();
				DontDestroyOnLoad(go);
			}

			return _instance;
		}
	}

	void Awake()
	{
		if (!_instance)
		{
			_instance = this;
		}
	}

	/// <summary>
	/// The session ping, with the push tokens.
	/// </summary>
	public void SendInitCall(Action<NetworkReply> callback)
	{
		Hashtable fields = new Hashtable();
		fields.Add("pn_token", PlayerData.instance.pnToken);
		fields.Add("gcm_token", PlayerData.instance.gcmToken);
		Send("init", fields, callback);
	}

	public void SendInstall()
	{
		Send("install", new Hashtable(), null);
	}

	public void SendVisit(bool isNewSession)
	{
		Hashtable fields = new Hashtable();
		fields.Add("new_session", isNewSession ? "1" : "0");
		Send("visit", fields, null);
	}

	public void SendPurchase(float dollarValue, bool isLivesPurchase, string productIdentifier, bool happyHour)
	{
		Hashtable fields = new Hashtable();
		fields.Add("dollar_value", dollarValue.ToString(CultureInfo.InvariantCulture));
		fields.Add("lives_purchase", isLivesPurchase ? "1" : "0");
		fields.Add("product_id", productIdentifier);
		fields.Add("happy_hour", happyHour ? "1" : "0");
		Send("purchase", fields, null);
	}

	public void SendLivesRequested(int count)
	{
		Hashtable fields = new Hashtable();
		fields.Add("count", count.ToString());
		Send("lives_requested", fields, null);
	}

	public void SendLivesReceived(int count)
	{
		Hashtable fields = new Hashtable();
		fields.Add("count", count.ToString());
		Send("lives_received", fields, null);
	}

	/// <summary>
	/// On success the reply's data is a Hashtable whose "action" entry is the server time string.
	/// </summary>
	public void GetTime(Action<NetworkReply> callback)
	{
		Send("get_time", new Hashtable(), callback);
	}

	/// <summary>
	/// receiptData holds "signedData", "signature" and "ugdid".
	/// </summary>
	public void ValidateIAP(Hashtable receiptData, Action<NetworkReply> callback)
	{
		Send("validate_iap", receiptData, callback);
	}

	/// <summary>
	/// A signed GET in the form of the other server calls: action, device ids, the fields, rand and
	/// the hash. The reply succeeds when the server answers JSON with "success" true.
	/// </summary>
	private void Send(string action, Hashtable fields, Action<NetworkReply> callback)
	{
		Hashtable hashtable = new Hashtable();
		hashtable.Add("action", action);
		AnalyticsManager.AddDeviceIdentifiersToHashable(hashtable);
		foreach (DictionaryEntry entry in fields)
		{
			hashtable[entry.Key] = entry.Value;
		}
		hashtable["rand"] = UnityEngine.Random.Range(111111, 999999).ToString();

		var query = SafeHTTP.QueryFromHashtable(hashtable) + "&hash=" + SafeHTTP.GenerateHash(hashtable, hashSalt, hashOffset);

		SafeHTTP.instance.request(SafeHTTPMethod.GET, serverUrl + "?" + query, 10f, delegate(SafeHTTPResult result) {
			NetworkReply reply = new NetworkReply();
			if (!result.timeout && result.text != null)
			{
				reply.data = MiniJSON.jsonDecode(result.text);
				Hashtable response = reply.data as Hashtable;
				reply.success = response != null && response.ContainsKey("success") && (bool)response["success"];
			}
			else
			{
				Debug.Log("NetworkManager: no reply to " + action + (result.timeout ? " (timed out)" : ""));
			}

			if (callback != null)
			{
				callback(reply);
			}
		});
	}
}

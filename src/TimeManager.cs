/*
 * Keeps a clock that follows the server's time once a sync succeeds and falls back to the device
 * clock otherwise. Start and appEnteredForeground send a signed get_time request through SafeHTTP.
 * OnSafeHTTP adjusts the returned timestamp for travel time and stores it together with the
 * real-time moment it arrived. Update then keeps the real time elapsed since that moment in
 * _timeOffset, which time adds to the stored server value.
 */
using System;
using System.Collections;
using UnityEngine;

public class TimeManager : MonoBehaviour {
	private double				_timeOffset;
	private double				_lastServerTimeUTC;
	private bool				_lastServerTimeValid;
	private float				_timeRequestStart;
	private float				_serverTimeRealtime;
	static private TimeManager	_instance;


	public event Action serverTimeUpdated;


	static public string hashSalt = "HASH_SALT_PLACEHOLDER";

	static public int hashOffset = 13;

	private string serverUrl {
		get { return AppSettings.Instance.ApiHostUrl; }
	}

	static public TimeManager instance {
		get { return _instance; }
	}


	void Awake() {
		DontDestroyOnLoad(this);

		// A stored server time is from an earlier session; only this session's reply makes it count.
		_lastServerTimeValid = false;
		// The value read here is overwritten by the next accepted reply; time ignores it while
		// _lastServerTimeValid is false.
		_lastServerTimeUTC = Convert.ToDouble(PlayerPrefs.GetString("lastServerTime", "0.0"));

		_instance = this;
	}

	void Start() {
		Invoke("RequestTimeFromServer", 0.1f);
	}


	void Update() {
		// Real time since the last server sync, whatever the timeScale or frame length.
		_timeOffset = Time.realtimeSinceStartup - _serverTimeRealtime;
	}

	/// <summary>
	/// Gets the time.  If internet connection, gets time from server.  Else, gets time from device.
	/// </summary>
	/// <value>The time.</value>
	public double time {
		get {
			// Without a connection, time uses the device clock even after a sync; that branch
			// gives whole seconds since the Unix epoch.
			if (Device.isInternetConnected() && _lastServerTimeValid) {
				return _lastServerTimeUTC + _timeOffset;
			} else {
				return Math.Floor ((DateTime.UtcNow - new DateTime (1970, 1, 1, 0, 0, 0, 0)).TotalSeconds);
			}
		}
	}

	public void appEnteredForeground() {
		RequestTimeFromServer();
	}

	void RequestTimeFromServer() {
		Hashtable hashtable = new Hashtable();
		
		hashtable.Add("action", "get_time");
		hashtable.Add("udid", UniqueDeviceIdentifier.instance.deviceIdentifier);
		hashtable.Add("ugdid", UniqueDeviceIdentifier.instance.globalDeviceIdentifier);
		// A random number is signed along with the other fields, so the hash differs from one
		// request to the next.
		hashtable.Add("rand", UnityEngine.Random.Range(111111, 999999).ToString());

		var urlEncoded = SafeHTTP.QueryFromHashtable(hashtable);
		
		var hash = SafeHTTP.GenerateHash(hashtable, hashSalt, hashOffset);

		var url = serverUrl + "?" + urlEncoded + "&hash=" + hash;
		SafeHTTP.instance.request(SafeHTTPMethod.GET, url, 10.0f, OnSafeHTTP);

		// Recorded right after the request call; OnSafeHTTP uses it to estimate the travel time.
		_timeRequestStart = Time.realtimeSinceStartup;
    }


	void OnSafeHTTP(SafeHTTPResult result) {
		if (result.timeout == false && result.error == null) {
			var parsedResult = (Hashtable)MiniJSON.jsonDecode(result.text);
			if (parsedResult != null && parsedResult.ContainsKey("timestamp")) {
				var serverTimeUTC = (double)parsedResult["timestamp"];
				// Adds 80% of the round trip as the estimated time since the server stamped the
				// reply; a 0.5 second round trip adds 0.4 seconds.
				serverTimeUTC += (Time.realtimeSinceStartup - _timeRequestStart) * 0.8;

				float timeDifference = Mathf.Abs((float)(serverTimeUTC - time));

				if (double.IsInfinity(serverTimeUTC) || double.IsNaN(serverTimeUTC)) {
					// error.. retry.
					RequestTimeFromServer();
				} else if (timeDifference > 5) {
					// A reply within 5 seconds of the current time changes nothing, and before the
					// first accepted sync that current time is the device clock.
					_lastServerTimeUTC = serverTimeUTC;
					_lastServerTimeValid = true;
					_timeOffset = 0;
					_serverTimeRealtime = Time.realtimeSinceStartup;
				
					PlayerPrefs.SetString("lastServerTime", _lastServerTimeUTC.ToString());
				
					if (serverTimeUpdated != null) {
						serverTimeUpdated();
					}
				}
			}
		}
	}

}

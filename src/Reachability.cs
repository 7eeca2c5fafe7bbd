using UnityEngine;
using System.Collections;

/// <summary>
/// Polls Unity's connection tester and caches the last status it reached.
/// </summary>
public class Reachability : MonoBehaviour
{
    private static ConnectionTesterStatus _lastKnownStatus;
	private static float _lastKnownStatusTime = 0;

    private static float _connectionPollingTime = 0;
    private static bool forceCheckConnection = false;

    private static bool _isStarted = false;

    private static bool isCheckingConnection = false;

    private static Reachability _instance;
    public static Reachability instance
    {
        get {
            if (_instance == null) {
                GameObject go = new GameObject("Reachability");
                _instance = go.AddComponent<Reachability>();
                DontDestroyOnLoad(go);
            }
            return _instance;
        }
    }

    public static void Init()
    {
        _isStarted = true;

        _lastKnownStatus = ConnectionTesterStatus.Undetermined;

        // Devices that can't reach the internet are marked blocked at once and are never polled.
        if (!Device.isInternetCapable())
        {
            _lastKnownStatus = ConnectionTesterStatus.PublicIPPortBlocked;
        }
        else
        {
            instance.StartCoroutine(ConnectionChecker());
        }
    }

    public static bool isConnectionDetermined
    {
        get {
            // Any status query starts the checker the first time it is made.
            if (!_isStarted) Init();
            return (_lastKnownStatus != ConnectionTesterStatus.Undetermined); }
    }

    public static bool hasNetworkAccess
    {
        get {
            if (!_isStarted) Init();
            return  ( _lastKnownStatus == ConnectionTesterStatus.PublicIPIsConnectable           ||

                      // These might be inaccurate... but we have to reconcile the fact that these
                      // flags "seems" to indicate not connectivity nad yet the game works
                      _lastKnownStatus == ConnectionTesterStatus.PublicIPNoServerStarted         ||
                      _lastKnownStatus == ConnectionTesterStatus.LimitedNATPunchthroughPortRestricted ||
                      _lastKnownStatus == ConnectionTesterStatus.LimitedNATPunchthroughSymmetric ||
                      _lastKnownStatus == ConnectionTesterStatus.NATpunchthroughAddressRestrictedCone ||
                      _lastKnownStatus == ConnectionTesterStatus.NATpunchthroughFullCone);
        }
    }

    public static IEnumerator ConnectionChecker()
    {
        while (true)
        {
			TestConnection();

			// only idle if a valid pollingtime exists and more has passed
			//
			// isConnectionDetermined is to ensure that a determined state is reached before we exit TestConnection...
			if (isConnectionDetermined &&
				!isStatusExpired &&
				!isCheckingConnection)
			{
				// Sleeps a full polling interval only once a status is settled and fresh;
				// otherwise it retries every 0.1 s.
				yield return new WaitForSeconds(connectionPollingTime);
			}

			yield return new WaitForSeconds(0.1f);
        }
    }

    private static void TestConnection()
    {
		// if our status is expired and we are not currently checking, force a check
		if (isStatusExpired &&
			!isCheckingConnection)
		{
			isCheckingConnection = true;
			// Forcing a retest only on the first call of an expired period avoids restarting a
			// test that is already in progress on each retry.
			forceCheckConnection = true;
		}

		ConnectionTesterStatus status = Network.TestConnection(forceCheckConnection);
        forceCheckConnection = false;

        // An Undetermined result leaves the check marked as pending and keeps the old status and
        // timestamp.
        if (status != ConnectionTesterStatus.Undetermined)
        {
            isCheckingConnection = false;

            _lastKnownStatus = status;
			_lastKnownStatusTime = Time.realtimeSinceStartup;
        }
    }

    private static float connectionPollingTime
    {
        get {
            if (_connectionPollingTime > 0) return _connectionPollingTime;
            // Computed once and cached: 60 s on a fast connection, 900 s otherwise.
            if (Device.isInternetFast())
            {
                _connectionPollingTime = 60;
            }
            else
            {
                _connectionPollingTime = 900;
            }

            return _connectionPollingTime;
        }
        set
		{
			_connectionPollingTime = value;
		}
    }

	/// Checks to see if the status is considered to be "fresh" or not
	private static bool isStatusExpired
	{
		get
		{
			// Compares against real time since startup, so pausing the game does not stall expiry.
			return (Time.realtimeSinceStartup - _lastKnownStatusTime) > connectionPollingTime;
		}
	}
}

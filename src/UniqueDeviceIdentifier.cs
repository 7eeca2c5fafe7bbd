/*
 * Exposes device identifiers through a component found in the scene. deviceIdentifier,
 * globalDeviceIdentifier and deviceUDID all return Unity's SystemInfo.deviceUniqueIdentifier, and
 * macAddress returns a fixed text that it caches on first read.
 */
using System.Runtime.InteropServices;
using UnityEngine;

public class UniqueDeviceIdentifier : MonoBehaviour {
	private string deviceMacAddr = string.Empty;

	private static UniqueDeviceIdentifier _instance;

	[DllImport ("__Internal")]
	extern static private string _getOpenUDID();

	void Start() {
		DontDestroyOnLoad(this);
	}

	static public UniqueDeviceIdentifier instance {
		get {
			if (_instance == null) {
				// Returns null when no such component is in the scene; a found one is cached, and
				// it survives scene loads once its Start has run.
				_instance = FindObjectOfType(typeof(UniqueDeviceIdentifier)) as UniqueDeviceIdentifier;
			}
			
			return _instance;
		}
	}

	public string deviceIdentifier {
		get { return SystemInfo.deviceUniqueIdentifier; }
	}

	public string globalDeviceIdentifier {
		get {
			return SystemInfo.deviceUniqueIdentifier;
		}
	}

	public string macAddress {
		get {
			if (deviceMacAddr.Length > 0) {
				return deviceMacAddr;
			}

			deviceMacAddr = "dummy-mac-address";
			
			if (deviceMacAddr.Length <= 0) {
				Debug.LogWarning("Failed to lookup mac address for device!");
			}

			return deviceMacAddr;
		}
	}

	public string deviceUDID {
		get {
			return SystemInfo.deviceUniqueIdentifier;
		}
	}
}

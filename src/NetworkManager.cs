using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Client for the game's server: install, visit and purchase reports, lives reports, receipt
/// validation and server time. Replies come back through the callback as a NetworkReply.
/// </summary>
public class NetworkManager : MonoBehaviour
{
	private const string GAMEOBJECT_NAME = "NetworkManager";
	private static NetworkManager _instance;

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

	public void SendInitCall(Action<NetworkReply> callback)
	{
		// TODO(#8)
		throw new NotImplementedException();
	}

	public void SendInstall()
	{
		// TODO(#8)
		throw new NotImplementedException();
	}

	public void SendVisit(bool isNewSession)
	{
		// TODO(#8)
		throw new NotImplementedException();
	}

	public void SendPurchase(float dollarValue, bool isLivesPurchase, string productIdentifier, bool happyHour)
	{
		// TODO(#8)
		throw new NotImplementedException();
	}

	public void SendLivesRequested(int count)
	{
		// TODO(#8)
		throw new NotImplementedException();
	}

	public void SendLivesReceived(int count)
	{
		// TODO(#8)
		throw new NotImplementedException();
	}

	/// <summary>
	/// On success the reply's data is a Hashtable whose "action" entry is the server time string.
	/// </summary>
	public void GetTime(Action<NetworkReply> callback)
	{
		// TODO(#8)
		throw new NotImplementedException();
	}

	/// <summary>
	/// receiptData holds "signedData", "signature" and "ugdid".
	/// </summary>
	public void ValidateIAP(Hashtable receiptData, Action<NetworkReply> callback)
	{
		// TODO(#8)
		throw new NotImplementedException();
	}
}

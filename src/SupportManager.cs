/*
 * Fills the support screen with a shortened device token and the remote config version, and offers
 * web and email contact. Update refreshes this once each time FlowManager shows the screen. On the
 * first such visit with internet access, it also asks RemoteConfig to download a new config.
 */
using UnityEngine;

public class SupportManager : MonoBehaviour, GameScreen
{
	public string webSupportAddress;
	public string emailSupportAddress;
	
	public SpriteText tokenText;
	public SpriteText versionText;
	
	public bool verbose = false;
	
	/// <summary>
	/// True while the support screen is showing; cleared on leaving, so the next visit refreshes
	/// again.
	/// </summary>
	bool _updated;
	/// <summary>
	/// Never cleared, so the download happens at most once per object.
	/// </summary>
	bool _downloaded;
	
	void Start()
	{
		UpdateInfo();
	}
	
	void Update()
	{
		if(!_updated && isOnSupportScreen )
		{
			_updated = true;
			UpdateInfo();
			
			if(!_downloaded && Device.isInternetCapable() && RemoteConfig.instance)
			{
				RemoteConfig.instance.DownloadNewConfig();
				_downloaded = true;
				
				Log("Downloading live config");
			}
			
			Log("Updating Support Info");
		}
		else if(_updated && !isOnSupportScreen)
		{
			_updated = false;
		}
	}
	
	bool isOnSupportScreen
	{
		get { return FlowManager.instance && FlowManager.instance.currentPanelName == "Support Screen"; }
	}

	void UpdateInfo()
	{
		string deviceID = UniqueDeviceIdentifier.instance.globalDeviceIdentifier;
		// Only the first eight characters are shown; an identifier shorter than that makes
		// Substring throw.
		tokenText.Text = "token: " + deviceID.Substring(0, 8);
		
		versionText.Text = "version: " + fullVersionInfo;
	}
	
	string fullVersionInfo
	{
		get 
		{ 
			if(RemoteConfig.instance)
			{
				// Gives the config base name and version joined by a hyphen, or "invalid" when
				// there is no RemoteConfig.
				return RemoteConfig.instance.remoteConfigBaseName + "-" + RemoteConfig.instance.version;
			}
			return "invalid";
		}
	}
	
	void OnWebPressed()
	{
		Log ("OnWebClicked: opening address => " + webSupportAddress);
		WebPageView.instance.showWebPage(webSupportAddress);
	}
	
	void OnEmailPressed()
	{
		Log ("OnEmailClicked: opening address => " + emailSupportAddress);
		
		TellAFriendMessage msg = new TellAFriendMessage();
		msg.to = emailSupportAddress;
		msg.subject = "FruitPop! Support Request";
		// The email carries the full identifier, not the eight-character token.
		msg.body = "\n---\nsupport token: " + UniqueDeviceIdentifier.instance.globalDeviceIdentifier;
		
		msg.body += "\n---\nversion: " + fullVersionInfo;
		
		TellAFriend.sendMessage(TellAFriendMethods.EMail, msg);
	}
	
	public void userPressedEscape()
	{
		FlowManager.instance.popPanel();
	}
	
	public void appEnteredForeground()
	{
	}
	public void servePanel ()
	{
	}
	public void unservePanel ()
	{
	}		
	
	private void Log(string text)
	{
		if(verbose) Debug.Log ("["+ gameObject.name + "]: " + text);
	}
}

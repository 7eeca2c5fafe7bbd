/*
 * Holds player state as a lazily created ScriptableObject singleton that survives scene loads.
 * Session properties live only in memory. Persistent properties are deserialized from the
 * "PlayerData" key when the object is enabled, and Save writes them back; OnDisable calls Save.
 * Most other members bypass both bags: they read their own Persistence keys, and each setter saves
 * storage at once, so those values persist without Save. Visit and play counters keep an all-time
 * total and a last-24-hours total, which Reset24HourCounts zeroes.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class PlayerData : ScriptableObject
{
	public const int MAX_BOOST_COUNT = 3;
	public const int MAX_MISSION_COUNT = 3;
	
	private const string KEY = "PlayerData";
	private const string kCoinMultiplierKey = "coinmultiplier";
	private const string EXTRA_TIME_KEY = "CurrentExtraGameTime";
	private	int count;
	
	public PlayerData()
	{
		_gameKitPermissionsAsked = false;
	}
	
	public static PlayerData instance
	{
		get
		{
			// Created on first access; AddVisit runs once per created instance and counts a visit
			// in both counters.
			if ( _instance == null )
			{
				_instance = ScriptableObject.CreateInstance<PlayerData>();
				DontDestroyOnLoad( _instance );
				_instance.AddVisit();
			}
			
			return _instance;
		}
	}
	
	public bool gameKitPermissionsAsked
	{
		get	{ return _gameKitPermissionsAsked; }
		set { _gameKitPermissionsAsked = value; }
	}
	
	public Properties sessionProperties
	{
		get { return _sessionProperties; }
	}

	public Properties persistentProperties
	{
		get { return _persistentProperties; }
	}
	
	void OnEnable()
	{
		_sessionProperties = new Properties();
		if ( Persistence.HasKey( KEY ))
		{
			// When Deserialize returns null, an empty set is used and overwrites the stored data
			// at the next Save.
			_persistentProperties = Persistence.Deserialize<Properties>( KEY );
			
			if ( _persistentProperties == null )
			{
				// JSON data is malformed - this probably means we've modified the PersistentProperties!
				Debug.LogWarning( "Malformed json data, recreating from scratch..." );
				
				_persistentProperties = new Properties();
			}
		}
		else
		{
			_persistentProperties = new Properties();
			Reset();
		}
	}

	void OnDisable()
	{
		Save();
	}


	public bool Save()
	{
		// Returns false without flushing storage when serialization fails; otherwise returns the
		// result of Persistence.Save.
		if ( Persistence.Serialize( PlayerData.KEY, _persistentProperties ))
			return Persistence.Save();

		return false;
	}

	public void Reset()
	{
		// Clears memory only; storage changes at the next Save.
		_persistentProperties.Clear();
	}

	//--------------------------PlayerAnalytics Stuff----------------------
	public void Reset24HourCounts()
	{
		// Each assignment saves storage; the all-time totals are kept.
		visitCountLast24 = 0;
		playCountLast24 = 0;
	}
	
	public void SetGameMode( SpectrumMode mode )
	{
		// Session only, so the mode does not outlive this object; check hasGameMode before
		// GetGameMode.
		_sessionProperties.SetInt( "GameMode", (int) mode );
	}
	
	public void ClearGameMode()
	{
		_sessionProperties.Remove( "GameMode" );
	}
	
	public bool hasGameMode
	{
		get { return _sessionProperties.ContainsKey( "GameMode" ); }
	}
	
	public SpectrumMode GetGameMode()
	{
		return (SpectrumMode) _sessionProperties.GetInt( "GameMode" );
	}
	
	public int levelBucket
	{
		get
		{
			// Truncated fifth root of playCount: 10 plays give 1, 100 give 2, 1000 give 3, and 0
			// gives 0.
			return (int) Mathf.Pow( PlayerData.instance.playCount, 0.2f );
		}
	}

	public int visitCount
	{
		get
		{
			// A missing key reads as 0; the private setter saves on every change.
			if (Persistence.HasKey ("VisitCount")) {
				return Persistence.GetInt ("VisitCount");
			} else {
				return 0;
			}
		}
		private set 
		{
			Persistence.SetInt ("VisitCount", value);
			Persistence.Save();
		}
	}
	
	public int visitCountLast24
	{
		get
		{
			if (Persistence.HasKey ("VisitCountLast24")) {
				return Persistence.GetInt ("VisitCountLast24");
			} else {
				return 0;
			}
		}
		private set 
		{
			Persistence.SetInt ("VisitCountLast24", value);
			Persistence.Save();
		}
	}
	
	private void AddVisit()
	{
		// Each increment reads, writes and saves its counter, so one visit saves storage twice.
		visitCount++;
		visitCountLast24++;
	}
	
	public int playCount
	{
		get 
		{
			if (Persistence.HasKey ("PlayCount")) {
				return Persistence.GetInt ("PlayCount");
			} else {
				return 0;
			}
		}
		set 
		{
			// The difference is taken before the new total is stored, so playCountLast24 follows
			// every change: setting 5 to 7 adds 2, and setting 7 to 5 subtracts 2.
			int result = value - playCount;
			playCountLast24 += result;
			Persistence.SetInt ("PlayCount", value);
			Persistence.Save();
		}
	}
	
	public int playCountLast24
	{
		get 
		{
			if (Persistence.HasKey ("PlayCountLast24")) {
				return Persistence.GetInt ("PlayCountLast24");
			} else {
				return 0;
			}
		}
		private set 
		{
			Persistence.SetInt ("PlayCountLast24", value);
			Persistence.Save();
		}
	}
	
	public int daysSinceInstall
	{
		get 
		{ 
			if (Persistence.HasKey ("InstallDate")) {
				// Whole days, truncated. The date is written and read in the "G" format of the
				// invariant culture.
				return (int)(System.DateTime.Now - System.Convert.ToDateTime (Persistence.GetString ("InstallDate"), System.Globalization.CultureInfo.InvariantCulture)).TotalDays;
			} else {
				return 0;
			}
		}
	}
	public void InitInstallDate()
	{
		
		// Only the first call stores a date, so daysSinceInstall counts from it.
		if (!Persistence.HasKey ("InstallDate")) {
			Persistence.SetString ("InstallDate", System.DateTime.Now.ToString ("G", System.Globalization.CultureInfo.InvariantCulture));
		}
		
	}


	//Cached Data
	public float currentExtraGameTime
	{
		// Reads 0.0 when nothing is stored.
		get { return Persistence.GetFloat(EXTRA_TIME_KEY, 0.0f); }
		set
		{
			Persistence.SetFloat( EXTRA_TIME_KEY, value);
			Persistence.Save();
		}
	}

	private float _coinMultiplier = 0;
	public float coinMultiplier
	{
		get { 
			// A missing key stores and saves 1.0 through the setter; a cached 0 counts as not
			// loaded, so a stored 0 is reread on each get.
			if (!Persistence.HasKey (kCoinMultiplierKey)) {
				coinMultiplier = 1.0f;
			} else if (_coinMultiplier == 0) {
				_coinMultiplier	= Persistence.GetFloat (kCoinMultiplierKey);
			}
			return _coinMultiplier;
		}
		set { 
			_coinMultiplier = value; 
			Persistence.SetFloat (kCoinMultiplierKey, _coinMultiplier);
			Persistence.Save ();
		}
	}

	public int coins
	{
		get
		{
			return Persistence.GetInt("Coins");
		}
	}
	
	public void setCoinsWithoutMultiplier(int amount)
	{
		// Sets the balance outright and bypasses the multiplier.
		Persistence.SetInt("Coins", amount);
		Persistence.Save();
	}
	
	public void addCoins(int amount)
	{
		int currentCoins = Persistence.GetInt("Coins");
		
		// The multiplied amount is truncated toward zero: 7 coins at 1.5 add 10.
		currentCoins += (int)(amount * coinMultiplier);
		Persistence.SetInt("Coins", currentCoins);
		Persistence.Save();
	}
	
	public void addCoinsWithoutMultiplier(int amount)
	{
		int currentCoins = Persistence.GetInt("Coins");
		currentCoins += amount;
		Persistence.SetInt("Coins", currentCoins);
		Persistence.Save();
	}
	
	public void subtractCoins(int amount)
	{
		int currentCoins = Persistence.GetInt("Coins");
		// No floor is applied, so the stored balance can drop below zero.
		currentCoins -= amount;
		Persistence.SetInt("Coins", currentCoins);
		Persistence.Save();
	}

	public int lives
	{
		get
		{
			// Read-only here; 0 when no count is stored.
			return Persistence.GetInt("lifeCount", 0);
		}
	}
	
	public int lifeRequestCount
	{
		get
		{
			if (Persistence.HasKey("LifeRequestCount")) {
				return Persistence.GetInt ("LifeRequestCount");
			} else {
				return 0;
			}
		}
		set
		{
			Persistence.SetInt("LifeRequestCount", value);
			Persistence.Save();
		}
	}
	
	/// <summary>
	/// LivesMessageManager increments this after the server confirms deleting an accepted life
	/// message.
	/// </summary>
	public int lifeReceivedCount
	{
		get
		{
			if (Persistence.HasKey("LifeReceivedCount")) {
				return Persistence.GetInt ("LifeReceivedCount");
			} else {
				return 0;
			}
		}
		set
		{
			Persistence.SetInt("LifeReceivedCount", value);
			Persistence.Save();
		}
	}
	
	public int destroyedBombs
	{
		get
		{
			return Persistence.GetInt("DestroyedBombs");
		}
		
		set
		{
			Persistence.SetInt("DestroyedBombs", value);
			Persistence.Save();
		}
	}
	
	public System.Collections.Hashtable uberBoostPopupData
	{
		get
		{
			// The dictionary properties and playerStatisticsData return null when the key is
			// missing; their setters store and save.
			if (Persistence.HasKey("uberboostpopupdata")) {
				return Persistence.GetDictionary("uberboostpopupdata");
			} else {
				return null;
			}
		}
		set
		{
			Persistence.SetDictionary("uberboostpopupdata", value);
			Persistence.Save();
		}
	}

	public System.Collections.Hashtable achievementData
	{
		get
		{
            if (Persistence.HasKey("achievementsdata")) {	
				return Persistence.GetDictionary("achievementsdata");
			} else {
				return null;
			}
		}
		set
		{
			Persistence.SetDictionary("achievementsdata", value);
			Persistence.Save();
		}
	}
	
	public string playerStatisticsData
	{
		get
		{
			if (Persistence.HasKey("playerstats")) {	
				return Persistence.GetString("playerstats");
			} else {
				return null;
			}
		}
		set
		{
			Persistence.SetString("playerstats", value);
			Persistence.Save();
		}
	}

	public System.Collections.Hashtable nonConsumablePurchases
	{
		get
		{
			if (Persistence.HasKey("nonconsumablepurchases")) {	
				return Persistence.GetDictionary("nonconsumablepurchases");
			} else {
				return null;
			}
		}	
		set
		{
			Persistence.SetDictionary("nonconsumablepurchases", value);
			Persistence.Save();
		}
	}

	public bool hasFacebookConnected
	{
		get
		{
			bool retVal = false;
			// False when the key is missing.
			if (Persistence.HasKey("HasFBConnected")) {
				retVal = Persistence.GetBool ("HasFBConnected", false);
				File.WriteAllText(Application.persistentDataPath + "/GetFBConnectedHasKey" + count++ + ".txt", retVal.ToString());
			}
			else {
				File.WriteAllText(Application.persistentDataPath + "/GetFBConnected" + count++ + ".txt", retVal.ToString());
			}
			return retVal;
		}
		set
		{
			File.WriteAllText(Application.persistentDataPath + "/SetFBConnected" + count++ + ".txt", value.ToString());
			Persistence.SetBool("HasFBConnected", value);
			Persistence.Save();
		}
	}
	
	public int FacebookConnectCount
	{
		get
		{
			int retVal = 0;
			// A missing key reads as 0; each set is logged and saved.
			if (Persistence.HasKey("FBConnectCount")) {
				retVal = Persistence.GetInt ("FBConnectCount");
			}
			return retVal;
		}	
		set
		{
			Debug.Log ("FB connected count = " + value);
			Persistence.SetInt ("FBConnectCount", value);
			Persistence.Save();
		}
	}

	public bool alwaysShowFakeTournamentUsers
	{
		get
		{
			bool retVal = false;
			// False unless a true value was stored.
			if (Persistence.HasKey("alwaysShowFakeTournamentUsers")) {
				retVal = Persistence.GetBool ("alwaysShowFakeTournamentUsers", false);
			}
			return retVal;
		}
		set
		{
			Persistence.SetBool ("alwaysShowFakeTournamentUsers", value);
			Persistence.Save();
		}

	}

	public string facebookAccessToken {
		// Not stored here; read from FacebookFacade on each get.
		get { return FacebookFacade.instance.GetAccessToken(); }
	}

	public string gcmToken
	{
		get
		{
			string retVal = string.Empty;
			// Both push tokens read as an empty string when missing.
			if (Persistence.HasKey("GCMToken")) {
				retVal = Persistence.GetString ("GCMToken", string.Empty);
			}
			return retVal;
		}	
		set
		{
			Persistence.SetString ("GCMToken", value);
			Persistence.Save();
		}
	}

	public string pnToken
	{
		get
		{
			string retVal = string.Empty;
			if (Persistence.HasKey("PNToken")) {
				retVal = Persistence.GetString ("PNToken", string.Empty);
			}
			return retVal;
		}	
		set
		{
			Persistence.SetString ("PNToken", value);
			Persistence.Save();
		}
	}

	private bool _gameKitPermissionsAsked;
	
	private static PlayerData _instance;
	private Properties _sessionProperties;
	private Properties _persistentProperties;
}

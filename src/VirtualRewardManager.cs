/*
 * Collects pending coin and life rewards from the server in two signed GET requests. checkCurrency
 * asks for pending deltas and transaction IDs. When any delta is non-zero, OnSafeHTTP calls
 * acceptCurrency with them, and the accept reply adds coins to PlayerData and lives to
 * LivesManager. _busy lets only one request be outstanding, and _serverCall tells OnSafeHTTP which
 * reply it is handling. Checks start after a delay, from Awake or ping, once the last successful
 * check is older than pingResetMinutes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Prime31;
using UnityEngine;

public class VirtualRewardManager : MonoBehaviour
{
	public int		pingResetMinutes;
	public float	pingDelay;
	public bool 	pingOnAwake;
	public float	pingOnAwakeDelaySeconds;
	public bool 	ignorePingReset;
	public bool		verbose;
	
	public static string	hashSalt				= "YOUR_HASH_SALT";
	public static int		hashOffset				= 13;
	private string			serverUrl				{ get { return AppSettings.Instance.ApiHostUrl; } }


	/// <summary>
	/// Set just before a request is sent and cleared as soon as its reply arrives. Calls made while
	/// it is set are dropped, not queued.
	/// </summary>
	private bool			_busy					= false;
	private static VirtualRewardManager	_instance	= null;
	private ServerCalls		_serverCall				= ServerCalls.Unknown;
	
	public bool busy
	{
		get
		{
			return _busy;
		}
	}

	private DateTime 	lastSuccessfulPing
	{
		get
		{
			// Stored in long date/time text, in local time, written and parsed back in the invariant
			// culture so a change of the device's language or region still reads it.
			return Persistence.HasKey( "VirtualRewardManager-LastPing" ) ?
				DateTime.Parse( Persistence.GetString( "VirtualRewardManager-LastPing" ), CultureInfo.InvariantCulture ) : DateTime.MinValue;
		}
		
		set
		{
			if ( value == DateTime.MinValue )
			{
				Persistence.DeleteKey( "VirtualRewardManager-LastPing" );
			}
			else
			{
				Persistence.SetString( "VirtualRewardManager-LastPing", value.ToString( "D", CultureInfo.InvariantCulture ) +" "+ value.ToString( "T", CultureInfo.InvariantCulture ) );
			}
		}
	}
	
	/// <summary>
	/// Reading this clears the stored time whenever it returns true. Example with pingResetMinutes
	/// 60 and a last check at 10:00: at exactly 11:00 it is still false, and just after that it
	/// becomes true.
	/// </summary>
	private bool pingHasExpired
	{
		get
		{
			if ( lastSuccessfulPing == DateTime.MinValue )
			{
				ResetTracking();
				return true;
			}

			DateTime	target		= lastSuccessfulPing.AddMinutes( this.pingResetMinutes );
			int			resetDelta	= DateTime.Compare( target, DateTime.Now );
			
			if ( resetDelta < 0 )
			{
				ResetTracking();
				return true;
			}
			
			return false;
		}
	}
	
	void Start()
	{
		DontDestroyOnLoad( this );
	}

	void Awake()
	{
		if ( pingOnAwake )
		{
			// pingHasExpired is evaluated first, so its reset of the stored time happens even when
			// ignorePingReset forces the check.
			if ( pingHasExpired || ignorePingReset )
			{
				StartCoroutine( checkCurrency( pingOnAwakeDelaySeconds ) );
			}
		}
	}
	
	void OnDestroy()
	{
		// Stops a delayed check that is still waiting, so it cannot run after the object is gone.
		StopAllCoroutines();
	}
	
	public void ping()
	{
		if ( pingHasExpired )
		{
			StartCoroutine( checkCurrency( pingDelay ) );
		}		
	}
	
	private IEnumerator checkCurrency( float delaySeconds )
	{
		yield return new WaitForSeconds(delaySeconds);
		checkCurrency();
	}
	
	public void checkCurrency()
	{
		if ( _busy )
		{
			return;
		}
		
		Hashtable hashtable = new Hashtable();
		hashtable.Add( "action", "check_currency2" );
		hashtable.Add( "udid", UniqueDeviceIdentifier.instance.deviceIdentifier );
		hashtable.Add( "ugdid", UniqueDeviceIdentifier.instance.globalDeviceIdentifier );
		// Added before hashing, so the hash covers it. Range with ints excludes the maximum,
		// giving 111111 to 999998.
		hashtable.Add( "rand", UnityEngine.Random.Range( 111111, 999999 ).ToString() );
		
		var query = SafeHTTP.QueryFromHashtable( hashtable ) + "&hash=" + SafeHTTP.GenerateHash( hashtable, hashSalt, hashOffset );
		
		_busy = true;
		_serverCall = ServerCalls.CheckCurrency;
		SafeHTTP.instance.request( SafeHTTPMethod.GET, serverUrl +"?"+ query, 10f, OnSafeHTTP );
	}
	
	private void acceptCurrency( int coinsDelta, int livesDelta, int addRevert, string[] transactionIDs )
	{
		if ( _busy )
		{
			return;
		}
		
		Hashtable hashtable = new Hashtable();
		hashtable.Add( "action", "accept_currency2" );
		AnalyticsManager.AddDeviceIdentifiersToHashable( hashtable );
		// Transaction IDs are sent back comma-joined; for example, 101 and 102 become "101,102".
		hashtable.Add( "transaction_ids", string.Join( ",", transactionIDs ) );
		hashtable.Add( "coins_delta", coinsDelta.ToString() );
		hashtable.Add( "lives_delta", livesDelta.ToString() );
		hashtable.Add( "add_revert", addRevert.ToString() );
		hashtable.Add( "rand", UnityEngine.Random.Range( 111111, 999999 ).ToString() );
		
		var query = SafeHTTP.QueryFromHashtable( hashtable ) + "&hash=" + SafeHTTP.GenerateHash( hashtable, hashSalt, hashOffset );
		
		_busy = true;
		_serverCall = ServerCalls.AcceptCurrency;
		SafeHTTP.instance.request( SafeHTTPMethod.GET, serverUrl +"?"+ query, 10f, OnSafeHTTP );
	}
	
	private void OnSafeHTTP( SafeHTTPResult result )
	{
		// Cleared before handling because a check reply may call acceptCurrency, which would
		// otherwise see _busy and return without sending.
		_busy = false;
		
		if ( !result.timeout && result.error == null )
		{
			if ( _serverCall == ServerCalls.CheckCurrency )
			{
				var response = (Hashtable)MiniJSON.jsonDecode( result.text );

				if ( response == null ) { Debug.Log ( "HTTP Response is null!" ); return; }

				if ( response.ContainsKey( "success" ) && (bool)response[ "success" ] )
				{
					if ( response.ContainsKey( "coins_delta" ) && response.ContainsKey( "lives_delta" ) && response.ContainsKey( "add_revert" ) && response.ContainsKey( "transaction_ids" ) )
					{

						// The time is stored only when the reply has all four keys, so a reply
						// without them leaves the check due again.
						lastSuccessfulPing = DateTime.Now;

						var transactionIDs		= (ArrayList)response[ "transaction_ids" ];
						var newTransactionIDs	= new string[transactionIDs.Count];
						int i = 0;
						
						// JSON numbers arrive as double; for a whole number such as 101.0,
						// ToString gives "101".
						foreach( double transactionID in transactionIDs )
						{
							newTransactionIDs[i] = transactionID.ToString();
							i += 1;
						}
						
						double coins	= (double)response[ "coins_delta" ];
						double lives	= (double)response[ "lives_delta" ];
						double addRevert	= (double)response[ "add_revert" ];
						
						// All-zero deltas end the exchange here, with no accept request.
						if ( coins != 0 || lives != 0 || addRevert != 0 )
						{
							acceptCurrency( System.Convert.ToInt32(coins), System.Convert.ToInt32(lives), System.Convert.ToInt32(addRevert), newTransactionIDs );
						}

					}
				}
				
			}
			else if ( _serverCall == ServerCalls.AcceptCurrency )
			{

				// Pinged successfulluly
				if ( AnalyticsManager.instance )
				{
					// Logged for any reply that arrived without a timeout or error, before its
					// success flag is checked.
					var parameters = new Dictionary<string, string>();
					AnalyticsManager.AddDeviceIdentifiersToDictionary( parameters );

					AnalyticsManager.category1 = "operational";
					AnalyticsManager.instance.logEventWithParameters( "pinged_reward_manager", parameters );
				}

				// Get coin, lives values!
				var response = (Hashtable)MiniJSON.jsonDecode( result.text );
				if ( response != null && response.ContainsKey( "success" ) && (bool)response[ "success" ] )
				{
					if ( response.ContainsKey( "coins_delta" ) && response.ContainsKey( "lives_delta" ) && response.ContainsKey( "add_revert" ) )
					{
						double coins = (double)response[ "coins_delta" ];
						// Convert.ToInt32 rounds a double to the nearest integer, with ties going
						// to the even number.
						PlayerData.instance.addCoins( System.Convert.ToInt32(coins) );

						double lives = (double)response[ "lives_delta" ];
						LivesManager.instance.AddLives( System.Convert.ToInt32(lives) );
					}
				}
				
				_serverCall = ServerCalls.Unknown;
			}
		}
		else
		{
			// On a timeout or error the stored time is not updated, so the next ping retries.
			Log( "There was an error talking to the server! result.error = "+ result.error );
		}
	}
	
	private void ResetTracking()
	{
		lastSuccessfulPing = DateTime.MinValue;
	}
	
	private enum ServerCalls
	{
		CheckCurrency,
		AcceptCurrency,
		Unknown
	}
	
	private bool IsEmpty( string variable )
	{
		return variable == null || variable == String.Empty;
	}
	
	private void Log( string text )
	{
		Debug.Log( "["+ gameObject.name +"] "+ text );
	}

	/*
	 * Instance stuff...
	 */

	public static VirtualRewardManager instance
	{
		// Only finds an existing component and never creates one, so this can be null.
		get
		{
			if ( !_instance )
			{
				_instance = FindInstance();
			}
			return _instance;
		}
	}
	
	private static VirtualRewardManager FindInstance()
	{
		return (VirtualRewardManager) FindObjectOfType( typeof( VirtualRewardManager ) );
	}
}

/*
 * Pings the server's init call when the app resumes, at most once every pingResetSeconds (eight
 * hours by default), and records device push tokens in PlayerData. The time of the last successful
 * ping is persisted in UTC. A renewed Facebook access token clears that time, so the next resume
 * pings at once.
 */
using System;
using Prime31;
using UnityEngine;

public class LoginManager : MonoBehaviour
{
	public static LoginManager instance = null;
	
    public int pingResetSeconds = 60 * 60 * 8;

	private string serverUrl { get { return AppSettings.Instance.ApiHostUrl; } }

	private DateTime 	lastSuccessfulPing
	{
		get
		{
			// The "r" format writes the value as GMT without converting it, so the setter must be
			// given a UTC time. Parsing that text yields local time, hence the ToUniversalTime
			// call. A missing key reads as DateTime.MinValue, which counts as expired.
			return Persistence.HasKey( "LoginManager-LastPing" ) ?
				DateTime.Parse( Persistence.GetString( "LoginManager-LastPing" ), System.Globalization.CultureInfo.InvariantCulture ).ToUniversalTime() : DateTime.MinValue;
		}
		
		set
		{
			if ( value == DateTime.MinValue )
			{
				Persistence.DeleteKey( "LoginManager-LastPing" );
			}
			else
			{
				Persistence.SetString( "LoginManager-LastPing", value.ToString( "r" ) );
			}
		}
	}
	
    private bool pingHasExpired
    {
        get
        {
            // When Development.DEBUG is set, every Sync pings.
            if (Development.DEBUG)
            {
                return true;
            }

            DateTime    target      = lastSuccessfulPing.AddSeconds( pingResetSeconds );
            int         resetDelta  = DateTime.Compare( DateTime.UtcNow, target );
             
            return (resetDelta >= 0);
        }
    }

	void Awake()
	{
		instance = this;
		DontDestroyOnLoad( this );

		GCMAndroidBinding.register();
		GCMAndroidBinding.userRegistered += OnGCMToken;
	}

	void Start()
	{
		Messenger<string>.AddListener( "EtceteraRemoteRegistrationSucceeded", OnUrbanAirship );

		Messenger<string>.AddListener( "FacebookAccessTokenRenewed", OnFBToken );
		Messenger<string>.AddListener( "GCMRegistrationIdFetched", OnGCMToken );
	}
	
	void OnDestroy()
	{
		Messenger<string>.RemoveListener( "EtceteraRemoteRegistrationSucceeded", OnUrbanAirship );

		Messenger<string>.RemoveListener( "FacebookAccessTokenRenewed", OnFBToken );
		Messenger<string>.RemoveListener( "GCMRegistrationIdFetched", OnGCMToken );
	}
	
	private void OnFBToken( string fbToken )
	{
		Debug.Log( "LoginManager::OnFBToken called..." );
		ResetTracking();
	}

	private void OnUrbanAirship( string deviceToken )
	{
		Debug.Log( "OnUrbanAirship called; deviceToken = "+ deviceToken );

		PlayerData.instance.pnToken = deviceToken;
	}
	
	private void OnGCMToken( string token )
	{
		// Unsubscribing after the first token means the direct plugin event stores only one token;
		// the Messenger route stays subscribed.
		PlayerData.instance.gcmToken = token;
		GCMAndroidBinding.userRegistered -= OnGCMToken;
	}

	public void Sync()
	{
		if ( !pingHasExpired )
		{
			return;
		}

		NetworkManager.Instance.SendInitCall( ( NetworkReply reply ) => {

		    // A failed reply leaves the timestamp unchanged, so the next resume tries again.
		    if ( !reply.success )
		    {
		        return;
		    }

		    lastSuccessfulPing = DateTime.UtcNow;

    		if ( AnalyticsManager.instance )
    		{
                AnalyticsManager.category1 = "operational";
                AnalyticsManager.category2 = string.Empty;
                AnalyticsManager.category3 = string.Empty;
                AnalyticsManager.instance.logEvent("pinged_session_init");
    		}

			return;

		} );
	}

	private void ResetTracking()
	{
		lastSuccessfulPing = DateTime.MinValue;
	}

	private void OnApplicationPause( bool pause )
	{
		if ( !pause )
		{
			Sync();
		}
	}
}

/*
 * Polls Facebook app requests for the signed-in user and keeps the ones that carry a life or a
 * life request as an indexed message list. Accepted or duplicate messages are deleted on the
 * server one at a time. Graph responses arrive through static Facebook events:
 * StartCapturingGraphEvents subscribes once, and _method records whether the pending request is a
 * fetch or a delete, so the shared handlers know which path to run. A fetch parses the list,
 * raises messagesUpdated and schedules the next poll. Deletes drain _messagesToDelete from its
 * head, each with a one-second timeout, before polling resumes. Per-user timestamps in Persistence
 * enforce 24-hour cooldowns on sending and requesting lives.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// ParseMessages maps the data text "lifeRequest" to LifeRequest and "lifeSent" to Life.
/// </summary>
public enum LivesMessageType
{
	Life = 1,
	LifeRequest = 0
}

public class LivesMessageManager : MonoBehaviour
{
	public event Action messagesUpdated;


	public static LivesMessageManager instance
	{
		get { return _instance; }
	}

	public int messageCount
	{
		// Zero before the first fetch creates the list.
		get { return _messages != null ? _messages.Count : 0; }
	}

	/// <summary>
	/// The index accessors read the list directly, so an index outside 0 to messageCount - 1
	/// throws, and indices shift whenever Accept or duplicate removal drops a message.
	/// </summary>
	public string messageId( int index )
	{
		return _messages[index].id;
	}

	public LivesMessageType messageType( int index )
	{
		return _messages[index].type;
	}

	public string messageSenderName( int index )
	{
		return _messages[index].senderName;
	}

	public bool messageEnabled( int index )
	{
		return _messages[index].enabled;
	}


	void Awake()
	{
		_instance = this;

		// Both are static events, so OnDestroy has to remove these handlers again.
		FacebookManager.sessionOpenedEvent += OnFacebookLogin;
		FacebookFacade.logoutEvent += OnFacebookLogout;
	}


	// Use this for initialization
	public void Start()
	{
		FetchMessages();
	}

	// Update is called once per frame
	public void Update()
	{
		
	}

	void OnDestroy()
	{
		FacebookManager.sessionOpenedEvent -= OnFacebookLogin;
		FacebookFacade.logoutEvent -= OnFacebookLogout;

		StopCapturingGraphEvents();
	}


	/// <summary>
	/// Subscribes only when not already capturing, so handlers are never doubled and a second call
	/// keeps the earlier _method.
	/// </summary>
	private void StartCapturingGraphEvents( LivesMessagesMethod method )
	{
		if ( !_capturingEvents )
		{
			FacebookManager.graphRequestCompletedEvent	+= OnFacebookReceivedCustomRequest;
			FacebookManager.graphRequestFailedEvent		+= OnFacebookCustomRequestFailed;

			_method = method;

			_capturingEvents = true;
		}
	}

	private void StopCapturingGraphEvents()
	{
		if ( _capturingEvents )
		{
			_capturingEvents = false;
			_method = LivesMessagesMethod.None;
			
			FacebookManager.graphRequestCompletedEvent	-= OnFacebookReceivedCustomRequest;
			FacebookManager.graphRequestFailedEvent		-= OnFacebookCustomRequestFailed;
		}
	}

	/// <summary>
	/// Its suffix differs from SentLifePersistenceKey, so requesting and sending have independent
	/// per-user cooldowns.
	/// </summary>
	private string RequestedLifePersistenceKey( string userId )
	{
		return userId + "LifeRequested";
	}

	/// <summary>
	/// The timestamp is stored with the "G" format of the invariant culture and parsed back in it,
	/// so a change of the device's culture in between still reads it.
	/// </summary>
	public bool CanRequestLifeFromUser( string userId )
	{
		string key = RequestedLifePersistenceKey( userId );
		// True with no stored time or after 24 hours: a time stored at 09:00 yesterday and checked
		// at 08:30 today gives 23.5 hours, so false.
		return !Persistence.HasKey( key ) || ( DateTime.Now - Convert.ToDateTime( Persistence.GetString( key ), System.Globalization.CultureInfo.InvariantCulture ) ).TotalHours >= 24;
	}

	public void RequestLifeFromUser( string userId )
	{
		FacebookFacade.instance.ShowDialog( "apprequests", new Dictionary<string, string>()
			{
				{ "title",		LocalText.GetLocalizedString( "requestlife" ) },
				{ "to",			"[" + userId + "]" },
				{ "message",	LocalText.GetLocalizedString( "pleasesendlife" ) },
				{ "data",		"lifeRequest" }
			});

		// Recorded when the dialog is shown, as Accept does for a sent life.
		LifeRequestedFromUser( userId );
	}

	/// <summary>
	/// Keeps the time of the request, so CanRequestLifeFromUser is false for 24 hours.
	/// </summary>
	public void LifeRequestedFromUser( string userId )
	{
		Persistence.SetString( RequestedLifePersistenceKey( userId ), DateTime.Now.ToString( "G", System.Globalization.CultureInfo.InvariantCulture ) );
	}


	private void FetchMessagesAtInterval()
	{
		Invoke( "FetchMessages", RemoteConfig.config.GetProperties( "message_options" ).GetFloat( "check_messages_interval" ));
	}

	public void FetchMessages()
	{
		// Only one graph request runs at a time; a fetch asked for while one is pending is
		// dropped.
		if ( _capturingEvents )
			return;

		_messages = new List<LivesMessage>();

		// Without a current user, user info is requested first and OnCurrentUserLoaded calls
		// FetchMessages again.
		if ( FacebookHighscores.instance.currentUser == null )
		{
			_method = LivesMessagesMethod.None;
			FacebookHighscores.instance.requestCurrentUserInfo( OnCurrentUserLoaded );
			return;
		}

		// Cancels a scheduled poll so that only this request's reply schedules the next one.
		CancelInvoke();
		StartCapturingGraphEvents( LivesMessagesMethod.Messages );
		FacebookAndroid.graphRequest( "/" + FacebookHighscores.instance.currentUserID + "/apprequests", "GET" );
	}

	public void ParseMessages( object obj )
	{
		Dictionary<string, object> response = obj as Dictionary<string, object>;
		// A null or data-less response leaves the list empty but still notifies listeners and
		// schedules the next poll.
		if ( response != null && response.ContainsKey( "data" ))
		{
			List<object> data = response["data"] as List<object>;
			foreach ( object element in data )
			{
				Dictionary<string, object> dataElement = element as Dictionary<string, object>;
				if ( dataElement != null && dataElement.ContainsKey( "from" ) && dataElement.ContainsKey( "data" ) && dataElement.ContainsKey( "id" ))
				{
					Dictionary<string, object> from = dataElement["from"] as Dictionary<string, object>;
					if ( from != null && from.ContainsKey( "id" ) && from.ContainsKey( "name" ))
					{
						string dataText = (string) dataElement["data"];
						if (dataText == "lifeRequest" ||  dataText == "lifeSent")
						{
							LivesMessage message = new LivesMessage();
							message.id = (string) dataElement["id"];
							message.type = (dataText == "lifeRequest" ? LivesMessageType.LifeRequest : LivesMessageType.Life);
							message.senderId = (string) from["id"];
							message.senderName = (string) from["name"];
							// Lives are always enabled; a request is disabled while a life sent to
							// that sender is under 24 hours old.
							message.enabled = ( message.type == LivesMessageType.Life || !HasRecentlySentLifeToUser( message.senderId ));

							_messages.Add( message );

							// Keeps the first message per sender and type: two requests from one
							// sender leave the first listed and queue the second for server
							// deletion.
							for ( int i = _messages.Count - 2; i >= 0; i-- )
							{
								if ( _messages[i].senderId == message.senderId && _messages[i].type == message.type )
								{
									DeleteMessage( _messages.Count - 1 );
									break;
								}
							}
						}
					}
				}
			}
		}	

		if ( messagesUpdated != null )
			messagesUpdated();

		FetchMessagesAtInterval();
	}

	/// <summary>
	/// Returns false only for a request whose sender got a life from this player under 24 hours
	/// ago, which then stays listed; an unknown id returns true.
	/// </summary>
	public bool Accept( string id )
	{
		int index = -1;
		for ( int i = 0; i < _messages.Count; i++ )
		{
			if ( _messages[i].id == id )
			{
				index = i;
				break;
			}
		}
		
		if ( index == -1 )
			return true;
		
		bool success = true;

		// message being accepted is a life request, go ahead and attempt to send life
		if ( _messages[index].type == LivesMessageType.LifeRequest )
		{
			// not enough time has passed since we've sent a life to this user, abort
			if ( HasRecentlySentLifeToUser( _messages[index].senderId ))
			{
				success = false;
				_messages[index].accepted = false;
			}
			else
			{
				// Answers with a "lifeSent" app request and stamps the send time, which starts the
				// 24-hour block in HasRecentlySentLifeToUser.
				FacebookFacade.instance.ShowDialog( "apprequests", new Dictionary<string, string>()
					{
						{ "title",		LocalText.GetLocalizedString( "sendalife" ) },
						{ "to",			"[" + _messages[index].senderId + "]" },
						{ "message",	LocalText.GetLocalizedString( "heresalife" ) },
						{ "data",		"lifeSent" }
					});

				Persistence.SetString( SentLifePersistenceKey( _messages[index].senderId ), DateTime.Now.ToString( "G", System.Globalization.CultureInfo.InvariantCulture ) );
				_messages[index].accepted = true;
				DeleteMessage( index );
			}
		}
		// message being accepted is a received life, add it and delete
		else
		{
			// The life is credited later, in MessageDeleted, once the server confirms the delete
			// of this accepted message.
			_messages[index].accepted = true;
			DeleteMessage( index );
		}

		if ( messagesUpdated != null )
			messagesUpdated();

		return success;
	}


	private string SentLifePersistenceKey( string user )
	{
		return user + "Request";
	}

	private bool HasRecentlySentLifeToUser( string user )
	{
		string key = SentLifePersistenceKey( user );
		return Persistence.HasKey( key ) && ( DateTime.Now - Convert.ToDateTime( Persistence.GetString( key ), System.Globalization.CultureInfo.InvariantCulture ) ).TotalHours < 24;
	}

	private void DeleteMessage( int index )
	{
		_messagesToDelete.Add( _messages[index] );
		_messages.RemoveAt( index );

		// Only the add that fills an empty queue starts a delete; later entries are reached as
		// MessageDeleted or MessageDeleteTimeout chain to the next head.
		if ( _messagesToDelete.Count == 1 )
			DeleteNextMessage();
	}

	void DeleteNextMessage()
	{
		CancelInvoke();
		StartCapturingGraphEvents( LivesMessagesMethod.Delete );

		FacebookAndroid.graphRequest( _messagesToDelete[0].id, "DELETE" );

		// MessageDeleted cancels this timeout when a response arrives in time.
		Invoke( "MessageDeleteTimeout", 1.0f );
	}


	void MessageDeleted( object obj )
	{
		CancelInvoke();
		
		bool success = false;
		// Success means a dictionary whose FACEBOOK_NON_JSON_RESULT entry is boolean true, or the
		// string "true"; anything else counts as failure.
		if ( obj != null )
		{
			if ( obj.GetType() == typeof( Dictionary<string, object> ))
			{
				Dictionary<string,object> dict = obj as Dictionary<string, object>;
				success = dict.ContainsKey( "FACEBOOK_NON_JSON_RESULT" ) && dict["FACEBOOK_NON_JSON_RESULT"].GetType() == typeof( bool ) && (bool) dict["FACEBOOK_NON_JSON_RESULT"];
			}
			else if ( obj.GetType() == typeof( string ))
			{
				success = ( (string) obj ) == "true";
			}
		}
		
		if ( success )
		{
			if ( _messagesToDelete[0].accepted && _messagesToDelete[0].type == LivesMessageType.Life )
			{
				LivesManager.instance.AddLives( 1 );

				PlayerData.instance.lifeReceivedCount++;
				++_livesReceived;
				
				// Wait a bit before sending information to server.
				// In case multiple messages arrive, we want to send it once instead
				// of as many times as we have messages.
				_sendLivesReceivedDelay += 3.0f;
				// Each life adds three seconds, and the coroutine starts only from zero delay: a
				// second life one second after the first turns 2 into 5, so one coroutine sends 2.
				if ((int)_sendLivesReceivedDelay <= 3)
					StartCoroutine(SendLivesReceivedDelayed());
			}
		}
		
		// The head is dropped even after a failed delete; only timeouts requeue a message.
		_messagesToDelete.RemoveAt( 0 );
		
		if ( _messagesToDelete.Count > 0 )
			DeleteNextMessage();
		else
			FetchMessagesAtInterval();
	}

	void MessageDeleteTimeout()
	{
		LivesMessage faultyMessage = _messagesToDelete[0];
		++(faultyMessage.timeoutCount);
		
		_messagesToDelete.RemoveAt( 0 );
		
		// A timed-out delete moves to the tail with one more timeoutCount and is dropped at its
		// fifth timeout.
		if ( faultyMessage.timeoutCount < 5 )
			_messagesToDelete.Add( faultyMessage );
		
		if ( _messagesToDelete.Count > 0 )
			DeleteNextMessage();
		else
			FetchMessagesAtInterval();
	}

	void OnCurrentUserLoaded( object obj )
	{
		FetchMessages();
	}

	void OnFacebookLogin()
	{
		CancelInvoke();
		// Drops any pending poll or delete timeout and fetches after one second.
		Invoke( "FetchMessages", 1.0f );		
	}

	void OnFacebookLogout()
	{
		// Empties the visible list; the delete queue is kept.
		_messages.Clear();
		
		if ( messagesUpdated != null )
			messagesUpdated();
	}

	void OnFacebookReceivedCustomRequest( string error, object obj )
	{
		OnFacebookReceivedCustomRequest( obj );
	}


	void OnFacebookReceivedCustomRequest( object obj )
	{
		// Responses are dropped while App.startButtonPressed is set.
		if ( App.startButtonPressed )
		{
			Debug.Log( "skipping message response since game is already started!" );
			return;
		}

		switch ( _method )
		{
		case LivesMessagesMethod.Messages:
			Debug.Log( "_method = FacebookMessagesMethod.Messages" );
			
			// Capture stops before the response is handled, so a delete it starts is captured anew.
			StopCapturingGraphEvents();
			
			ParseMessages( obj );
			break;

		case LivesMessagesMethod.Delete:
			Debug.Log( "_method = FacebookMessagesMethod.Delete" );
			
			StopCapturingGraphEvents();
			
			MessageDeleted( obj );
			break;

		case LivesMessagesMethod.None:
			Debug.LogWarning( "_method = FacebookMessagesMethod.None?!" );
			break;
		}
	}

	void OnFacebookCustomRequestFailed( Prime31.P31Error error )
	{
		Debug.Log( "OnFacebookCustomRequestFailed: " + error );

		switch ( _method )
		{
		case LivesMessagesMethod.Messages:
			// A failed fetch is tried again at the next poll.
			StopCapturingGraphEvents();
			FetchMessagesAtInterval();
			break;
		case LivesMessagesMethod.Delete:
			// A failed delete is retried by its pending timeout.
			StopCapturingGraphEvents();
			break;
		}
	}

	// Wait a bit before sending information to server.
	// In case multiple messages arrive, we want to send it once instead
	// of as many times as we have messages.
	IEnumerator SendLivesReceivedDelayed()
	{
		// Counts down in whole seconds; lives arriving meanwhile extend the wait, and then the
		// total is sent once and reset.
		while (_sendLivesReceivedDelay > 0.0f) {
			yield return new WaitForSeconds(1.0f);
			--_sendLivesReceivedDelay;
		}
		NetworkManager.Instance.SendLivesReceived(_livesReceived);
		_livesReceived = 0;
	}



	/// <summary>
	/// Which request the captured graph events answer; None when not capturing.
	/// </summary>
	private LivesMessagesMethod _method;
	private static LivesMessageManager _instance;
	bool _capturingEvents;

	private List<LivesMessage> _messages;
	/// <summary>
	/// Messages awaiting server deletion, head first; element 0 is the one whose request is
	/// pending.
	/// </summary>
	private List<LivesMessage> _messagesToDelete = new List<LivesMessage>();
	private int _livesReceived;
	private float _sendLivesReceivedDelay;
}

/*
 * Opens a share UI for a message: an email or SMS composer, a Facebook share dialog, or a Facebook
 * app request dialog. TellAFriendMessage carries every field any of these can use. sendMessage
 * picks the fields its method needs and fills gaps with defaults or leaves them out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TellAFriendMessage
{
  public string to;
  public string subject;
  public string body;
  /// <summary>
  /// Nullable so an unset value can be told apart from false. Email treats unset as false; app
  /// requests leave it out.
  /// </summary>
  public bool? isHTML;
  public string link;
  public string linkName;
  public string linkToImage;
  public string caption;
  public bool? frictionless;
  /// <summary>
  /// Never null after construction; copied into the app request parameters after the fixed ones.
  /// </summary>
  public Dictionary<string, string> options;

  public TellAFriendMessage()
  {
    options = new Dictionary<string, string>();
  }
}

[AddComponentMenu("Rallafen/Tell-a-Friend")]
public static class TellAFriend
{
	public static void sendMessage( TellAFriendMethods method, TellAFriendMessage message )
	{
		if ( !methodIsAvailable( method ) )
		{
			return;
		}
		
		Dictionary<string, object> shareParameters;
		Dictionary<string, string> requestParameters;

		switch( method )
		{
		case TellAFriendMethods.EMail:
			string to = (message.to != null) ? message.to : String.Empty;
			string subject = (message.subject != null) ? message.subject : String.Empty;
			string body = (message.body != null) ? message.body : String.Empty;
			bool isHTML = (message.isHTML.HasValue) ? message.isHTML.Value : false;

			EtceteraAndroid.showEmailComposer( to, subject, body, isHTML );
			break;

		case TellAFriendMethods.SMS:
			string smsBody = (message.body != null) ? message.body : String.Empty;

			EtceteraAndroid.showSMSComposer( smsBody );
			break;

		case TellAFriendMethods.FacebookPost:
			shareParameters = new Dictionary<string, object>();
			// All four keys are always sent, with an empty string for any field left null.
			shareParameters.Add( "link", (message.link != null) ? message.link : String.Empty );
			shareParameters.Add( "name", (message.linkName != null) ? message.linkName : String.Empty );
			shareParameters.Add( "picture", (message.linkToImage != null) ? message.linkToImage : String.Empty );
			shareParameters.Add( "caption", (message.caption != null) ? message.caption : String.Empty );
			FacebookAndroid.showFacebookShareDialog( shareParameters );
			break;

		case TellAFriendMethods.FacebookMessage:
			requestParameters = new Dictionary<string, string>();

			if ( message.to != null )
				requestParameters.Add( "to", message.to );
			if ( message.body != null )
				requestParameters.Add( "message", message.body );
			if ( message.frictionless.HasValue )
				requestParameters.Add( "frictionless", message.frictionless.ToString() );

			// Dictionary.Add throws if an option uses a key already added above, such as "to" or
			// "message".
			foreach( KeyValuePair<string, string> pair in message.options )
			{
				requestParameters.Add( pair.Key, pair.Value );
			}

			FacebookAndroid.showDialog( "apprequests", requestParameters );
			break;
		}
	}

	public static bool methodIsAvailable( TellAFriendMethods method )
	{
		return true;
	}
}

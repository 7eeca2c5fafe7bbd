using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Share-your-score flow: the chosen channel, and the events that let the brag screen prepare,
/// take and finish its screenshot.
/// </summary>
public class BragSystem
{
	public event Action prepareForScreenShot;
	public event Action beginScreenshot;
	public event Action endScreenshot;
	public event Action cancelScreenShot;

	private const string screenshotFile = "brag.png";

	private int _score;
	private BragPhotoObjectLoader _photoLoader;
	private eBragState _state;

	public BragSystem(int score, BragPhotoObjectLoader photoLoader)
	{
		_score = score;
		_photoLoader = photoLoader;
	}

	public void setState(eBragState state)
	{
		_state = state;
	}

	/// <summary>
	/// Shares the score on the channel set by setState. Facebook needs a session first: without
	/// one the player is asked to connect and the brag is called off (the main menu shares again
	/// once the login succeeds on the completion screen).
	/// </summary>
	public void brag()
	{
		if (_state == eBragState.BRAG_FACEBOOK && !FacebookTournament.isFacebookConnected)
		{
			if (cancelScreenShot != null)
			{
				cancelScreenShot();
			}
			FacebookFacade.instance.LoginWithRequestedPermissions(new string[] { "friends_games_activity", "user_games_activity" });
			return;
		}

		if (prepareForScreenShot != null)
		{
			prepareForScreenShot();
		}
		if (beginScreenshot != null)
		{
			beginScreenshot();
		}
		Rendering.takeScreenshot(screenshotFile);
		string photoPath = Path.Combine(Application.persistentDataPath, screenshotFile);
		if (_photoLoader)
		{
			_photoLoader.load(photoPath);
		}
		if (endScreenshot != null)
		{
			endScreenshot();
		}

		string text = Translations.Xlat("bragscore").Replace("{score}", _score.ToString("n0"));
		switch (_state)
		{
		case eBragState.BRAG_FACEBOOK:
			Dictionary<string, object> parameters = new Dictionary<string, object>();
			parameters.Add("message", text);
			parameters.Add("picture", File.ReadAllBytes(photoPath));
			FacebookAndroid.graphRequest("me/photos", "POST", parameters);
			break;
		case eBragState.BRAG_TWITTER:
			TwitterAndroid.postUpdateWithImage(text, File.ReadAllBytes(photoPath));
			break;
		case eBragState.BRAG_SMS:
			TellAFriendMessage message = new TellAFriendMessage();
			message.body = text;
			TellAFriend.sendMessage(TellAFriendMethods.SMS, message);
			break;
		}
	}
}

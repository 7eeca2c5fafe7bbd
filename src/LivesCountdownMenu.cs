/*
 * Shows the time until the next free life and offers two ways to get lives: buying them, or asking
 * friends through a Facebook app request dialog. The countdown text comes from the LivesDisplay
 * event, and the panel closes itself once lives are full. Facebook handlers subscribe just before
 * each dialog or login and unsubscribe on either outcome, so each attempt gets one callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Prime31;

public class LivesCountdownMenu : MonoBehaviour, GameScreen
{
	public LivesDisplay livesDisplay;
	public SpriteText lifeTime;
	
	void Awake()
	{
	    UIButton button = transform.Find("Global/Close").GetComponent<UIButton>();
	    // Points the close button at this component, so its configured method is called here.
	    button.scriptWithMethodToInvoke = this;
		
		livesDisplay.freeLifeTimeUpdated += FreeLifeTimeUpdated;
	}

	void Update()
	{
		// Pops only while this panel is on top, so a full-lives state never closes some other
		// panel.
		if (FlowManager.instance.activePanel() == FlowManager.instance.livesCountdownScreenPanel &&
			LivesManager.instance.livesFull)
		{
			FlowManager.instance.popPanel();
		}
	}
	
	void FreeLifeTimeUpdated(string newTime)
	{
		lifeTime.Text = newTime;
	}

    void PurchaseLives() 
	{
		FlowManager.instance.pushLivesPurchaseScreen (true);
	}
	void FacebookAskFriends()
	{
		if (FacebookTournament.isFacebookConnected)
		{
			FacebookManager.dialogCompletedWithUrlEvent += OnFacebookLivesRequestSent;
			FacebookManager.dialogFailedEvent += OnFacebookLivesRequestFailed;
			FacebookFacade.instance.ShowDialog("apprequests", new Dictionary<string, string> () { { "title" , LocalText.GetLocalizedString("askfriendsforlives") }, { "message" , LocalText.GetLocalizedString("pleasesendlife") },  {"data", "lifeRequest"} } );
		}
		else
		{
			FacebookManager.sessionOpenedEvent += OnFacebookLogin;
			FacebookManager.loginFailedEvent += OnFacebookLoginFailed;

			// After login succeeds, OnFacebookLogin calls back into this method and the dialog
			// opens.
			MainMenuManager.instance.onFaceBookButtonPressed();
		}
	}
	
	void OnFacebookLogin()
	{
		FacebookManager.sessionOpenedEvent -= OnFacebookLogin;
		FacebookManager.loginFailedEvent -= OnFacebookLoginFailed;
		
		FacebookAskFriends();
	}
	
	void OnFacebookLoginFailed(P31Error error)
	{
		FacebookManager.sessionOpenedEvent -= OnFacebookLogin;
		FacebookManager.loginFailedEvent -= OnFacebookLoginFailed;
	}
	
	void OnFacebookLivesRequestSent( string url )
	{
		int count = 0;
		
		// Looks for percent-encoded "[n]=" keys starting at 0. For example,
		// "to%5B0%5D=11&to%5B1%5D=22" yields users 11 and 22 with count 2. The loop stops at the
		// first missing index, and each value runs to the next "&" or the end.
		string userToSearch = "%5B" + count + "%5D=";
		while( url.Contains(userToSearch) )
		{
			int startIndex = url.IndexOf(userToSearch) + userToSearch.Length;
			int endIndex = url.IndexOf("&", startIndex);
			if (endIndex < 0)
			{
				endIndex = url.Length;
			}
			LivesMessageManager.instance.LifeRequestedFromUser( url.Substring(startIndex, endIndex - startIndex));
			userToSearch = "%5B" + ++count + "%5D=";
		}
		
		// Requests are counted and reported only when at least one recipient was found.
		if (count > 0)
		{
			PlayerData.instance.lifeRequestCount += count;
			NetworkManager.Instance.SendLivesRequested(count);
		}
		
		FacebookManager.dialogCompletedWithUrlEvent -= OnFacebookLivesRequestSent;
		FacebookManager.dialogFailedEvent -= OnFacebookLivesRequestFailed;
	}
	
	void OnFacebookLivesRequestFailed(P31Error error)
	{
		FacebookManager.dialogCompletedWithUrlEvent -= OnFacebookLivesRequestSent;
		FacebookManager.dialogFailedEvent -= OnFacebookLivesRequestFailed;
	}

	public void userPressedEscape()
	{
		FlowManager.instance.popPanel();
	}

	public void appEnteredForeground()
	{}

	public void servePanel()
	{}

	public void unservePanel()
	{}
}

/*
 * Keeps the lives counter and the free-life countdown current. Each frame it raises
 * freeLifeTimeUpdated with the countdown text for screens such as the countdown menu. When a
 * messages button is assigned, it also shows the pending message count. As a panel it checks deal
 * popups on serve and foreground, and unlocks the lives store on unserve.
 */
using System;
using UnityEngine;

public class LivesDisplay : MonoBehaviour, GameScreen
{
	public SpriteText livesText;
	public event Action<string> freeLifeTimeUpdated;
	private bool _locked = false;
	public GameObject messagesButton;
	public GameObject messagesCounterBG;
	public SpriteText messagesCounter;
	
	public void Start()
	{
		LivesManager.instance.livesUpdated += OnLivesUpdated;
		
		UpdateLivesDisplay();
		
		UpdateFreeLifeTimeDisplay();

		if (messagesButton != null)
		{
			LivesMessageManager.instance.messagesUpdated += OnLivesMessagesUpdated;
			OnLivesMessagesUpdated();
		}
	}
	
	void OnDestroy()
	{
	}
		
	public void Update()
	{
		UpdateFreeLifeTimeDisplay();
	}
	
	private void UpdateLivesDisplay()
	{
		livesText.Text = LivesManager.instance.lifeCount.ToString();
	}

	private void UpdateFreeLifeTimeDisplay()
	{
		// Skips the time maths when nobody listens to the event.
		if (freeLifeTimeUpdated == null)
		{
			return;
		}

		// Seconds left until the next free life.
		double delta = LivesManager.instance.lastLifeGivenTimeUTC +
			LivesManager.instance.timeBetweenFreeLives - TimeManager.instance.time;
		
		int minutes = (int)(delta / 60.0);
		int seconds = (int)delta % 60;
		
		// Zero or less reads "Full". Otherwise it shows zero-padded minutes and seconds; for
		// example, 125.7 gives 2 and 5, shown as "02:05".
		string deltaString = delta <= 0.0 ?
			"Full" :
				(minutes < 10 ? "0" : string.Empty) +
				minutes + ":" +
				(seconds < 10 ? "0" : string.Empty) +
				seconds;
		
		freeLifeTimeUpdated(deltaString);
	}
	
	private void OnLivesUpdated()
	{
		// Returns early if the text is unassigned or destroyed, since Unity objects compare as
		// null after destruction.
		if (livesText == null)
		{
			return;
		}
		UpdateLivesDisplay();
		UpdateFreeLifeTimeDisplay();
	}

	private void OnLivesMessagesUpdated()
	{
		messagesCounter.Text = LivesMessageManager.instance.messageCount.ToString();
		// The badge shows only when connected to Facebook and at least one message is waiting.
		messagesCounterBG.SetActive(FacebookTournament.isFacebookConnected && LivesMessageManager.instance.messageCount > 0);
	}

	private void OnLivesMessagesButtonPressed()
	{
		FlowManager.instance.pushLivesMessagesScreen (true);
	}

	private void OnLivesButtonPressed()
	{
		if (_locked)
		{
			return;
		}
		FlowManager.instance.pushLivesPurchaseScreen (false);
	}

	public void OnPlayButtonPressed()
	{
	}

	public void resetWithPlayScreen()
	{
		FlowManager.instance.resetWithPlayScreen ();
	}
	
	public void userPressedEscape()
	{}
	
	public void appEnteredForeground()
	{
		FlowManager.instance.equipScreen.checkDealPopups (false);
	}

	public void servePanel()
	{
		FlowManager.instance.equipScreen.checkDealPopups (false);
	}

	public void unservePanel()
	{
		if (LivesStoreManager.instance != null)
		{
			LivesStoreManager.instance.UnlockScreen();
		}
	}
}

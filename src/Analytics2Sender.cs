/*
 * Logs one event through AnalyticsManager on start and on each button click or press, tagged with
 * the fixed categories "FTUE_Funnel" and "Play2". It only logs when the stored launch count is
 * exactly 2. Each submit writes the categories and value into AnalyticsManager's static fields
 * before calling logEvent, then clears the pending count.
 */
using UnityEngine;
using System.Collections;

public class Analytics2Sender : MonoBehaviour {

	public string eventName = string.Empty;
	private float aggregateDelay = 1F;
	private int queueCount = 0;
	public EventTrigger eventTrigger;
	public int eventValue = 1;
	string launchKey = "TimesLaunched";
	
	
	void Start () {
		LogEvent();
	}
	
	void OnButtonClick () {
		LogEvent();
	}
	
	void OnButtonPress () {
		LogEvent();
	}
	
	void LogEvent () {
		IncrementEventCount();
		SubmitEvent();
	}
	
	IEnumerator QueueEventSubmit () {
		yield return new WaitForSeconds(aggregateDelay);
		SubmitEvent();
	}
	
	void IncrementEventCount () {
		// The pending count is overwritten rather than summed, so it only marks that an event is
		// waiting.
		queueCount = eventValue;			
	}
	
	void SubmitEvent () {
		//only track on the second time the player has launched the game.
		int timesLaunched = 0;
		if (PlayerPrefs.HasKey(launchKey))
			timesLaunched = PlayerPrefs.GetInt(launchKey, 0);
		// Example: a launch count of 0, 1 or 3 sends nothing, but the pending count is still reset
		// below.
		if (timesLaunched == 2)
		{
			string strCategory1 = "FTUE_Funnel";
			string strCategory2 = "Play2";
			string strCategory3 = string.Empty;
			
			if (AnalyticsManager.instance)
			{
				AnalyticsManager.category1 = strCategory1;
				AnalyticsManager.category2 = strCategory2;
				AnalyticsManager.category3 = strCategory3;
				AnalyticsManager.eventValue = this.eventValue;
				AnalyticsManager.instance.logEvent(eventName);
			}
		}
		
		ResetState();
	}
	
	void ResetState () {
		queueCount = 0;
	}
	
	void OnDestroy () {
		if ( queueCount > 0 ) {
			StopCoroutine("QueueEventSubmit");
			SubmitEvent();
		}
	}
}

/*
 * Sends an event through AnalyticsManager on start and on each button click or press, using three
 * categories set in the inspector. When firstTime is set, sending stops once the stored launch
 * count reaches 2. Aggregation is off here, so each trigger submits at once. The categories and
 * value go into AnalyticsManager's static fields just before logEvent.
 */
using UnityEngine;
using System.Collections;

public class AnalyticsSender : MonoBehaviour {
	
	public string category1 = string.Empty;
	public string category2 = string.Empty;
	public string category3 = string.Empty;
	public string eventName = string.Empty;
	private float aggregateDelay = 1F;
	private bool aggregateEvents = false;
	private int queueCount = 0;
	public EventTrigger eventTrigger;
	public int eventValue = 1;
	public bool firstTime = true;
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
		if (aggregateEvents) {
			StopCoroutine("QueueEventSubmit");
			StartCoroutine("QueueEventSubmit");
		}
		else {
			SubmitEvent();
		}
	}
	
	IEnumerator QueueEventSubmit () {
		yield return new WaitForSeconds(aggregateDelay);
		SubmitEvent();
	}
	
	void IncrementEventCount () {
		if (aggregateEvents)
			queueCount += eventValue;
		else
			queueCount = eventValue;			
	}
	
	void SubmitEvent () {
		//only track for first 2 times the player has launched the game.
		int timesLaunched = 0;
		if (PlayerPrefs.HasKey(launchKey))
			timesLaunched = PlayerPrefs.GetInt(launchKey, 0);
		// Example: with firstTime true, a launch count of 0 (key missing) or 1 sends, while 2 or
		// more returns early. That return also skips ResetState, so queueCount stays positive and
		// OnDestroy tries once more under the same rule.
		if (firstTime && timesLaunched >= 2)
			return;
		
		if (AnalyticsManager.instance)
		{
			AnalyticsManager.category1 = category1;
			AnalyticsManager.category2 = category2;
			AnalyticsManager.category3 = category3;
			AnalyticsManager.eventValue = this.eventValue;
			AnalyticsManager.instance.logEvent(eventName);
		}
		ResetState();
	}
	
	void ResetState () {
		queueCount = 0;
	}
	
	void OnDestroy () {
		// Flushes an event still pending at destruction, stopping any aggregation delay first.
		if ( queueCount > 0 ) {
			StopCoroutine("QueueEventSubmit");
			SubmitEvent();
		}
	}
}

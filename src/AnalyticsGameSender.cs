/*
 * Sends a named event through AnalyticsManager when the configured trigger (start, click or press)
 * fires, unless the "FTUE_replay" preference key exists. With aggregation off, as set here, each
 * trigger submits at once. With it on, repeated triggers restart a one-second coroutine so that
 * one submit covers them.
 */
using UnityEngine;
using System.Collections;

public class AnalyticsGameSender : MonoBehaviour {

	public string eventName = string.Empty;
	private float aggregateDelay = 1F;
	private bool aggregateEvents = false;
	private int queueCount = 0;
	public EventTrigger eventTrigger;
	public int eventValue = 1;
	
	
	void Start () {
		if (eventTrigger == EventTrigger.OnStart)
			LogEvent();
	}
	
	void OnButtonClick () {
		if (eventTrigger == EventTrigger.OnClick)
			LogEvent();
	}
	
	void OnButtonPress () {
		if (eventTrigger == EventTrigger.OnPress)
			LogEvent();
	}
	
	void LogEvent () {
		IncrementEventCount();
		if (aggregateEvents) {
			// Restarting the coroutine by name pushes the submit back until aggregateDelay passes
			// with no new trigger.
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
		//if the tutorial is not finished, do not send the game event
		if (PlayerPrefs.HasKey("FTUE_replay"))
		{
		}
		else
		{
			// When the replay key exists nothing is sent and the pending count is kept, so
			// OnDestroy tries again.
			if (AnalyticsManager.instance)
			{
				AnalyticsManager.eventValue = this.eventValue;
				AnalyticsManager.instance.logEvent(eventName);
			}
			
			ResetState();
		}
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

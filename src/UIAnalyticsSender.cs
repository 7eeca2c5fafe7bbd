/*
 * Sends a UI analytics event with configured categories when the chosen trigger fires: on start,
 * click or press. In aggregate mode each trigger adds eventValue to a running count and restarts a
 * timer, so a burst goes out as one event with the summed value once triggers pause for
 * aggregateDelay. Sends closer together than reTriggerDelay are skipped.
 */
using System.Collections;
using UnityEngine;

public class UIAnalyticsSender : MonoBehaviour
{
	public string category1 = "ui";

	public string category2 = string.Empty;

	public string category3 = string.Empty;

	public string eventName = string.Empty;

	public int eventValue = 1;

	public bool aggregateEvents;

	public float reTriggerDelay = 1f;

	public float aggregateDelay = 1f;

	public EventTrigger eventTrigger;

	private int queueCount;

	private float lastTrigger;

	private void Start()
	{
		if (eventTrigger == EventTrigger.OnStart)
		{
			LogEvent();
		}
	}

	private void OnButtonClick()
	{
		if (eventTrigger == EventTrigger.OnClick)
		{
			LogEvent();
		}
	}

	private void OnButtonPress()
	{
		if (eventTrigger == EventTrigger.OnPress)
		{
			LogEvent();
		}
	}

	private void LogEvent()
	{
		IncrementEventCount();
		if (aggregateEvents)
		{
			StopCoroutine("QueueEventSubmit");
			// Restarting the coroutine pushes the send back by aggregateDelay after every trigger.
			StartCoroutine("QueueEventSubmit");
		}
		else
		{
			SubmitEvent();
		}
	}

	private IEnumerator QueueEventSubmit()
	{
		yield return new WaitForSeconds(aggregateDelay);
		SubmitEvent();
	}

	private void IncrementEventCount()
	{
		if (aggregateEvents)
		{
			queueCount += eventValue;
		}
		else
		{
			queueCount = eventValue;
		}
	}

	private int totalEventValue
	{
		get
		{
			return queueCount;
		}
	}

	private void SubmitEvent()
	{
		// A send within reTriggerDelay of the last one is dropped, and queueCount keeps its value
		// for the next send.
		if (!(Time.realtimeSinceStartup < lastTrigger + reTriggerDelay))
		{
			if (AnalyticsManager.instance)
			{
				AnalyticsManager.category1 = category1;
				AnalyticsManager.category2 = category2;
				AnalyticsManager.category3 = category3;
				// queueCount has already added eventValue for each event.
				AnalyticsManager.eventValue = totalEventValue;
				AnalyticsManager.instance.logEvent(eventName);
			}
			ResetState();
		}
	}

	private void ResetState()
	{
		lastTrigger = Time.realtimeSinceStartup;
		queueCount = 0;
	}

	private void OnDestroy()
	{
		// Sends any count still queued so aggregated events are not lost when the object is
		// destroyed.
		if (queueCount > 0)
		{
			StopCoroutine("QueueEventSubmit");
			SubmitEvent();
		}
	}
}

/*
 * Tracks a repeating period by saving the moment it was last reset under a per-id key, in
 * milliseconds since the Unix epoch. A new instance starts the timer only when no moment is stored
 * yet, so a running period carries over across restarts.
 */
using UnityEngine;

public class TimedEvent {
	private string _id;
	private float _duration;
	private double _lastTriggeredAt;
	
	public TimedEvent(string id_, float duration_) {
		id = id_;
		duration = duration_;
		if (elapsedTime < 0) { ResetTimer(); }
	}

	public void ResetTimer() {
		lastTriggeredAt = TimeHelper.timeStampMilliseconds;
	}

	public float duration {
		get { return _duration; }
		set { _duration = value; }
	}

	public string id {
		get { return _id; }
		set { _id = value; }
	}

	public double lastTriggeredAt {
		get {
			if (_lastTriggeredAt > 0) {
				return _lastTriggeredAt;
			} else {
				_lastTriggeredAt = Persistence.GetDouble(lastTriggerKey);
				return _lastTriggeredAt;
			}
		}
		set {
			_lastTriggeredAt = value;
			Persistence.SetDouble(lastTriggerKey, value);
			Persistence.Save();
		}
	}
	
	/// <summary>
	/// Counts whole periods since the last reset, with duration in milliseconds; 150000 ms elapsed
	/// with a duration of 60000 gives 2.
	/// </summary>
	public int count {
		get { return (int)(elapsedTime / duration); }
	}

	public float timeUntilNextEvent {
		get {
			// Returns the part of the current period already elapsed: with the numbers above, 0.5
			// of 60000 gives 30000.
			float t = (float)(elapsedTime / duration) % 1.0f;
			return t * duration;
		}
	}

	public double elapsedTime {
		get {
			// Returns -1 until a reset has been stored.
			if (Persistence.HasKey(lastTriggerKey)) {
				return TimeHelper.timeStampMilliseconds - Persistence.GetDouble(lastTriggerKey);
			} else {
				return -1;
			}
		}
	}
	
	private string lastTriggerKey {
		get { return "TimedEvent_" + id; }
	}
}

/*
 * Gives Unix-epoch milliseconds from the UTC clock and splits a count of seconds into days, hours,
 * minutes and seconds.
 */
using System;
using UnityEngine;

public static class TimeHelper
{
	static public double timeStampMilliseconds {
		get {
			return (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
		}
	}

	public struct ParsedTimeInterval {
		public int days;
		public int hours;
		public int minutes;
		public int seconds;
	}

	/// <summary>
	/// Each unit is floored and subtracted before the next: 90061 gives 1 day, 1 hour, 1 minute and
	/// 1 second, and -1 gives -1 day, 23 hours, 59 minutes and 59 seconds.
	/// </summary>
	static public ParsedTimeInterval ParseTimeInterval(float timeIntervalSeconds) {
		ParsedTimeInterval interval = new ParsedTimeInterval();

		interval.days = Mathf.FloorToInt(timeIntervalSeconds / 86400.0f);
		timeIntervalSeconds -= interval.days * 86400;

		interval.hours = Mathf.FloorToInt(timeIntervalSeconds / 3600.0f);
		timeIntervalSeconds -= interval.hours * 3600;

		interval.minutes = Mathf.FloorToInt(timeIntervalSeconds / 60.0f);
		timeIntervalSeconds -= interval.minutes * 60;

		interval.seconds = Mathf.FloorToInt(timeIntervalSeconds);
		timeIntervalSeconds -= interval.seconds;

		return interval;
	}
}

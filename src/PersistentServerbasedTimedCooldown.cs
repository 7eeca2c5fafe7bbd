/*
 * Extends the stored cooldown so elapsed time is measured against server time instead of the
 * device clock. Each successful server reply records the server time and the realtimeSinceStartup
 * at which it arrived. Later checks add the real time since then to estimate the current server
 * time, and fall back to device UTC until a reply succeeds. Checks and resets send a GetTime
 * request that finishes asynchronously, so their effects land only after the reply.
 */
using UnityEngine;

using System;
using System.Collections;

public class PersistentServerbasedTimedCooldown : PersistentTimedCooldown
{
	private DateTime _lastping;
	private float _lastpingAt;
	/// <summary>
	/// Stays false until a GetTime reply succeeds; until then serverPing uses device UTC.
	/// </summary>
	private bool _initialPing;

	public event Action<bool> serverPinged;

	public PersistentServerbasedTimedCooldown(string cooldownKey):base(cooldownKey) {
		serverPinged = null;
		_initialPing = false;
	}

	/// <summary>
	/// Parses "year-month-day hours:minutes:seconds", split on a space; missing parts or
	/// non-numbers throw. The result has unspecified kind, so ToUniversalTime treats it as local
	/// time.
	/// </summary>
	private DateTime convertFromServerString(string t) {
		string[] dtTime = t.Split(' ');
		string datePart = dtTime[0];
		string timePart = dtTime[1];

		string[] dateParts = datePart.Split('-');
		int year = System.Convert.ToInt32(dateParts[0]);
		int month = System.Convert.ToInt32(dateParts[1]);
		int day = System.Convert.ToInt32(dateParts[2]);

		string[] timeParts = timePart.Split(':');
		int hours = System.Convert.ToInt32(timeParts[0]);
		int minutes = System.Convert.ToInt32(timeParts[1]);
		int seconds = System.Convert.ToInt32(timeParts[2]);

		return new DateTime(year, month, day, hours, minutes, seconds).ToUniversalTime();
	}

	private DateTime serverPing(bool callback = true) {
		DateTime dt;

		if (!_initialPing) {
			dt = DateTime.Now.ToUniversalTime();
		}
		else {
			dt = _lastping.AddSeconds(Time.realtimeSinceStartup - _lastpingAt);
		}

		// GetTime replies through a callback, so the value returned below is the previous server
		// time moved on by the real time since it came (or device UTC before the first success),
		// not this reply's.
		NetworkManager.Instance.GetTime(delegate (NetworkReply validateReply) {
			if (validateReply.success) {
				this._initialPing = true;
				dt = this._lastping = convertFromServerString(((Hashtable)validateReply.data)["action"].ToString());
				this._lastpingAt = Time.realtimeSinceStartup;
			}
			if (callback && this.serverPinged != null) {
				this.serverPinged(validateReply.success);
			}
		});

		return dt;
	}

	public void updatePing() {
		serverPing();
	}

	/// <summary>
	/// The stored time changes only when the reply arrives; a failed reply stores device UTC
	/// instead.
	/// </summary>
	public override void resetPingTime() {
		NetworkManager.Instance.GetTime(delegate (NetworkReply validateReply) {
			if (validateReply.success) {
				setPingTimeWithDateTime(convertFromServerString(((Hashtable)validateReply.data)["action"].ToString()));
			}
			else {
				setPingTimeWithDateTime(DateTime.Now.ToUniversalTime());
			}
		});
	}

	private void setPingTimeWithDateTime(DateTime dt) {
		PlayerPrefs.SetString(this.lastPromptKey(), dt.ToUniversalTime().ToString("r"));
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Sends a request without raising serverPinged and compares against the estimate from earlier
	/// replies.
	/// </summary>
	public override TimeSpan timeSincePing() {
		DateTime lastPingDateTime = DateTime.Parse(lastPingTime(), System.Globalization.CultureInfo.InvariantCulture).ToUniversalTime();
		DateTime currentPingTime = serverPing(false).ToUniversalTime();

		return currentPingTime.Subtract (lastPingDateTime);
	}

	override protected bool pingExpired(float hours) {
		DateTime lastPingDateTime = DateTime.Parse(lastPingTime(), System.Globalization.CultureInfo.InvariantCulture).ToUniversalTime();
		DateTime currentPingTime = serverPing(false).ToUniversalTime();

		return currentPingTime >= lastPingDateTime.AddHours(hours);
	}
}

/*
 * Records when an item was last pinged as an RFC1123 string in PlayerPrefs, keyed by key plus
 * itemId, and measures elapsed time against the device clock; cooldown is read as hours.
 */
using UnityEngine;

using System;

public class PersistentTimedCooldown
{
	public float cooldown;
	public string itemId;
	public string key;

	public PersistentTimedCooldown(string cooldownKey) {
		this.key = cooldownKey;
	}

	public bool pingExpired() {
		return pingExpired(cooldown);
	}

	virtual public void resetPingTime() {
		PlayerPrefs.SetString(this.lastPromptKey(), System.DateTime.UtcNow.ToUniversalTime().ToString("r"));
		PlayerPrefs.Save();
	}
	virtual public void setPingTime(DateTime t) {
		t = t.ToUniversalTime();
		PlayerPrefs.SetString(this.lastPromptKey(), t.ToString("r"));
		PlayerPrefs.Save();
	}

	/// <summary>
	/// When nothing is stored yet, the callers below parse a fixed fallback string in its place.
	/// </summary>
	public string lastPingTime() {
		 if (PlayerPrefs.HasKey(this.lastPromptKey()))
		 {
		 	 return PlayerPrefs.GetString(this.lastPromptKey());
		 }
		 return "2000-01-01";
	}

	/// <summary>
	/// Parsing the RFC1123 string and converting back to UTC keeps both sides of the comparison in
	/// UTC.
	/// </summary>
	virtual protected bool pingExpired(float hours) {
		DateTime lastPingDateTime = DateTime.Parse(lastPingTime(), System.Globalization.CultureInfo.InvariantCulture).ToUniversalTime();
		DateTime currentPingTime = DateTime.Now.ToUniversalTime();

		return currentPingTime >= lastPingDateTime.AddHours(hours);
	}

	virtual public TimeSpan timeSincePing() {
		DateTime lastPingDateTime = DateTime.Parse(lastPingTime(), System.Globalization.CultureInfo.InvariantCulture).ToUniversalTime();
		DateTime currentPingTime = DateTime.Now.ToUniversalTime();

		return currentPingTime.Subtract (lastPingDateTime);
	}

	protected string lastPromptKey() {
		return this.key + this.itemId;
	}
}

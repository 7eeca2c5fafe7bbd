using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Decides and grants the daily coin reward, shown through its popup. The first call on a new
/// day pays the reward for the streak of consecutive days (the config's "daily_rewards" "coins"
/// list, its last entry for longer streaks); a missed day restarts the streak at day 1.
/// </summary>
public class DailyCoinRewardsSystem
{
	private const string lastDayKey = "DailyCoinRewards-LastDay";
	private const string streakKey = "DailyCoinRewards-Streak";

	private DailyCoinRewardsPopup _popup;

	public DailyCoinRewardsSystem(DailyCoinRewardsPopup popup)
	{
		_popup = popup;
	}

	public void displayWithMessageAndPosition(string message, Vector3 position)
	{
		DateTime today = DateTime.Now.Date;
		int streak = 1;
		if (Persistence.HasKey(lastDayKey))
		{
			DateTime lastDay = DateTime.Parse(Persistence.GetString(lastDayKey), System.Globalization.CultureInfo.InvariantCulture);
			if (lastDay >= today)
			{
				return;
			}
			if (lastDay == today.AddDays(-1))
			{
				streak = Persistence.GetInt(streakKey, 0) + 1;
			}
		}

		List<int> rewards = RemoteConfig.config.GetProperties("daily_rewards").GetList<int>("coins");
		if (rewards.Count == 0)
		{
			return;
		}
		int coins = rewards[Mathf.Min(streak, rewards.Count) - 1];

		Persistence.SetString(lastDayKey, today.ToString("yyyy-MM-dd"));
		Persistence.SetInt(streakKey, streak);
		PlayerData.instance.addCoinsWithoutMultiplier(coins);

		_popup.displayReward(message, streak, coins, position);
	}
}

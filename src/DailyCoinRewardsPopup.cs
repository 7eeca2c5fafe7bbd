using UnityEngine;

/// <summary>
/// Popup that shows the daily coin reward: the message, and the day of the streak with its coins.
/// </summary>
public class DailyCoinRewardsPopup : MMPopup
{
	public SpriteText rewardText;

	public void displayReward(string msg, int day, int coins, Vector3 pos)
	{
		rewardText.Text = Translations.Xlat("dailycoinday").Replace("{day}", day.ToString()).Replace("{amount}", coins.ToString());
		displayWithMessageAndPosition(msg, pos);
	}
}

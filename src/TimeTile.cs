/*
 * When destroyed, plays a sound and adds either the negative or the normal global time reward to
 * the match time, depending on negative. It also reports the time-tile boost to the achievement
 * system.
 */
using UnityEngine;

public class TimeTile : Tile
{
	public bool negative = false;
	public float timeChainBonus = 0.1f; // Value of time to add / remove per chain
	
	public override void Awake()
	{
		base.Awake();
	}
	
	public override void TileDestroyed()
	{
		base.TileDestroyed();
		AudioManager.Play("time_increase");
		int reward = negative? SpectrumGlobalRules.instance.negativeTimeTileReward : SpectrumGlobalRules.instance.timeTileReward;
		Spectrum.instance.AddMatchTime(reward);
		Spectrum.instance.reportBoostToAchievementSystem(BoostTypes.START_TIME_TILE);
	}
}

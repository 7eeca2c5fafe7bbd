/*
 * Lets the player buy extra match time in fixed steps. Start loads tuning from remote config,
 * resumes the extra time already stored on the player and derives how many steps were bought. Each
 * click checks the cap and the balance, then charges a cost that grows linearly per step and
 * stores the new total on the player. Once any extra time exists, Update eases the bar and time
 * label and refreshes both texts.
 */
using System;
using UnityEngine;

public class BoostsAddTimeButton : MonoBehaviour
{
	public int baseCost = 1500;
	public int linearCostIncrease = 1500;
	public float extraTimeIncrement = 15f;
	public float maxExtraTime = 60f;
	
	public string buttonTextFormat;
	public string costTextFormat;
	
	public UIProgressBar extensionProgress;
	
	public SpriteText costText;
	public SpriteText timeText;
	public SpriteText buttonText;
	
	public float updateSpeed = 10f;
	
	float _initialDisplayTime;
	float _currentDisplayTime;
	float _currentExtraTime;
	int _timesIncreased;

	string testGroup;
	
	void Start()
	{
		buttonTextFormat = Translations.Xlat("addseconds");
		costTextFormat = Translations.Xlat("cost");
		
		_initialDisplayTime = SpectrumGlobalRules.instance.matchTime;
		_currentDisplayTime = _initialDisplayTime;
		
		_currentExtraTime = PlayerData.instance.currentExtraGameTime;

		// Remote values replace the inspector defaults before the step count and cost are derived
		// from them.
		UpdateRemoteConfigParams();
		
		// The step count is recovered from the stored time. For example, 30 seconds at 15 per step
		// gives 2, so with defaults the next cost is 1500 + 2 × 1500 = 4500.
		_timesIncreased = Mathf.RoundToInt( _currentExtraTime / extraTimeIncrement );

		UpdateCostText();
	}

	void Update()
	{
		// Labels keep their initial text until some time has been bought.
		if (_currentExtraTime != 0)
		{
			UpdateExtensionProgressBar();
			UpdateTotalTimeText();			
			UpdateButtonText();
			UpdateCostText();
		}
	}

	public void UpdateRemoteConfigParams() {
		Properties ltval = RemoteConfig.config.GetProperties("extra_time");
		testGroup			= ltval.GetString("test_group", "none");
		baseCost 			= ltval.GetInt("base_cost", 1500);
		linearCostIncrease	= ltval.GetInt("linear_cost", 1500);
		maxExtraTime		= ltval.GetFloat("max_extra_time", 60f);
		extraTimeIncrement  = ltval.GetFloat("extra_time_increment", 15f);
	}

	void OnButtonClick()
	{
		// Ignored once the boost screen has locked for play.
		if (FlowManager.instance.equipScreen.isLocked()) {
			return;
		}
		SendAnalyticsEvent( "click_add_time" );

		AttemptAddTime();
	}
	
	void AttemptAddTime()
	{
		if (IsTimeMaxed)
		{
			SendAnalyticsEvent( "click_time_maxed" );
			return;
		}
		
		if (extraTimeCost > PlayerData.instance.coins)
		{
			OnNotEnoughCoins();
			return;
		}
		
		AddTime(extraTimeIncrement);
		
		PlaySuccessSound();
		_timesIncreased ++;
	}
	
	void PlaySuccessSound()
	{
		// The pitch rises with each purchase; counts above 3 play nothing.
		switch(_timesIncreased)
		{
		case 0:
			AudioManager.Play("streak_7");
			break;
		case 1:
			AudioManager.Play("streak_8");
			break;
		case 2:
			AudioManager.Play("streak_9");
			break;
		case 3:
			AudioManager.Play("streak_maxed");
			AudioManager.Play( "fruit_wohoo" );
			break;
		}
	}
	
	void OnNotEnoughCoins()
	{
		SendAnalyticsEvent( "not_enough_coins" );
		FlowManager.instance.pushStoreScreen();
	}
	
	void UpdateCostText()
	{
		if (IsTimeMaxed)
		{
			costText.Text = string.Empty;
		}
		else
		{
			// Both placeholders are filled, so the translated text may use either form.
			costText.Text = costTextFormat.Replace("{amount}",extraTimeCost.ToString("n0"));
			costText.Text = costText.Text.Replace("{qty}",extraTimeCost.ToString("n0"));
		}
	}
	
	void UpdateButtonText()
	{
		if (IsTimeMaxed)
		{
			buttonText.Text = Translations.Xlat("timemaxed");
		}
		else
		{
			buttonText.Text = buttonTextFormat.Replace("{amount}",extraTimeIncrement.ToString());
			buttonText.Text = buttonText.Text.Replace("{qty}",extraTimeIncrement.ToString());
		}
	}
	
	void UpdateTotalTimeText()
	{		
		// The target adds half a second to base plus extra, such as 60 + 15 + 0.5 = 75.5, before
		// it is split into minutes and seconds.
		_currentDisplayTime = Mathf.Lerp(_currentDisplayTime, _initialDisplayTime + _currentExtraTime + .5f, updateSpeed * Time.smoothDeltaTime );
		
		TimeHelper.ParsedTimeInterval parsed = TimeHelper.ParseTimeInterval(_currentDisplayTime);
		timeText.Text = parsed.minutes + ":" + parsed.seconds.ToString("00");
	}
	
	void UpdateExtensionProgressBar()
	{
		// The target is the fraction of the cap bought; for example, 30 of 60 gives 0.5.
		extensionProgress.Value = Mathf.Lerp(extensionProgress.Value, _currentExtraTime / maxExtraTime, updateSpeed * Time.smoothDeltaTime);
	}
	
	void AddTime(float amount)
	{
		PlayerData.instance.subtractCoins(extraTimeCost);
		
		_currentExtraTime += amount;
		
		PlayerData.instance.currentExtraGameTime = _currentExtraTime;
		
		// Caps the local total; for example, 45 + 20 with a cap of 60 becomes 60.
		if (IsTimeMaxed)
		{
			_currentExtraTime = maxExtraTime;
		}
		
		// _timesIncreased is still the old count here, so adding 1 names this purchase.
		SendAnalyticsEvent( "increased_" + (_timesIncreased + 1) + "_times" );
	}
	
	bool IsTimeMaxed { get { return _currentExtraTime >= maxExtraTime; } }
	
	/// <summary>
	/// Cost grows by a fixed amount per step; with defaults, the third purchase costs 1500 + 2 ×
	/// 1500 = 4500.
	/// </summary>
	int extraTimeCost { get { return baseCost + (_timesIncreased * linearCostIncrease); } }

	void SendAnalyticsEvent( string eventName )
	{	
		if( AnalyticsManager.instance != null )
		{
			AnalyticsManager.category1	= "ui";
			AnalyticsManager.category2 	= "extraTime";
			AnalyticsManager.category3 	= "test_group_" + testGroup;
			AnalyticsManager.instance.logEvent( eventName );
		}
	}
}

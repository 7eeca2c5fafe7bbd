/*
 * Runs the main menu. On Awake it grants first-run coins, registers the button, Facebook-login and
 * alert listeners, and picks a user flow (new, returning or Facebook) from saved prefs and the
 * connection state. It also sends an install event or a once-a-day visit event. Button presses go
 * through one switch on the button name to tutorials, arcade, sharing, leaderboards and Facebook
 * login. Starting a game or changing the language doesn't load at once: LoadScene records a target
 * and a time, and Update fades to black over loadIn seconds before loading it. When the app
 * pauses, session-end analytics are sent once until it resumes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

public class MainMenuManager : MonoBehaviour
{
	public Gradient fadeToBlack;
	public UIPanelManager mainMenuPanelManager;
	public FlowManager flowManager;
	public BoostManager boostManager;
	public FacebookTournament facebookTournament;
	public bool forceFacebookValid;
	public MissionAchievementScreenManager missionScreen;
	public MMPopupDialogManager popupDialogManager;
	public DailyCoinRewardsPopup dailyCoinRewardPopup;
	
	string _loadScene;
	/// <summary>
	/// Zero means no load is pending. A positive value is the Time.time at which Update loads
	/// _loadScene.
	/// </summary>
	float _loadAt;
	bool _startPressed;
	static MainMenuManager _instance;
	
	public int coinsOverride;
	
	DailyCoinRewardsSystem dailycoins;
	/// <summary>
	/// Set by saveOnExiting so session-end analytics go out once per pause. OnApplicationPause
	/// clears it on resume.
	/// </summary>
	bool exited;
	/// <summary>
	/// Set when the Facebook login bonus was just granted, so showDelayedAds skips the
	/// interstitial.
	/// </summary>
	bool justGotFacebookBonus;
	/// <summary>
	/// Appended to the file names AwardLoginBonus writes, and incremented on each of its calls.
	/// </summary>
	int count;
	/// <summary>
	/// The Facebook connection state last seen. Update compares it every frame to catch logins and
	/// logouts.
	/// </summary>
	bool lastLoginState;
	
	public float loadIn = 1f;
	
	string tempEndlessSurveyKey = "endlesssurveykey";
	string fbConnect = "FB_Connect";
	string fbConnectContext = "Connection_Context";
	
	static string sessionEnd = "SessionEnd";
	static string sessionCumulative = "CumulativeInfo";
	static string sessionInfo = "SessionInfo";
	static string sessionExitInfo = "OnExitInfo";
	
	public static int loginBonus = 7500;
	
	/// <summary>
	/// Returns the cached instance if there is one, otherwise searches the scene. Awake also
	/// assigns it directly.
	/// </summary>
	public static MainMenuManager instance
	{
		get
		{
			if (_instance != null)
			{
				return _instance;
			}
			_instance = FindObjectOfType(typeof(MainMenuManager)) as MainMenuManager;
			return _instance;
		}
	}
	
	public bool startPressed
	{
		get { return _startPressed; }
	}
	
	/// <summary>
	/// A missing "ReturnUser" pref means a first run, so an install event is sent and the visit
	/// date is stored. Otherwise a visit is new if no date is stored or the stored one is more than
	/// 24 hours old. For example, 25 hours later a visit event is sent, the date is restamped and
	/// the 24-hour counts are reset. The date is written in invariant "G" format and parsed with
	/// the invariant culture, so writing and reading agree.
	/// </summary>
	void DetermineFlow()
	{
		PlayerData.instance.InitInstallDate();
		if (!PlayerPrefs.HasKey("ReturnUser"))
		{
			NetworkManager.Instance.SendInstall();
			Persistence.SetString("LastVisitDate", DateTime.Now.ToString("G", CultureInfo.InvariantCulture));
		}
		else
		{
			bool newVisit = !Persistence.HasKey("LastVisitDate");
			if (!newVisit)
			{
				TimeSpan sinceLastVisit = DateTime.Now - Convert.ToDateTime(Persistence.GetString("LastVisitDate", "1/1/1 0:00:00"), CultureInfo.InvariantCulture);
				newVisit = sinceLastVisit.TotalHours > 24d;
			}
			if (newVisit)
			{
				NetworkManager.Instance.SendVisit(true);
				Persistence.SetString("LastVisitDate", DateTime.Now.ToString("G", CultureInfo.InvariantCulture));
				PlayerData.instance.Reset24HourCounts();
			}
		}
		
		SpectrumGlobalRules.instance.firstTimeUser = false;
		// A pending default-flow request on the flow manager is used up here, and no flow is set
		// this time.
		if (flowManager.setDefaultFlowOnEnable)
		{
			flowManager.setDefaultFlowOnEnable = false;
		}
		else if (FacebookTournament.isFacebookConnected || forceFacebookValid)
		{
			flowManager.setFlow(FlowManagerFlows.FacebookUser);
		}
		else if (!PlayerPrefs.HasKey("ReturnUser"))
		{
			AdQueue.instance.getCoolDown().resetPingTime();
			flowManager.setFlow(FlowManagerFlows.NewUser);
			SpectrumGlobalRules.instance.firstTimeUser = true;
		}
		else if (!FacebookTournament.isFacebookConnected)
		{
			flowManager.setFlow(FlowManagerFlows.ReturnUser);
		}
		else
		{
			flowManager.setFlow(FlowManagerFlows.NewUser);
			Debug.LogWarning("Unable to determine what flow to be in! Setting to default!");
		}
		// Marked only after the checks above, so they still see a first run. Later calls from
		// Update take the returning branches.
		PlayerPrefs.SetInt("ReturnUser", 1);
	}
	
	/// <summary>
	/// New users are skipped. Anyone else gets a one-time random 0 or 1 (Random.Range with int
	/// bounds excludes 2), and it is kept on later runs because the key then exists.
	/// </summary>
	void DetermineEndlessSurveyState()
	{
		if (flowManager.currentFlow == FlowManagerFlows.NewUser)
		{
			return;
		}
		if (!PlayerPrefs.HasKey(tempEndlessSurveyKey))
		{
			if (UnityEngine.Random.Range(0, 2) == 0)
			{
				PlayerPrefs.SetInt(tempEndlessSurveyKey, 1);
			}
			else
			{
				PlayerPrefs.SetInt(tempEndlessSurveyKey, 0);
			}
			PlayerPrefs.Save();
		}
	}
	
	/// <summary>
	/// Shows the survey and then sets the stored state to 0.
	/// </summary>
	void endlessSurveyButtonPressed()
	{
		popupDialogManager.presentEndlessModeSurveyCentered();
		PlayerPrefs.SetInt(tempEndlessSurveyKey, 0);
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Starting coins come from the remote "starting-currency" option, with 20000 if it is missing,
	/// and are granted only once because of the "FirstTimeCoinReward" key. A negative balance is
	/// reset to 0 and saved. The flow is chosen here, before Start and showDelayedAds read it.
	/// </summary>
	void Awake()
	{
		_instance = this;
		if (!PlayerPrefs.HasKey("FirstTimeCoinReward"))
		{
			PlayerData.instance.addCoins(RemoteConfig.config.GetProperties("options").GetInt("starting-currency", 20000));
			PlayerPrefs.SetInt("FirstTimeCoinReward", 1);
		}
		if (PlayerData.instance.coins < 0)
		{
			PlayerData.instance.setCoinsWithoutMultiplier(0);
			PlayerData.instance.Save();
		}
		if (mainMenuPanelManager == null)
		{
			mainMenuPanelManager = FindObjectOfType(typeof(UIPanelManager)) as UIPanelManager;
		}
		
		// These three listeners are removed in OnDestroy, so a destroyed menu gets no more
		// callbacks.
		MessengerButton.AddListener(OnButtonPressed);
		FacebookManager.sessionOpenedEvent += OnFacebookLogin;
		Messenger<string>.AddListener("EtceteraAlertButtonClicked", OnAlertButtonClicked);
		
		DetermineFlow();
		DetermineEndlessSurveyState();
		
		if (dailycoins == null)
		{
			dailycoins = new DailyCoinRewardsSystem(dailyCoinRewardPopup);
		}
	}
	
	/// <summary>
	/// Unity runs Awake before OnEnable, so dailycoins exists by now. The popup appears only when
	/// the device is online and more than one game has been played.
	/// </summary>
	void OnEnable()
	{
		if (Device.isInternetCapable() && PlayerData.instance.playCount > 1 && dailycoins != null)
		{
			dailycoins.displayWithMessageAndPosition(Translations.Xlat("dailycoin"), new Vector3(0f, 0f, -30f));
		}
	}
	
	void OnDestroy()
	{
		MessengerButton.RemoveListener(OnButtonPressed);
		FacebookManager.sessionOpenedEvent -= OnFacebookLogin;
		Messenger<string>.RemoveListener("EtceteraAlertButtonClicked", OnAlertButtonClicked);
	}
	
	/// <summary>
	/// Groups the play count into buckets, so 12 plays gives "11-50" and bucketName returns
	/// "Bucket11-50". Any value the earlier checks don't match, including a negative one, falls
	/// through to "+51".
	/// </summary>
	string useCountName()
	{
		if (PlayerData.instance.playCount == 0)
		{
			return "0";
		}
		if (PlayerData.instance.playCount == 1)
		{
			return "1";
		}
		if (PlayerData.instance.playCount >= 2 && PlayerData.instance.playCount <= 10)
		{
			return "2-10";
		}
		if (PlayerData.instance.playCount >= 11 && PlayerData.instance.playCount <= 50)
		{
			return "11-50";
		}
		return "+51";
	}
	
	string bucketName()
	{
		return "Bucket" + useCountName();
	}
	
	string onGameScreen()
	{
		return flowManager.getPanelName();
	}
	
	public int getAverageScore()
	{
		return SpectrumGlobalRules.instance ? (int)SpectrumGlobalRules.instance.averageScore : 0;
	}
	
	public int getHighScore()
	{
		return SpectrumGlobalRules.instance ? SpectrumGlobalRules.instance.highScore : 0;
	}
	
	int getWeeklyScore()
	{
		return FacebookHighscores.thisWeekHighScore;
	}
	
	int getGamesStarted()
	{
		return PlayerPrefs.GetInt("playsThisTime");
	}
	
	int wasAdShowing()
	{
		return AdQueue.instance.isAdShowing() ? 1 : 0;
	}
	
	int getPlayCount()
	{
		return PlayerData.instance ? PlayerData.instance.playCount : 0;
	}
	
	/// <summary>
	/// Sends six session-end events tagged with the play-count bucket: the current panel, whether
	/// an ad was up, the average, high and weekly scores, and games started. The exited flag makes
	/// repeat calls do nothing until resume.
	/// </summary>
	public void saveOnExiting()
	{
		if (exited)
		{
			return;
		}
		exited = true;
		PlayerPrefs.SetInt("FTUE_replay", 1);
		AnalyticsManager.instance.send(sessionEnd, bucketName(), sessionExitInfo, getPlayCount(), onGameScreen());
		AnalyticsManager.instance.send(sessionEnd, bucketName(), sessionExitInfo, wasAdShowing(), "Ad_was_up");
		AnalyticsManager.instance.send(sessionEnd, bucketName(), sessionCumulative, getAverageScore(), "Average_score");
		AnalyticsManager.instance.send(sessionEnd, bucketName(), sessionCumulative, getHighScore(), "Total_high_score");
		AnalyticsManager.instance.send(sessionEnd, bucketName(), sessionCumulative, getWeeklyScore(), "Weekly_high_score");
		AnalyticsManager.instance.send(sessionEnd, bucketName(), sessionInfo, getGamesStarted(), "Games_started");
	}
	
	int getConnectCount()
	{
		return PlayerData.instance ? PlayerData.instance.FacebookConnectCount : 0;
	}
	
	int getThisScore()
	{
		return SpectrumGlobalRules.instance ? SpectrumGlobalRules.instance.lastScore : 0;
	}
	
	/// <summary>
	/// Sends four events under the Facebook connect category, with cat3 naming where the connect
	/// came from.
	/// </summary>
	public void sendFBAnalytics(string cat3)
	{
		if (AnalyticsManager.instance)
		{
			AnalyticsManager.instance.send(fbConnect, fbConnectContext, cat3, getAverageScore(), "Average_Score");
			AnalyticsManager.instance.send(fbConnect, fbConnectContext, cat3, getHighScore(), "High_Score");
			AnalyticsManager.instance.send(fbConnect, fbConnectContext, cat3, getGamesStarted(), "Games_Played");
			AnalyticsManager.instance.send(fbConnect, fbConnectContext, cat3, getConnectCount(), "Previous_Connects");
		}
	}
	
	void OnApplicationPause(bool pause)
	{
		if (pause)
		{
			saveOnExiting();
		}
		else
		{
			exited = false;
		}
	}
	
	/// <summary>
	/// On a login from the first-run state, playCount is raised to 1 so the FTUE analytics event is
	/// sent only once. A login on either completion screen triggers the share button.
	/// </summary>
	void OnFacebookLogin()
	{
		AwardLoginBonus();
		if (PlayerData.instance && PlayerData.instance.playCount == 0)
		{
			PlayerData.instance.playCount++;
			sendFBAnalytics("FTUE_Button");
		}
		if (flowManager.currentPanelName == "Completion Screen" || flowManager.currentPanelName == "Lives Completion Screen")
		{
			if (FBShareButton.instance)
			{
				FBShareButton.instance.OnButtonPressed();
			}
		}
	}
	
	/// <summary>
	/// The coin bonus is paid only while hasFacebookConnected is false. That flag is then set
	/// whether or not the bonus was paid, so later logins pay nothing. Each call writes one or two
	/// marker files named with the current count.
	/// </summary>
	void AwardLoginBonus()
	{
		File.WriteAllText(Application.persistentDataPath + "/AwardLoginBonus" + count + ".txt", "ASDF");
		if (!PlayerData.instance.hasFacebookConnected)
		{
			File.WriteAllText(Application.persistentDataPath + "/AwardLoginBonus2-" + count + ".txt", "ASDF");
			PlayerData.instance.addCoins(loginBonus);
			justGotFacebookBonus = true;
			if (AnalyticsManager.instance)
			{
				AnalyticsManager.category1 = "social";
				AnalyticsManager.category2 = "facebook";
				AnalyticsManager.eventValue = loginBonus;
				AnalyticsManager.instance.logEvent("login_bonus");
			}
		}
		count++;
		PlayerData.instance.hasFacebookConnected = true;
	}
	
	/// <summary>
	/// Ads are tried only outside the two completion screens. Volumes default to 0.9 when no pref
	/// exists, and the music then plays at the stored music volume.
	/// </summary>
	void Start()
	{
		lastLoginState = FacebookTournament.isFacebookConnected;
		Time.timeScale = 1f;
		App.startButtonPressed = false;
		if (flowManager.currentPanelName != "Completion Screen" && flowManager.currentPanelName != "Lives Completion Screen")
		{
			tryShowingAds();
		}
		AudioManager.SetMusicVolume(PlayerPrefs.GetFloat("MusicVolume", 0.9f));
		AudioManager.SetFxVolume(PlayerPrefs.GetFloat("FxVolume", 0.9f));
		AudioManager.PlayMusic("main_menu", AudioManager.GetMusicVolume(), 0f, 0f);
		if (RemoteConfig.instance)
		{
			RemoteConfig.instance.CheckForNewConfig();
		}
		LoginManager.instance.Sync();
		AchievementSystem.instance.reset();
		missionScreen.refresh();
	}
	
	void tryShowingAds()
	{
		if (AdController.instance && AdQueue.instance.getDisplaySettings().showAdsOnMainMenuStart)
		{
			StartCoroutine(showDelayedAds());
		}
	}
	
	/// <summary>
	/// Waits half a second. New users see the interstitial only when showAdsOnFirstLoad is set, and
	/// nobody sees it right after receiving the login bonus.
	/// </summary>
	IEnumerator showDelayedAds()
	{
		yield return new WaitForSeconds(0.5f);
		if (AdController.instance)
		{
			if (AdQueue.instance.getDisplaySettings().showAdsOnFirstLoad || flowManager.currentFlow != FlowManagerFlows.NewUser)
			{
				if (!justGotFacebookBonus)
				{
					AdController.instance.DisplayInterstitial();
				}
			}
		}
	}
	
	void onTutorialButtonPressed()
	{
		LoadGameMode(SpectrumMode.Tutorial);
		OnStartPressed();
	}
	
	void onAdvancedTutorialButtonPressed()
	{
		LoadGameMode(SpectrumMode.AdvancedTutorial);
		OnStartPressed();
	}
	
	public void onFaceBookButtonPressed()
	{
		if (FacebookTournament.isFacebookConnected)
		{
			flowManager.setFlow(FlowManagerFlows.FacebookUser);
			Debug.Log("Now facebook connected");
		}
		else
		{
			FacebookFacade.instance.LoginWithRequestedPermissions(new string[] { "friends_games_activity", "user_games_activity" });
		}
		sendFBAnalytics("PlayWithFriends_Button");
	}
	
	void OnButtonPressed(AutoSpriteControlBase button)
	{
		OnButtonPressed(button.name);
	}
	
	/// <summary>
	/// Several buttons have two accepted names, such as "Arcade" and "Play Button", which lead to
	/// the same action.
	/// </summary>
	void OnButtonPressed(string buttonName)
	{
		AudioManager.Play("ui_click");
		switch (buttonName)
		{
		case "Tutorial":
		case "Tutorial Button":
			onTutorialButtonPressed();
			break;
		case "Advanced Tutorial Button":
			onAdvancedTutorialButtonPressed();
			break;
		case "Home Button":
			// Moves the equip panel to x = -500 instead of hiding it.
			flowManager.equipScreenPanel.gameObject.transform.position = new Vector3(-500f, 0f, 0f);
			break;
		case "Arcade":
		case "Play Button":
			LoadGameMode(SpectrumMode.Arcade);
			OnStartPressed();
			break;
		case "Tell-a-Friend Button":
			string title = Translations.Xlat("sharepop");
			string message = Translations.Xlat("howwould");
			// The user's choice comes back through OnAlertButtonClicked as "E-Mail" or "SMS".
			EtceteraAndroid.showAlert(title, message, "E-Mail", "SMS");
			break;
		case "More Games":
		case "More Games Button":
			if (AdQueue.instance.getDisplaySettings().showIddiction)
			{
				AdController.instance.DisplayInterstitial();
			}
			else
			{
				PlayHaven.PlayHavenManager.instance.ContentRequest("more_games");
			}
			break;
		case "GameCenterButton":
		case "GameCenter Button":
			if (GameCenterBinding.isGameCenterAvailable() && !GameCenterBinding.isPlayerAuthenticated())
			{
				GameCenterBinding.authenticateLocalPlayer();
			}
			else
			{
				GameCenterBinding.showLeaderboardWithTimeScopeAndLeaderboard(GameCenterLeaderboardTimeScope.Week, "aquapop.leaderboard.arcade_score");
			}
			break;
		case "Facebook":
		case "Facebook Button":
			onFaceBookButtonPressed();
			break;
		case "FB Invite Button":
			InviteFacebookFriends();
			break;
		case "Help Button":
			break;
		}
	}
	
	void InviteFacebookFriends()
	{
		TellAFriendMessage message = new TellAFriendMessage();
		message.body = Translations.Xlat("implaying");
		TellAFriend.sendMessage(TellAFriendMethods.FacebookMessage, message);
	}
	
	/// <summary>
	/// App.startButtonPressed is set on every call, but the rest runs once per menu instance
	/// because of _startPressed. Coroutines that could still be running are stopped before the
	/// scene change is scheduled.
	/// </summary>
	public void OnStartPressed()
	{
		App.startButtonPressed = true;
		if (_startPressed)
		{
			return;
		}
		_startPressed = true;
		
		if (RemoteConfig.instance)
		{
			RemoteConfig.instance.StopAllCoroutines();
		}
		if (AskForReview.instance)
		{
			AskForReview.instance.MyOnDestroy();
		}
		if (FacebookTournament.instance)
		{
			FacebookTournament.instance.StopAllCoroutines();
		}
		
		PlayerData.instance.playCount++;
		
		int totalCost = 0;
		int armedCount = 0;
		if (AnalyticsManager.instance)
		{
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			parameters.Add("UGDID", UniqueDeviceIdentifier.instance.globalDeviceIdentifier);
			AnalyticsManager.category1 = "spend";
			AnalyticsManager.category2 = "boosts";
			AnalyticsManager.category3 = "bundled";
			AnalyticsManager.eventValue = totalCost;
			AnalyticsManager.instance.logEventWithParameters("total_cost", parameters);
		}
		if (AnalyticsManager.instance)
		{
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			parameters.Add("UGDID", UniqueDeviceIdentifier.instance.globalDeviceIdentifier);
			AnalyticsManager.category1 = "spend";
			AnalyticsManager.category2 = "boosts";
			AnalyticsManager.category3 = "bundled";
			AnalyticsManager.eventValue = armedCount;
			// The event name includes the armed count, so the value set above gives "armed_0".
			AnalyticsManager.instance.logEventWithParameters("armed_" + armedCount.ToString(), parameters);
		}
		
		ApplicationState.currentUserLocationInApplication = userAppLocation.kUserIn_Game;
		// Only schedules the load. Update performs the fade and then loads "Match" loadIn seconds
		// later.
		LoadScene("Match");
	}
	
	void OnAlertButtonClicked(string button)
	{
		TellAFriendMessage message = new TellAFriendMessage();
		message.subject = Translations.Xlat("implaying");
		message.body = Translations.Xlat("haveyouheard");
		switch (button)
		{
		case "E-Mail":
			TellAFriend.sendMessage(TellAFriendMethods.EMail, message);
			break;
		case "SMS":
			TellAFriend.sendMessage(TellAFriendMethods.SMS, message);
			break;
		}
	}
	
	/// <summary>
	/// Each language handler stores its language code and reloads the main menu through ReloadScene
	/// so the new text is applied.
	/// </summary>
	public void OnEnglish()
	{
		Translations.Language = "en";
		ReloadScene();
	}
	
	public void OnFrench()
	{
		Translations.Language = "fr";
		ReloadScene();
	}
	
	public void OnGerman()
	{
		Translations.Language = "de";
		ReloadScene();
	}
	
	public void OnItalian()
	{
		Translations.Language = "it";
		ReloadScene();
	}
	
	public void OnSpanish()
	{
		Translations.Language = "es";
		ReloadScene();
	}
	
	public void OnRussian()
	{
		Translations.Language = "ru";
		ReloadScene();
	}
	
	public void OnChinese()
	{
		Translations.Language = "cn";
		ReloadScene();
	}
	
	public void OnJapanese()
	{
		Translations.Language = "jp";
		ReloadScene();
	}
	
	public void OnPortugese()
	{
		Translations.Language = "pt";
		ReloadScene();
	}
	
	public void OnKorean()
	{
		Translations.Language = "kp";
		ReloadScene();
	}
	
	public void OnThai()
	{
		Translations.Language = "th";
		ReloadScene();
	}
	
	public void OnIndonesian()
	{
		Translations.Language = "in";
		ReloadScene();
	}
	
	public void OnKlingon()
	{
		Translations.Language = "kl";
		ReloadScene();
	}
	
	/// <summary>
	/// Stops all audio with an argument of 1 and records the load time. A second call before the
	/// load replaces the target and restarts the timer.
	/// </summary>
	void LoadScene(string sceneName)
	{
		AudioManager.StopAll(1f);
		_loadScene = sceneName;
		_loadAt = Time.time + loadIn;
	}
	
	/// <summary>
	/// Rereads the config and resets achievements before scheduling the main menu reload.
	/// </summary>
	void ReloadScene()
	{
		RemoteConfig.instance.ReadConfig();
		AchievementSystem.instance.reset();
		LoadScene("Main Menu");
	}
	
	void Update()
	{
		// A change in the Facebook connection state reruns flow selection and restarts the
		// tournament.
		if (lastLoginState != FacebookTournament.isFacebookConnected)
		{
			lastLoginState = FacebookTournament.isFacebookConnected;
			DetermineFlow();
			facebookTournament.reStart();
		}
		if (_loadAt > 0f)
		{
			// The lerp factor is the time elapsed since scheduling. With loadIn = 1, a quarter
			// second in gives 1 - 0.75 = 0.25, a quarter of the way to black. Color.Lerp clamps
			// the factor to the 0 to 1 range.
			Color fade = Color.Lerp(Color.clear, Color.black, loadIn - (_loadAt - Time.time));
			fadeToBlack.SetColors(new Color[] { fade });
			if (Time.time >= _loadAt)
			{
				// Cleared before the load, so the level is loaded once.
				_loadAt = 0f;
				Application.LoadLevel(_loadScene);
			}
		}
	}
	
	void LoadGameMode(SpectrumMode mode)
	{
		PlayerData.instance.SetGameMode(mode);
	}
}

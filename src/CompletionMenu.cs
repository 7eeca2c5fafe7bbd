/*
 * Runs the end-of-game results screen. It reads the last score saved under "LastScore", counts it
 * up on screen over four seconds, and reveals a coconut bonus each time the counted value passes
 * one of three remotely configured thresholds. Start loads the score, prepares the coconuts and
 * lists the boosts used, then clears the uber boost flags. Update drives the ticker through
 * SetScore, which shares _lastCoconutIndex and _scoreAnimationTime with the pulse animation so
 * counting pauses while each coconut appears. When counting ends the score is reported to Game
 * Center, and the continue button appears only after the earned coconuts are opened.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Prime31;

[Serializable]

public class CompletionMenu : MonoBehaviour, GameScreen
{
	public SpriteText detailValueText;
	public float tickFrequency = 1.0f;
	public bool isStarted = false;
	
	private float _spinStartTime = 0;
	private float _nextTickSound = 0;
	private float _totalSpinUpTime = 0;
	/// <summary>
	/// -1 means no saved score was found. Start then leaves isStarted false, so Update does nothing
	/// past the activity view.
	/// </summary>
	private int _score = -1;
	private MultiStageEtceteraActivityView _multiStageActivityView = null;
	private AudioObject _lastSound = null;
	private bool _scoreTickerComplete = false;
	
	public BragScreen bragScreen;

	public SpriteText coconutText;
	public CoconutButton[] coconuts;
	
	private int _coconutsToOpen;
	private BonusItem[] _currentBonusItems;
	private int _lastCoconutIndex;
	
	/// <summary>
	/// Ascending score thresholds for the three coconuts, filled in Awake. InitCoconuts and
	/// SetScore index it in step with the coconuts array.
	/// </summary>
	private int[] _coconutScores = new int[3];

	private int _scoreToAnimate;
	/// <summary>
	/// While this is below SCORE_ANIMATION_TIME a pulse is running and SetScore ignores new values.
	/// It starts at 0, so the first 0.5 s of the ticker is a pulse with no digits written.
	/// </summary>
	private float _scoreAnimationTime;
	private readonly float SCORE_ANIMATION_TIME = 0.5f;
		
	public BoostIconTextureHelper boostTextureHelper;
	public UberBoostPopupScreenTextureHelper uberboostTextureHelper;
	public ScoreBoostList usedBoosts;
	public ScoreBoostList usedUberBoosts;

	public GameObject continueButton;
	
	private static Dictionary<string, int> bp = new Dictionary<string, int>();

	private void Awake()
	{
		detailValueText.Text = string.Empty;
		
		_multiStageActivityView = null;
		
		// The defaults apply when the remote bonus properties lack a key, giving 50,000, 500,000
		// and 1,000,000.
		Properties props = RemoteConfig.config.GetProperties("bonus");
		_coconutScores[0] = props.GetInt("score_for_coconut1", 50000);
		_coconutScores[1] = props.GetInt("score_for_coconut2", 500000);
		_coconutScores[2] = props.GetInt("score_for_coconut3", 1000000);
		
	}
	
	private void Start()
	{
		MessengerButton.AddListener(OnButtonPressed);
		// LoadScore must come before InitCoconuts, which compares _score with the thresholds to
		// decide how many coconuts must be opened.
		LoadScore();
		InitCoconuts();
		
		_spinStartTime = Time.time;
		
		_totalSpinUpTime = 4.0f;
		
		// With _scoreAnimationTime still 0 this call changes nothing. The first visible digits
		// come from Update once the opening pulse finishes.
		SetScore(0);
		
		if (_score >= 0)
		{
			isStarted = true;
		}
		
		Player player = MultiplayerManager.instance.localPlayer;
		
		if(player)
		{
			
		}

		// This reads the uber boost flags, so it has to run before they are cleared below.
		SetupUsedBoosts();
		
		SetupBrag();

		SpectrumGlobalRules.instance.activeUberBomb = false;
		SpectrumGlobalRules.instance.activeFireFruit = false;
		SpectrumGlobalRules.instance.activeMegaBomb = false;
		SpectrumGlobalRules.instance.activeRainbowChains = false;

		continueButton.GetComponent<CompletionOkayButton>().OnButtonClicked += OnContinueButtonPressed;
	}
	
	private void InitCoconuts()
	{
		_lastCoconutIndex = 0;
		// One random bonus item per coconut; index i of both arrays belongs together.
		_currentBonusItems = BonusItemsManager.instance.GetRandomBonusItemArray(coconuts.Length);
		
		for (int i = 0; i < coconuts.Length; i++)
		{
			coconuts[i].Init(_currentBonusItems[i]);
			coconuts[i].coconutPressed += OnCoconutPressed;
			coconuts[i].gameObject.SetActive(false);
			
			// The thresholds rise, so the last one met wins. A score of 600,000 passes 50,000 and
			// 500,000 and sets _coconutsToOpen to 2.
			if (_score >= _coconutScores[i])
			{
				_coconutsToOpen = i + 1;
			}
		}
		
		coconutText.gameObject.SetActive(false);
		// With no coconut earned, including a score of -1, the player can continue at once.
		continueButton.SetActive(_coconutsToOpen <= 0);
	}
	
	private void OnCoconutPressed(CoconutButton selected)
	{
		// Presses on a coconut with no matching bonus item are ignored and do not count toward
		// opening.
		if (selected.index >= _currentBonusItems.Length || _currentBonusItems[selected.index] == null)
		{
			return;
		}
		
		selected.OpenCoconut();
		
		_coconutsToOpen--;
		
		if (_coconutsToOpen <= 0)
		{
			continueButton.SetActive(true);
			coconutText.gameObject.SetActive(false);
		}
	}
	
	private void OnContinueButtonPressed()
	{
		foreach (BonusItem bonus in _currentBonusItems)
		{
			Rendering.HideObject(bonus.gameObject);
		}

		// Invoke finds the method by name, so renaming CleanupRandomBonusItems breaks this call.
		// The one-second delay lets the hide above run first.
		Invoke("CleanupRandomBonusItems", 1f);
	}
	
	private void CleanupRandomBonusItems()
	{
		BonusItemsManager.instance.CleanupRandomBonusItems();
	}
	
	private void SetupUsedBoosts()
	{
		if(usedBoosts == null || usedUberBoosts == null)
			return;
		
		foreach(var boost in SpectrumGlobalRules.instance.boosts)
		{
			if(boost.equipped)
			{
				usedBoosts.addBoost(boostTextureHelper.getTextureForBoostTypes(boost.type), false);
			}
		}
		
		if (SpectrumGlobalRules.instance.activeUberBomb)
		{
			usedUberBoosts.addBoost(uberboostTextureHelper.uberbombTexture, true);
		}
		
		if (SpectrumGlobalRules.instance.activeFireFruit)
		{
			usedUberBoosts.addBoost(uberboostTextureHelper.firefruitTexture, true);
		}
	}
	
	private void ReportScore()
	{
		// Update reaches this through PlayerAuthenticated once the ticker finishes.
		GameCenterBinding.reportScore(_score, LeaderboardId());
	}

	private string LeaderboardId()
	{
		  string leaderboardId;
		  SpectrumMode gameMode = PlayerData.instance.GetGameMode();
		  // Arcade mode has its own leaderboard and every other mode uses the coins one. Both
		  // score reporting and the leaderboard button use this choice.
		  if (gameMode != SpectrumMode.Arcade)
		  {
		    leaderboardId = "aquapop.leaderboard.coins_collected";
		  }
		  else
		  {
		    leaderboardId = "aquapop.leaderboard.arcade_score";
		  }
		  
		  return leaderboardId;
	}
	
	private void SetupBrag()
	{
		bragScreen.initialize( _score );
	}
	
	private void PlayerAuthenticated()
	{
		ReportScore();
	}
	
	private void OnDestroy()
	{
		// Messenger holds handlers in static state, so the listener added in Start must be removed
		// here.
		MessengerButton.RemoveListener(OnButtonPressed);
	}
	
	private void Update()
	{
		if (_multiStageActivityView != null)
		{
			_multiStageActivityView.update(Time.deltaTime);
		}
		if (!isStarted)
		{
			return;
		}
		
		// This is the fraction of the 4 s count-up that has elapsed. For example, 1 s in with
		// _score 600,000 lerps to 150,000. It keeps advancing during pulses, so the display jumps
		// ahead when a pulse ends.
		float percentageDone = (Time.time - _spinStartTime) / _totalSpinUpTime;
		
		if (percentageDone <= 1.0f)
		{
			int score = (int)Mathf.Lerp(0.0f, _score, percentageDone);
			SetScore(score);
			if (Time.time > _nextTickSound && _score > 0)
			{
				_nextTickSound = Time.time + tickFrequency;
			}
		}
		else if (!_scoreTickerComplete)
		{
			// This branch runs once: it shows the exact final score, plays the finish cue and
			// animation, and reports the score.
			_scoreTickerComplete = true;
			isStarted = false;
			// _scoreTickerComplete is already set, so SetScore writes the final value even if a
			// pulse is running.
			SetScore(_score);
			AudioManager.Play("score_complete");
			detailValueText.gameObject.animation.Play();
			if (_lastSound != null)
			{
				_lastSound.volume = 0.0f;
			}
			PlayerAuthenticated();
		}
		
		if(!_scoreTickerComplete)
		{
			// Grows the score text from 1x toward 1.5x over 0.5 s, then snaps back to 1x. From
			// that point SetScore accepts values again.
			if (_scoreAnimationTime < SCORE_ANIMATION_TIME)
			{
				_scoreAnimationTime += Time.deltaTime;
				
				// scale up to 1.5x
				if (_scoreAnimationTime < SCORE_ANIMATION_TIME)
				{
					float scale = 1f + (_scoreAnimationTime / SCORE_ANIMATION_TIME) * .5f;
					detailValueText.transform.localScale = new Vector3(scale, scale, scale);
				}
				else
				{
					detailValueText.transform.localScale = new Vector3(1f, 1f, 1f);
				}
			}
		}
	}
	
	private void LoadScore()
	{
		// The key is deleted after reading, so a score is shown only once; a missing key gives -1.
		_score = Persistence.HasKey("LastScore") ?
			Persistence.GetInt("LastScore") : -1;
		
		Persistence.DeleteKey("LastScore");
		Persistence.Save();
	}
	
	private void SetScore(int score)
	{
		if (_scoreTickerComplete || _scoreAnimationTime >= SCORE_ANIMATION_TIME)
		{
			detailValueText.Text = score.ToString("n0");
			detailValueText.transform.localScale = new Vector3(1f, 1f, 1f);
			
			// At most one coconut is revealed per call, and the check stops after the third index.
			if (_lastCoconutIndex < 3 && score >= _coconutScores[_lastCoconutIndex])
			{
				coconutText.gameObject.SetActive(true);
				coconuts[_lastCoconutIndex].gameObject.SetActive(true);
				coconuts[_lastCoconutIndex].ResetAnimation();
				AudioManager.Play("fruit_cheer");
				
				// While counting, the text freezes on the threshold value itself and the pulse
				// restarts, so each coconut gets its own 0.5 s pause.
				if (!_scoreTickerComplete && _coconutScores[_lastCoconutIndex] > 0)
				{
					_scoreToAnimate = _coconutScores[_lastCoconutIndex];
					detailValueText.Text = _scoreToAnimate.ToString("n0");
					_scoreAnimationTime = 0f;
				}
				_lastCoconutIndex++;
			}
		}
	}
	
	public int GetScore()
	{
		return _score;
	}
	
	private void OnButtonPressed(AutoSpriteControlBase button)
	{
		string name = button.name;
		// Every MessengerButton press in the scene arrives here, so buttons are told apart by
		// GameObject name.
		switch (name)
		{
		case "GameCenterButton":
		  GameCenterLeaderboardTimeScope timeScope = GameCenterLeaderboardTimeScope.AllTime;
		  GameCenterBinding.showLeaderboardWithTimeScopeAndLeaderboard(timeScope, LeaderboardId());
		  break;
		}
	}
	
	private void OnReplayPressed()
	{
		AudioManager.StopMusic();
		ApplicationState.currentUserLocationInApplication = userAppLocation.kUserIn_Game; 
		Application.LoadLevel("Match");
	}
	
	public void userPressedEscape()
	{
		Debug.Log("CompletionMenu::userPressedEscape");
		
		// This panel is removed before the next one is pushed. The mission screen is chosen when
		// achievements wait to be claimed.
		FlowManager.instance.popPanelWithNoTransition();
		
		if( AchievementSystem.instance.getUnclaimedAchievements().Count > 0)
			FlowManager.instance.pushMissionScreen();
		else
			FlowManager.instance.pushTournamentScreen ();
	}
	
	public void appEnteredForeground()
	{}
	
	public void servePanel()
	{}
	
	public void unservePanel()
	{}

}

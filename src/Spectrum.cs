/*
 * Runs one match of a tile-chaining game as a Unity component that sits on the same object as a
 * TileGrid. It turns touch input into a chain selection, scores the chain when the turn ends, and
 * refills the board by letting tiles fall into empty cells. Awake builds the grid helpers and
 * statistics, and Start calls StartGame, which sets the match clock, applies boosts, drops the
 * first tiles and opens the first turn. Update runs a per-frame state machine over turn states
 * (Selecting, Finished, LastHurrah) and selection states (Ready, Building, Momentum, Selected).
 * Once time runs out, a last-hurrah phase sets off the remaining special tiles and boosts, and
 * EndMatch then saves the results and loads the main menu.
 */
using com.drabetec.spectrum.spectrum_game_commands;
using com.drabetec.spectrum.strategy.bombtilecreation;
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using Vectrosity;
using AssemblyCSharp;

/// <summary>
/// Awake reads the TileGrid with GetComponent, so the grid must sit on this same GameObject.
/// </summary>
[RequireComponent(typeof(TileGrid))]
public class Spectrum : MonoBehaviour {

    public ConfirmationDialog confirmationDialog;
    /// <summary>
    /// Many branches compare mode with `&lt;` or `&gt;=` SpectrumMode.MultiplayerArcade, so the
    /// enum order matters. Values from MultiplayerArcade upward take the custom-turn-state path,
    /// and lower values run a normal single-player round. Awake can overwrite this value from
    /// PlayerData.
    /// </summary>
    public SpectrumMode mode = SpectrumMode.Arcade;
    /// <summary>
    /// Chains shorter than this are cleared instead of scored. EndTurn also uses it as the zero
    /// point of the chain-length multiplier.
    /// </summary>
    public int minSelectionLength = 3;
    public BoardGenerator boardGenerator;
    public float progressBarUpdateSpeed = 3f;
    /// <summary>
    /// Minimum gap in seconds between score voice lines; DoScoreVoices pushes _nextVoiceTime
    /// forward by this much.
    /// </summary>
    public float voiceMinTimeBetweenPlay = 2f;
    public float voiceDelay = 0.3f;

    public GameObject slowdownEffectPrefab;
    public bool newDeckOnLevelUp = false;
    public GameObject floatingTextPrefab;
    public GameObject _scoreTextContainer;
    public UIProgressBar _depthProgress;
    public GameObject _tileColorBoostPrefab;
    public GameObject _timeUpText;
    public UIProgressBar _timerProgress;
    /// <summary>
    /// One flag per entry, sized to twice the grid width in Awake. FallTile copies the flag of a
    /// destination column into the new FallingTile's explosionBelow, and FallTiles clears each
    /// column's flag once it has refilled that column.
    /// </summary>
    public bool[] explosionColumns;
    public MissionAchievementScreenManager _missionScreen;
    public GameObject gameGUIContainer;

    private PlayerStatistics _playerStats;

    public event System.Action<Tile> tileDestroyed;

    /// <summary>
    /// Seconds remaining at or below which Update buzzes about once a second and fades the music.
    /// </summary>
    private const float TIMER_ALARM_AT = 6f;
    /// <summary>
    /// Seconds after the match starts before ShowBoostButtons fills the active boost slots.
    /// </summary>
    private const float BOOST_BUTTON_DELAY_TIME = 1.2f;
    private TileGrid _grid;
    private Player _player;
    private int _currentPlayerIndex;

    /// <summary>
    /// Holds the boosts for the match. Update calls its update before the pause check, so it keeps
    /// ticking while the game is paused.
    /// </summary>
    private GameBoostObjectManager _gameBoostManager = new GameBoostObjectManager();

    private bool _matchStarted = false;
    private float _matchStartedAt;
    public float _turnStartedAt;
    /// <summary>
    /// Net seconds gained or lost by turns, added in EndTurn. matchTimeRemaining adds it to the
    /// base length.
    /// </summary>
    private float _matchTimeExtension = 0;

    private bool _matchFinished = false;
    private float _matchFinishedAt = 0f;
    /// <summary>
    /// The moment the clock should have hit zero, recorded on entering the last hurrah. EndMatch
    /// receives it so the reported match time leaves out the hurrah.
    /// </summary>
    private float _matchFinishedAtExactly = 0f;

    /// <summary>
    /// -1 means the last hurrah has not started. getHurrahDelayTime measures from this value.
    /// </summary>
    private float _lastHurrahStartTime = -1f;

    private TurnCounter _turnCounter;
    public int totalTiles;
    private int _matchCoins = 0;

    private bool _paused;
    private float _savedTimeScale;

    public StripesController stripes;

    private static Spectrum _instance = null;
    private static Perlin _noise;
    /// <summary>
    /// Set by ProcessStreak when the streak passes 9. Update clears it, together with the animation
    /// flag, once a turn runs longer than streakBonusTime.
    /// </summary>
    public bool _feverMode = false;
    public bool _feverModeAnimation = false;

    private int _turnCount = 0;
    /// <summary>
    /// Stays Invalid until StartTurn picks Selecting or the custom state's start state.
    /// </summary>
    private TurnState _turnState = TurnState.Invalid;
    private CustomTurnState _customTurnState = null;

    private SelectionState _selectionState = SelectionState.Ready;
    public TileSelection _currentSelection;
    private VectorLine _selectionLine;
    private GameObject _selector;

    private bool _canDrag = false;
    private float _lastTapAt = 0f;

    /// <summary>
    /// Tiles moving toward a destination coord. A tile in this list is detached from the grid, yet
    /// GetProjectedTileAt still treats its destination as occupied.
    /// </summary>
    List<FallingTile> _fallingTiles;
    public float matchStartDelay = 2f;
    private BoostTypes firstBoostType = BoostTypes.NULL;
    /// <summary>
    /// Falling tiles stay still until Time.time reaches this. FallTiles and StartGame push it
    /// forward.
    /// </summary>
    private float _fallAt = 0;
    //NUMBER OF TIMES ONE GOES ON STREAK
    public int streakCounter = 0;
    public float startSettleTime = 1.5f;
    public float hintIdleTime = 1f;
    /// <summary>
    /// Z used for tutorial-highlighted tiles while they settle. FallTile puts them back at the
    /// opposite sign.
    /// </summary>
    private int tutorialTileHighlightOffset = -100;

    private bool _timerAlarm = false;
    private int _depth = 0;
    private SpriteText _depthText;
    private SpriteText _playerScoreText;
    private SpriteText _player1CoinsText;
    /// <summary>
    /// Momentum fields: the point the release glide starts from, the velocity it moves along, and
    /// when the glide began.
    /// </summary>
    private Vector3 _lastMomentum = Vector3.zero;
    private Vector3 _lastTouch = Vector3.zero;
    private float _momentumStartTime = 0f;
    /// <summary>
    /// Base match length in seconds, including purchased time. matchTimeRemaining and timerProgress
    /// are both measured against it.
    /// </summary>
    private float _cachedMatchTime = 0f;

    private float _nextVoiceTime = 0f;
    /// <summary>
    /// 0 means not yet measured; see cachedTileScreenSpacing.
    /// </summary>
    private float _cachedTileScreenSpacing = 0f;

    public float tileFallRate = 1f;
    /// <summary>
    /// 0 means no buzz is scheduled. Update sets it to the next whole second and resets it after
    /// each buzz.
    /// </summary>
    private float _nextTimerBuzz = 0f;
    /// <summary>
    /// Purchased seconds for this round. Cleared to 0 once the extra-time voice has played, so it
    /// plays once.
    /// </summary>
    private float _totalExtraTimeAdded = 0f;
    /// <summary>
    /// Streak count at which streakBonus caps and, when the streak is exactly this, is multiplied
    /// by feverModeBonus.
    /// </summary>
    public int feverModeStreakCount = 10;
    public float feverModeBonus = 1.25f;

    public GameObject timeLowGlow;

    private GridAnalyzer gridAnalyzer;

    private AchievementSystem _achievementsManager;
    private EndOfRoundData _roundEndData;

    public ActiveSpectrumCommands activeCommands;

    private int _destroyedBombs = 0;

    public GameObject tileUpgradePrefab;

    /// <summary>
    /// Null object by default, so single-player-only hooks are harmless in other modes. StartGame
    /// swaps in the neighbour or uber strategy for single-player rounds.
    /// </summary>
    private BombTileCreationForChainStrategy _bombTileCreationStrategy = new NullBombTileCreationForChainStrategy();
    public GameObject topPanel;
    public GameObject livesTopPanel;
    public FrenzyBar frenzyBar;

    /// <summary>
    /// Score currently shown on screen. UpdateScoreUI eases it toward targetScore each frame.
    /// </summary>
    private int currentScore;

    public GameObject actionButtonBurst;

    /// <summary>
    /// Bonus texts waiting to be shown one at a time. The head is removed when it is displayed.
    /// </summary>
    private List<BonusTextQueueEntry> _bonusTextQueue = new List<BonusTextQueueEntry>();

    public GameObject firstTutorialStep;

    /// <summary>
    /// Chain length needed for the extra color bomb when rainbow chains are active. It grows by 2
    /// with each award, so the thresholds run 8, 10, 12 and so on.
    /// </summary>
    private int lengthreq = 8;

    /// <summary>
    /// Fixed analytics event names and categories that saveOnExiting uses.
    /// </summary>
    private static string sessionEnd = "SessionEnd";
    private static string sessionCumulative = "CumulativeInfo";
    private static string sessionInfo = "SessionInfo";
    private static string sessionExitInfo = "OnExitInfo";
    private static string gameStatePlay = "Gameplay";

    public ActiveBoostSlot[] activeBoostSlots;
    public ActiveBoostSlot[] livesActiveBoostSlots;
    /// <summary>
    /// Slots in use this match; Start points this at the lives-layout slots.
    /// </summary>
    private ActiveBoostSlot[] _currentActiveBoostSlots;
    /// <summary>
    /// Count of active boosts shown, which is also the index of the next free slot in
    /// ShowBoostButtons.
    /// </summary>
    private int numActiveBoosts;

    /// <summary>
    /// Floor of the fifth root of the stored play count, or 0 with no count stored. For example, 31
    /// plays gives 1.99, floored to 1; 32 gives 2; 243 gives 3.
    /// </summary>
    public static int levelBucket {

        get {

            int val = 0;

            if(Persistence.HasKey( "PlayCount" )) {

                val = Persistence.GetInt("PlayCount");
            }

            return Mathf.FloorToInt(Mathf.Pow(val,0.2f));
        }
    }


    /// <summary>
    /// Time.time at which ShowBoostButtons may run, set in StartGame.
    /// </summary>
    private float _timeToShowBoostButtons;

    public SpriteText timerText;
    private bool _isShowingBoostButtons;

    /// <summary>
    /// Counts finished selections, whatever their length.
    /// </summary>
    private int actionCount = 0;
    /// <summary>
    /// Last time a touch was seen. The hint shows after hintIdleTime without one.
    /// </summary>
    private float lastTouchTime = 0;
    private bool _hasShownHint          = false;
    private bool hasStripesLitUp        = false;
    /// <summary>
    /// 0 means no end time is scheduled for the last hurrah.
    /// </summary>
    private float _endHurrahTime        = 0f;
    /// <summary>
    /// Earliest time the last hurrah may act again, pushed forward while tiles fall or after a
    /// short chain is cleared.
    /// </summary>
    private float _nextDestroy          = 0f;
    private Vector3 _vectorScale;
    public Animation stripesAnimation;
    /// <summary>
    /// Counts every CreateTile call. RandomTile uses it to tell when the first board is almost
    /// filled, and EndMatch subtracts totalTiles to report the tiles destroyed.
    /// </summary>
    private int totalTilesCreated = 0;
    private GameObject _currentBonusText;
    /// <summary>
    /// Counts entries queued plus the one on screen. It is raised per entry and lowered in
    /// OnFadeOutDestroy, so 1 after raising means nothing was showing.
    /// </summary>
    private int _currentBonusQueueCount = 0;
    /// <summary>
    /// World position where the floating score for the turn appears, taken from the last chain tile
    /// or the exploded special tile.
    /// </summary>
    private Vector3 scorePosition;
    /// <summary>
    /// Score the display eases toward, set in EndTurn.
    /// </summary>
    private int targetScore;
    public ParticleSystem feverModeParticles;
    public ParticleSystem feverModeParticlesUpper;
    public ParticleSystem freezeParticles;
    public ParticleSystem achievementParticles;
    /// <summary>
    /// While true, the timer text holds a mission message and UpdateTimeDisplay leaves it alone.
    /// </summary>
    private bool _isShowingAchievementMsg = false;
    /// <summary>
    /// Makes saveOnExiting send its events once per pause; OnApplicationPause clears it on resume.
    /// </summary>
    private bool exited = false;

    /// <summary>
    /// Falls back to searching the scene when Awake has not yet assigned the instance.
    /// </summary>
    public static Spectrum instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType(typeof(Spectrum)) as Spectrum;
            }
            return _instance;
        }
    }

    public PlayerStatistics playerStats {
        get {
            return _playerStats;
        }
    }

    /// <summary>
    /// Disabled blocks all selection. Enabled resets to Ready, so Update starts a fresh Building
    /// pass.
    /// </summary>
    public void SetSelectionEnabled(bool enabled) {
        _selectionState = enabled ? SelectionState.Ready : SelectionState.Disabled;
    }

    public float fallAt {
        get { return _fallAt; }
        set { _fallAt = value; }
    }

	public SelectionState selectionState {
		get {
			return _selectionState;
		} set {
			_selectionState = value;
		}
	}

    public bool isSelectionEnabled {
        get { return _selectionState != SelectionState.Disabled; }
    }

    /// <summary>
    /// True once the chain holds at least one tile.
    /// </summary>
    public bool isBuildingSelection {
        get { 
            return _currentSelection.length > 0; 
        }
    }

    public TileSelection currentSelection {
        get { return _currentSelection; }
    }

    public int selectionLength {
        get {
            return _currentSelection.length;
        }
    }

    public Tile GetSelectionTile(int index) {
        return _currentSelection.GetTile(index);
    }

    public TileGrid grid {
        get { return _grid; }
    }

    /// <summary>
    /// Only one player exists, so every index returns the local player.
    /// </summary>
    public Player GetPlayer(int index) {
		return _player;
    }

    public int currentPlayerIndex {
        get { return _currentPlayerIndex; }
    }

    public Player currentPlayer {
        get { return GetPlayer(_currentPlayerIndex); }
    }

    public Player localPlayer {
		get { return _player; }
    }

    public bool isLocalTurn {
        get { return currentPlayer.isLocal; }
    }

    public bool matchStarted {
        get { return _matchStarted; }
    }

    /// <summary>
    /// Time.time is scaled time, so the match clock stops while PauseGame holds timeScale at 0.
    /// </summary>
    public float matchTimeElapsed {
        get { return Time.time - _matchStartedAt; }
    }

    /// <summary>
    /// Tutorial mode freezes the clock at the base length. Otherwise remaining = base − elapsed +
    /// extension; a 60 s match with 20 s elapsed and a +5 extension leaves 45. The setter solves
    /// for the base so the getter returns the value given: setting 0.3 with 62 elapsed and
    /// extension 2 makes the base 60.3.
    /// </summary>
    public float matchTimeRemaining {
        get {
            if(mode == SpectrumMode.Tutorial)
                return _cachedMatchTime;
            return _cachedMatchTime - matchTimeElapsed + _matchTimeExtension;
        }
        set {
            _cachedMatchTime = matchTimeElapsed - _matchTimeExtension + value;
        }
    }

    /// <summary>
    /// Only meaningful after EndMatch has set _matchFinishedAt.
    /// </summary>
    public float matchCompletionTime {
        get {
            return _matchFinishedAt - _matchStartedAt;
        }
    }

    public int turnCount {
        get { return _turnCount; }
    }

    public TurnState turnState
    {
        get { return _turnState; }
        set { _turnState = value; }
    }

    /// <summary>
    /// Setting a new custom state also drops any chain and starts a new turn, which also bumps the
    /// turn count.
    /// </summary>
    public CustomTurnState customTurnState
    {
        get { return _customTurnState; }
        set { _customTurnState = value; ClearSelection(); StartTurn();}
    }

    public float turnTimeElapsed {
        get { return Time.time - _turnStartedAt; }
    }

    public float turnTimeRemaining {
        get { return SpectrumGlobalRules.instance.turnTime - turnTimeElapsed; }
    }

    /// <summary>
    /// Rounds up and clamps negatives to zero, so 61.2 s shows "01:02". Only the minute and second
    /// parts of the TimeSpan are shown, so hours are dropped.
    /// </summary>
    string TimeToString(float time) {
        System.TimeSpan ts = new System.TimeSpan(0, 0, Mathf.CeilToInt(Mathf.Max(0, time)));
        return string.Format("{0:00}:{1:00}", ts.Minutes, ts.Seconds);
    }

    /// <summary>
    /// Timed modes show a clock. Turn-count modes split the count into hundreds and the rest, so
    /// 1234 turns shows "12 34". Any other mode gets an empty string.
    /// </summary>
    public string matchTimeString {

		get {
            switch (mode) {
                case SpectrumMode.Arcade:
                case SpectrumMode.MultiplayerArcade:
                    return TimeToString(matchTimeRemaining);
                case SpectrumMode.Treasure:
                case SpectrumMode.Survival:
                case SpectrumMode.MultiplayerTreasure:
                    return string.Format("{0:00} {1:00}", Mathf.FloorToInt(_turnCount / 100), _turnCount % 100);
                case SpectrumMode.MultiplayerTurnBased:
                    return TimeToString(turnTimeRemaining);
            }
            return string.Empty;
        }
    }

    public void AddGameBoost(GameBoostObject gameBoost) {
     
        _gameBoostManager.addObject(gameBoost);
    }

    /// <summary>
    /// True while any tile is still on its way to a grid cell.
    /// </summary>
    public bool tilesFalling {
        get { return _fallingTiles.Count > 0; }
    }

    /// <summary>
    /// Rounding up makes a rising score gain at least 1 each frame until it reaches the target.
    /// From 0 toward 1000 with a lerp factor of 0.08, the first frame shows 80.
    /// </summary>
    void UpdateScoreUI() {
        currentScore = Mathf.CeilToInt(Mathf.Lerp(currentScore, targetScore, 5f * Time.smoothDeltaTime));
        _playerScoreText.Text = currentScore.ToString("N0");
    }

    /// <summary>
    /// Returns null when no object has that name or it lacks a SpriteText.
    /// </summary>
    SpriteText FindText(string textName) {
        GameObject go = GameObject.Find(textName);
        if(go) {
            return go.GetComponent<SpriteText>();
        }
        return null;
    }

    /// <summary>
    /// Tablets and retina devices keep shader LOD 100; other devices drop to 0.
    /// </summary>
    private void SetShaderLOD() {
        if (Device.isTablet() || Device.isRetina()) {
            Shader.globalMaximumLOD = 100;
        } else {
            Shader.globalMaximumLOD = 0;
        }
    }

    /// <summary>
    /// CPU-bound devices run physics at 32 steps a second instead of 60.
    /// </summary>
    private void SetFixedTimeStep() {
        if (Device.isCPUBound()) {
            Time.fixedDeltaTime = 0.03125f;
        } else {
            Time.fixedDeltaTime = (1f / 60f);
        }
    }

    /// <summary>
    /// Drops references to queues, boosts and stats when the object is destroyed.
    /// </summary>
    void OnDestroy() {
        missionsEarned = null;
        _bonusTextQueue = null;
        _gameBoostManager = null;
        _playerStats = null;
    }

	void Awake() {

        // Assigned first so code using Spectrum.instance during the rest of scene setup finds this
        // object without a scene search.
        _instance = this;
        SetFixedTimeStep();
        SetShaderLOD();
        //Pre-Apply materials to gfx card
        Shader.WarmupAllShaders();

        //get the mode for the game from player data, this is just in case we lose the mode in levels.dat
        if (PlayerData.instance.hasGameMode) {
            mode = PlayerData.instance.GetGameMode();
        }

        // The grid and its analyzer must exist before explosionColumns and totalTiles are sized
        // from its dimensions.
        _grid = GetComponent<TileGrid>();

        gridAnalyzer = new GridAnalyzer();
        gridAnalyzer.init(grid);

        _matchStarted = false;
        _fallingTiles = new List<FallingTile>();
        _selectionState = SelectionState.Ready;
        // ClearSelection below needs the selection object, so it is created first.
        _currentSelection = new TileSelection();
        _turnCounter = gameObject.AddComponent<TurnCounter>();
        _timerAlarm = false;
        explosionColumns = new bool[grid.dimensions.x * 2];
        totalTiles = grid.dimensions.x * grid.dimensions.y;
        ClearSelection();

        _playerScoreText = FindText("Lives Player Score");

        // The single-player GUI is moved far off screen rather than disabled in custom-turn modes.
        if (mode >= SpectrumMode.MultiplayerArcade) {
            gameGUIContainer.transform.position = new Vector3(-5000,0,0);
        }

        _achievementsManager = AchievementSystem.instance;

        // The achievement system is reset only when a mission screen is wired up.
        if(_missionScreen) {
            _achievementsManager.reset();
            _missionScreen.hide();
            _missionScreen.refresh();
        }

        _roundEndData = new EndOfRoundData();

        // Stats come from saved JSON when there is any. If there is none, or the build returns
        // null, a fresh object is used, so _playerStats is non-null after Awake.
        _playerStats = null;
        PlayerStatisticsBuilder builder = new PlayerStatisticsBuilder();
        if (PlayerData.instance.playerStatisticsData != null) {
            _playerStats = builder.buildStatisticsObjectWithJSONString(PlayerData.instance.playerStatisticsData);
        }
        if (_playerStats == null) {
            //never saved to progress file, create new stats
            _playerStats = new PlayerStatistics();
        }

        PlayerPrefs.SetInt("playsThisTime", 0);

        // Gravity is set to a large value, sized for this scene's units.
        Physics.gravity = new Vector3(0, -950, 0);
        activeCommands = new ActiveSpectrumCommands();

    }

    /// <summary>
    /// Replaces the chain strategy mid-match; StartGame makes the same choice when activeUberBomb
    /// is set.
    /// </summary>
    public void EnableUberBombBoost() {
        _bombTileCreationStrategy = new UberBombTileCreationForChainStrategy(this, tileUpgradePrefab);
    }
    /// <summary>
    /// Hides every active boost slot. ShowBoostButtons turns on only the slots that equipped active
    /// boosts use.
    /// </summary>
    private void Start() {

        topPanel.SetActive(false);
        livesTopPanel.SetActive(true);
        _currentActiveBoostSlots = livesActiveBoostSlots;

        for (int slotIndex = 0; slotIndex < _currentActiveBoostSlots.Length; slotIndex++) {
            ActiveBoostSlot boostSlot = _currentActiveBoostSlots[slotIndex];
            boostSlot.gameObject.SetActive(false);
        }

        StartGame();
	}

    /// <summary>
    /// Loads the prefab by resource name and creates a new, unpooled instance on each call.
    /// </summary>
    public void playEffectPrefab(string name, Vector3 pos) {
		GameObject effect = (GameObject)GameObject.Instantiate(Resources.Load(name));
		effect.transform.localPosition = pos;
    }

    public void playActionButtonEffect(Vector3 pos)
    {
        ObjectPoolController.Instantiate(actionButtonBurst, pos, Quaternion.identity);
    }

    /// <summary>
    /// Boost use counts toward missions only when reportMissions allows it.
    /// </summary>
    public void reportBoostToAchievementSystem(BoostTypes type) {
        if (reportMissions) {
            EndOfTurnDestroyedTilesData eotData = new EndOfTurnDestroyedTilesData();
            eotData.userUsedBoost(type);
            _achievementsManager.broadcastProgress(eotData);
        }
    }

    /// <summary>
    /// Ignored during the last hurrah or while paused. Otherwise it fires the boost in slot i,
    /// records it for missions and the round summary, and hides slots whose boost has no runs left.
    /// </summary>
    void fireBoost(int i) {
        if (turnState == TurnState.LastHurrah) {
            return;
        }

        if (_paused) {
            return;
        }

        BoostTypes type = _gameBoostManager.fireBoost(i);
        reportBoostToAchievementSystem(type);
        _roundEndData.userUsedBoost(type);
        UpdateActiveBoostSlots();
    }

    /// <summary>
    /// Hides each slot whose boost has finished all its runs; the other slots stay as they are.
    /// </summary>
    void UpdateActiveBoostSlots() {
        for (int slotIndex = 0; slotIndex < _currentActiveBoostSlots.Length; slotIndex++) {
            if (_gameBoostManager.didBoostFinishAllExecutions(slotIndex)) {
                ActiveBoostSlot boostSlot = _currentActiveBoostSlots[slotIndex];
                boostSlot.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Each wrapper fires the boost in one fixed slot index.
    /// </summary>
    void fireBoostSlot0() {
        fireBoost(0);
    }

    void fireBoostSlot1() {
        fireBoost(1);
    }

    void fireBoostSlot2() {
        fireBoost(2);
    }

    /// <summary>
    /// These three types are fired by the player from a slot. Every other equipped boost is applied
    /// at the start by CheckActivateBoost.
    /// </summary>
    bool isActiveBoost(Boost boost) {
        return boost.type == BoostTypes.ACTIVE_PAUSE || boost.type == BoostTypes.ACTIVE_COLORBOMB || boost.type == BoostTypes.ACTIVE_SHUFFLE;
    }

    /// <summary>
    /// Order matters here. Boosts and the bomb strategy are set before any tiles exist, the clock
    /// is set before the first fall, and the settle time goes in after StartTurn.
    /// </summary>
    void StartGame() {

        _destroyedBombs = 0;

        if (mode < SpectrumMode.MultiplayerArcade) { // starting single game round
            // A first-time player's first round gets 30 bomb tiles of random bomb types.
            // Random.Range on ints excludes its upper bound, hence the +1 to include the vertical
            // type.
            if(PlayerData.instance.playCount <= 1 && SpectrumGlobalRules.instance.firstTimeUser) {
                InjectRandomTile((TileType)UnityEngine.Random.Range((int)TileType.BOMB_ALL_HORIZONTAL, (int)TileType.BOMB_ALL_VERTICAL + 1),30);
            }

            if (SpectrumGlobalRules.instance.activeMegaBomb) {

                SpawnUberBombSpectrumGameCommand uberCommand = new SpawnUberBombSpectrumGameCommand();
                uberCommand.initializeWith(this);
                activeCommands.addCommand(uberCommand);
            }

            // Both boost lists are checked; CheckActivateBoost skips the active and unequipped
            // ones.
            foreach(Boost boost in SpectrumGlobalRules.instance.boosts) {

                CheckActivateBoost(boost);
            }

            foreach(Boost boost in SpectrumGlobalRules.instance.livesBasedExtraBoosts) {

                CheckActivateBoost(boost);

            }

            if (SpectrumGlobalRules.instance.activeUberBomb) {

                _bombTileCreationStrategy = new UberBombTileCreationForChainStrategy(this, tileUpgradePrefab);
            }
            else {

                _bombTileCreationStrategy = new NeighborBombTileCreationForChainStrategy(this, tileUpgradePrefab);
            }
        }

        // add extra time to rounds that extra time was purchased for
        _totalExtraTimeAdded = PlayerData.instance.currentExtraGameTime;

        _cachedMatchTime = SpectrumGlobalRules.instance.matchTime + _totalExtraTimeAdded;

        PlayerData.instance.currentExtraGameTime = 0;

        AudioManager.Play("voice_go");
		AudioManager.PlayMusic("gameplay", AudioManager.GetMusicVolume(), 0f, 0f);
        AudioManager.ResetMusicVolume();

        //Enqueue local player
		_player = MultiplayerManager.instance.CreateLocalPlayer();

		_currentPlayerIndex = 0;

        UpdateTimeDisplay();

        int score = currentPlayer.properties.GetInt("Score");
        _playerScoreText.Text = score.ToString();

		// Custom-turn modes build the board from the first tutorial step's turn state and start in
		// Selecting.
		if(mode >= SpectrumMode.MultiplayerArcade) {
			GameObject firstState = Instantiate(firstTutorialStep.GetComponent<Tutorial>().firstTurnState.gameObject) as GameObject;
			_customTurnState = firstState.GetComponent<CustomTurnState>();
			_customTurnState.BuildGrid();
			turnState = TurnState.Selecting;
        }

        // The first tiles wait matchStartDelay before falling. FallTiles then replaces this with
        // its own fallDelay, which HandleFallingTiles honours.
        _fallAt = Time.time + matchStartDelay;
        FallTiles();

		// Player properties such as Score are cleared for the new match.
		_player.properties.Clear();

        _matchStarted = true;
        _turnCount = 0;
        _matchStartedAt = Time.time;
        _matchTimeExtension = 0;

        _matchFinished = false;
        _matchFinishedAt = 0f;
        _matchCoins = 0;
        // Boost slots appear BOOST_BUTTON_DELAY_TIME after the start.
        _timeToShowBoostButtons = _matchStartedAt + BOOST_BUTTON_DELAY_TIME;
        _isShowingBoostButtons = false;

        Messenger.Broadcast("MatchStarted", MessengerMode.DONT_REQUIRE_LISTENER);
        _playerStats.updateWithStartOfRound();

        if (AnalyticsManager.instance) { 
            AnalyticsManager.category1 = "game";
            AnalyticsManager.instance.logEvent("game_start");
        }

        StartTurn();

        // The settle time is sent through the turn counter. EndTurn adds it to the match later, so
        // the board's fall-in time doesn't count against the player. It goes in after StartTurn,
        // whose "TurnStarted" clears the counter.
        AddMatchTime(startSettleTime);

        // The life is taken 5 seconds of scaled time after the match starts.
        Invoke("TakeLife",5);
    }

    /// <summary>
    /// Lowers the stored life count by one, never below zero, and saves.
    /// </summary>
    void TakeLife() {
        int lives = Persistence.GetInt( "lifeCount" );

        Persistence.SetInt( "lifeCount", lives > 0 ? lives - 1 : 0 );
        // Leaving the full count starts the refill timer, as LivesManager.RemoveLife does.
        if (lives > 0 && lives == RemoteConfig.config.GetProperties("lives").GetInt("max_lives"))
            Persistence.SetDouble( "lastLifeGivenTime", TimeManager.instance.time );

        Persistence.Save();
    }
    /// <summary>
    /// Fraction of the base length left: 1 at the start, falling toward 0, and above 1 while earned
    /// time exceeds elapsed time.
    /// </summary>
    float timerProgress {
        get {
            return (matchTimeRemaining / _cachedMatchTime); 
        }
    }

    /// <summary>
    /// Applies equipped boosts that are not active ones. It counts each use in the player
    /// statistics and remembers the first equipped type for the analytics category.
    /// </summary>
    void CheckActivateBoost(Boost boost) {
        if (!isActiveBoost(boost) && boost.equipped) {
            if (firstBoostType == BoostTypes.NULL) {
                firstBoostType = boost.type;
            }
            if (_playerStats._boostsUsed.ContainsKey(boost.type)) {
                _playerStats._boostsUsed[boost.type] = _playerStats._boostsUsed[boost.type] + 1;
            }
            else {
                _playerStats._boostsUsed[boost.type] =  1;
            }
            boost.Activate(this);
        }
    }

    /// <summary>
    /// Eases the bar toward the remaining fraction and sets the text only when it changes. With 60
    /// s bought up to 70, the extra-time voice plays once when the remaining time falls to 10 s.
    /// </summary>
    void UpdateTimeDisplay() {

        if(_isShowingAchievementMsg)
            return;

        _timerProgress.Value = Mathf.Lerp(_timerProgress.Value,timerProgress,Time.deltaTime * progressBarUpdateSpeed);

        if (timerText.Text != timerTextString) {
            timerText.Text = timerTextString;
        }

        if(_totalExtraTimeAdded > 0 && matchTimeRemaining <= _totalExtraTimeAdded && matchTimeRemaining > 0) {
            AudioManager.Play("voice_extra_time");
            _totalExtraTimeAdded = 0;
        }
    }

    /// <summary>
    /// Minutes and seconds are floored, so 75.4 s shows "1:15" and 9.9 s shows "0:09". A
    /// single-digit second gets a leading zero.
    /// </summary>
    string timerTextString {
        get {

            if (matchTimeRemaining <= 0)
            {
                return "0:00";
            }

            int min = Mathf.FloorToInt(matchTimeRemaining / 60);
            int sec = Mathf.FloorToInt(matchTimeRemaining % 60);

            return min.ToString() + ":" + (sec < 10 ? "0" : string.Empty) + sec.ToString();
        }
    }

    /// <summary>
    /// Runs once per match after the delay. Each equipped active boost is applied and given the
    /// next slot, with numActiveBoosts as the slot index.
    /// </summary>
    void ShowBoostButtons() {

        if (_isShowingBoostButtons) {
            return;
        }

        if (Time.time < _timeToShowBoostButtons) {
            return;
        }

        if (mode < SpectrumMode.MultiplayerArcade) {
            foreach (Boost boost in SpectrumGlobalRules.instance.boosts) {
                if (boost.equipped) {

                    if (firstBoostType == BoostTypes.NULL) {
                        firstBoostType = boost.type;
                    }

                    if (isActiveBoost(boost)) {

                        boost.Activate(this);

                        Debug.Log("active boost type " + boost.type + " is equipped, numActiveBoosts=" + numActiveBoosts);
                        ActiveBoostSlot boostSlot = _currentActiveBoostSlots[numActiveBoosts];
                        boostSlot.setIcon(boost.icon);
                        boostSlot.gameObject.SetActive(true);

                        // The color bomb's effect starts from its slot icon, placed 200 units
                        // nearer on z.
                        if (boost.type == BoostTypes.ACTIVE_COLORBOMB) {
                            // set another boost (colorbomb)'s effect position to be the same as the active spinner icon
                            ColorBombSpectrumGameCommand colorBombCommand = (ColorBombSpectrumGameCommand)_gameBoostManager.getCommandByType(BoostTypes.ACTIVE_COLORBOMB);
                            Vector3 iconLocalPosition = boostSlot.transform.localPosition;
                            iconLocalPosition.z -= 200;
                            colorBombCommand.setEffectPosition(iconLocalPosition);
                        }
                        numActiveBoosts++;
                    }
                }
            }
        }
        _isShowingBoostButtons = true;
    }

    /// <summary>
    /// Frame order: boost ticking, then the pause and match guards, then commands and UI, then
    /// falling tiles, then the turn state machine.
    /// </summary>
    void Update() {

        _gameBoostManager.update();

        if(_paused)
            return;


        if (!_matchStarted || _matchFinished) {
            return;
        }

        activeCommands.update();

        ShowBoostButtons();
        UpdateAchievementDisplay();
        UpdateTimeDisplay();
        UpdateScoreUI();

        // A turn that outlasts streakBonusTime ends fever mode and stops its animation and
        // particles.
        if (_feverModeAnimation && turnTimeElapsed > SpectrumGlobalRules.instance.streakBonusTime) {
            _feverMode = false;
            _feverModeAnimation = false;
            stripesAnimation["Stripes"].speed = 0;
            feverModeParticles.Stop();
            feverModeParticlesUpper.Stop();
        }

        if(hasStripesLitUp && turnTimeElapsed > SpectrumGlobalRules.instance.streakBonusTime) {
			stripes.SetLevel(0);
			hasStripesLitUp = false;
			frenzyBar.SetLevel(0);
		}

        // The first frame below the threshold schedules a buzz at the next whole second, and once
        // that passes it plays and resets to 0, so the buzz repeats about once a second. Music
        // scales with remaining time: at volume 1 and 3 s left, it is set to 0.5.
        if (matchTimeRemaining <= TIMER_ALARM_AT) {

            if(_nextTimerBuzz == 0) {
                _nextTimerBuzz = Mathf.Ceil(Time.time);
            }
            else if(Time.time > _nextTimerBuzz && matchTimeRemaining > 0) {
                AudioManager.Play("timer_low");
                timeLowGlow.animation.Rewind();
                timeLowGlow.animation.Play();
                _nextTimerBuzz = 0;
			}

			//Fade out music as time to get the last hurrah
			float musicVolume = AudioManager.GetMusicVolume();

			if (musicVolume > 0) {
				float val = matchTimeRemaining / TIMER_ALARM_AT * musicVolume;
				if (val <= 0) val = 0;
                if(val != 1f)
				    AudioManager.SetMusicVolume(val);
			}

        }

        if (_fallingTiles.Count > 0) {
            HandleFallingTiles();
        }

        // When time runs out during selection, pre-last-hurrah boosts fire first, one per frame,
        // each given 0.3 s of clock. A held chain long enough is then scored; a short one is
        // dropped. Only then does the last hurrah begin.
        if (_turnState == TurnState.Selecting) {
            if (matchTimeRemaining <= 0) {
                // fire pre last hurrah boosts before ending match

                if (_gameBoostManager.fireNextPreLastHurrahBoost()) {
                    UpdateActiveBoostSlots();

                    // minor delay to allow preLastHurrah boosts to have their effect
                    matchTimeRemaining = 0.3f;
                    return;
                }

                if (selectionLength > 0) {
                    if (selectionLength >= minSelectionLength) {
                        ProcessStreak();
                        OnTilesSelected(_currentSelection);
                        EndTurn();
                    } else {
                        ClearSelection();
                    }
                    return;
                }

                _matchFinishedAtExactly = _matchStartedAt + _cachedMatchTime + _matchTimeExtension;

                //Do the End time up thing
                _turnState = TurnState.LastHurrah;

                _timeUpText.SetActive(true);
                _timeUpText.transform.position = new Vector3(0, 0, -40);
                _timeUpText.animation.Play();
                AudioManager.Play("timer_out");
                return;
            }
        }

        if (_turnState == TurnState.Selecting) {

            // Ready only lasts one frame; it moves straight to Building.
            if (_selectionState == SelectionState.Ready) {
                _selectionState = SelectionState.Building;
            }

            if (_selectionState == SelectionState.Building) {

                // The first tile comes from where the touch began. Later tiles extend the chain
                // from the current touch point through the neighbour projection.
                if (Touch.isTouching) {

                    lastTouchTime = Time.time;

                    if (_currentSelection.length > 0) {
                        ProcessIntuitiveTouch(Touch.touchingAt);
                    } else {
                        ProcessTouch(Touch.touchedAt);
                    }

                } else if (_currentSelection.length > 0) {

                    _lastTouch = _currentSelection.GetTile(selectionLength - 1).screenPosition;
                    _lastMomentum = Touch.touchMomentum * SpectrumGlobalRules.instance.momentumBoost;
                    _momentumStartTime = Time.time;
                    if (selectionLength > 1) {
                        _selectionState = SelectionState.Momentum;
                    } else {
                        _selectionState = SelectionState.Selected;
                    }

                } else {

                    //show hint dialog
                    if (!_hasShownHint && Time.time - lastTouchTime > hintIdleTime && matchTimeElapsed > (startSettleTime + hintIdleTime) && instance.mode < SpectrumMode.MultiplayerArcade) {

                        TileSelection firstChain = gridAnalyzer.GetFirstChain();

                        for (int i = 0; i < firstChain.length; i++) {
                            Tile hintTile = firstChain.GetTile(i);
                            if (hintTile.HasBehaviors()) {
                                hintTile.currentBehavior = IdleBehavior.Nod;
                            }
                        }

                        AudioManager.Play("fruit_cheer");
                        _hasShownHint = true;
                    }

                    return;
                }
            }

            // The glide moves the virtual touch at staticMomentum speed along the release
            // direction until momentum drops below the threshold or momentumTime passes. Each
            // added tile snaps the touch point onto that tile.
            if (_selectionState == SelectionState.Momentum) {

                if (_lastMomentum.magnitude > SpectrumGlobalRules.instance.momentumThreshold && Time.time - _momentumStartTime <= SpectrumGlobalRules.instance.momentumTime) {
                    _lastTouch += SpectrumGlobalRules.instance.staticMomentum * _lastMomentum.normalized * Time.smoothDeltaTime;

                    if (ProcessIntuitiveTouch(_lastTouch)) {
                        _lastTouch = _currentSelection.GetTile(selectionLength - 1).screenPosition;
                    }
                } else {
                    _selectionState = SelectionState.Selected;
                }

            }

            // Every completed selection is handed to OnTilesSelected, which clears chains below
            // the minimum length; only long ones count toward the streak.
            if (_selectionState == SelectionState.Selected) {

                _hasShownHint = false;
                actionCount++;

                if (selectionLength > 0) {
                    if (selectionLength >= minSelectionLength) {
                        ProcessStreak();
                    }
                    OnTilesSelected(_currentSelection);
                }
                _selectionState = SelectionState.Ready;
            }
        }

        if (_turnState == TurnState.Finished) {
            EndTurn();
        }

        // Resetting the turn start every frame keeps turnTimeElapsed near zero, so the streak and
        // fever checks never time out during the hurrah.
        if (_turnState == TurnState.LastHurrah) {
            //do last hurrah
            _turnStartedAt = Time.time;

            if (_lastHurrahStartTime == -1) {
                _lastHurrahStartTime = Time.time;
            }
            // Nothing is destroyed while tiles fall, and the next step waits 0.06 s after the last
            // one lands.
            if(_fallingTiles.Count > 0) {
                _nextDestroy = Time.time + 0.06f;
            }
            else {

                if(Time.time > _nextDestroy) {
                    // A held chain is scored first. If it wins back time, normal play resumes and
                    // the time-up text is reset and moved away.
                    if (selectionLength > 0) {
                        if (selectionLength >= minSelectionLength) {
                            ProcessStreak();
                            OnTilesSelected(_currentSelection);
                            EndTurn();
                            // If a chain in the last hurrah earned time back, play resumes. The
                            // time-up text is reset and moved off screen. Otherwise the hurrah
                            // goes on.
                            if (matchTimeRemaining > 0) {
                                turnState = TurnState.Selecting;
                                _timeUpText.animation.Stop();
                                _timeUpText.animation.Rewind();
                                _timeUpText.transform.position = new Vector3(-1000, -1000, -5000);
                                _lastHurrahStartTime = -1;
                                _endHurrahTime = 0;
                            }
                            else {
                                turnState = TurnState.LastHurrah;
                            }
                        }
                        else {
                            ClearSelection();
                            _nextDestroy = Time.time + 0.7f;
                        }

                        return;
                    }
                    // Last-hurrah boosts fire one per pass before any special tiles.
                    if (_gameBoostManager.fireNextLastHurrahBoost()) {
                        UpdateActiveBoostSlots();
                        return;
                    }
                    // The first special tile found is destroyed, counted as a streak step and
                    // scored without starting a turn, and the board refills. One tile is set off
                    // per pass.
                    Tile[] tiles = grid.GetAllTiles();
                    bool foundSpectial = false;

                    foreach(Tile tile in tiles) {
                        if(tile == null || tile.type == TileType.Empty)
                            continue;
                        switch(tile.type) {

                        case TileType.DestroyColumn:
                        {
                            foundSpectial = true;
                            break;
                        }
                        case TileType.DestroyRow:
                        {
                            foundSpectial = true;
                            break;
                        }
                        case TileType.DestroyNeighbors:
                        {
                            foundSpectial = true;
                            break;
                        }
                        case TileType.DestroyFourWay:
                        {

                            foundSpectial = true;
                            break;
                        }
                        }

                        if(foundSpectial) {
                            scorePosition = tile.gameObject.transform.position;
                            DestroyTile(tile);
                            ProcessStreak();
                            EndTurn(true);
                            explosionColumns = new bool[grid.dimensions.x * 2];
                            FallTiles();
                            return;
                        }
                    }

                    if(foundSpectial)
                        return;

                    // Once no special tiles are left, an end time is set. Any falling tiles push
                    // it back, and the match ends only after it passes with the board still.
                    if(_endHurrahTime == 0) {
                        _endHurrahTime = Time.time + getHurrahDelayTime();
                    }
                    else {
                        if(_fallingTiles.Count > 0) {
                            _endHurrahTime = Time.time + getHurrahDelayTime();
                        }
                        else {

                            if(Time.time > _endHurrahTime) {
                                EndMatch(_matchFinishedAtExactly);
                            }
                        }
                    }

                }
            }
            return;
        }
    }

    void UpdateTutorialStep()
    {
        customTurnState.UpdateTurnState();
    }
    
    /// <summary>
    /// Three seconds after the hurrah started, but at least one second from now. If it started 0.5
    /// s ago the wait is 2.5 s; if 5 s ago, it is 1 s.
    /// </summary>
    float getHurrahDelayTime() {

        float oneTilePopTime = 1;

        float timeHowLong = (2 + oneTilePopTime) - (Time.time - _lastHurrahStartTime);

        if(timeHowLong < oneTilePopTime) {
            timeHowLong = oneTilePopTime;
        }

        return(timeHowLong);
    }

    /// <summary>
    /// Runs backwards so RemoveAt does not skip entries. Each tile moves by fallVelocity times
    /// frame time and is placed in the grid once within 1 unit vertically, or at once with
    /// forceReach.
    /// </summary>
    public void HandleFallingTiles(bool forceReach = false) {
        if (Time.time >= _fallAt) {
            for (int ti = _fallingTiles.Count - 1; ti >= 0; ti--) {
                FallingTile fallingTile = _fallingTiles[ti];
                Vector3 destination = _grid.GetPositionForCoord(fallingTile.destination);

                if(fallingTile.tile.tutorialHighlight) {
                    destination = new Vector3(destination.x, destination.y, tutorialTileHighlightOffset);
                }

                Vector3 diff = destination - fallingTile.tile.transform.position;
                // Only the vertical gap decides landing, while the move itself follows the full
                // vector toward the destination.
                float distanceLeft = fallingTile.tile.transform.position.y - destination.y;
                bool clampToDestination = forceReach || distanceLeft <= 1;
                float step = fallingTile.fallVelocity * Time.smoothDeltaTime;
                if (clampToDestination) {
                    //make sure the order can execute
                    if(_grid.IsValidCoord(fallingTile.destination)) {
                        _grid.SetTileAt(fallingTile.destination, fallingTile.tile);
                        if(fallingTile.tile.tutorialHighlight) {
                            fallingTile.tile.transform.position = destination;
                        }
                        fallingTile.tile.UpdateBehavior();
                    }
                    else {
                        Debug.LogWarning("Invalid Falling Tile");
                    }
                    _fallingTiles.RemoveAt(ti);
                    AudioManager.Play("tile_settling");
                } else {
                    // When the gap is smaller than a step, the whole remaining difference is
                    // applied so the tile does not overshoot.
                    if (distanceLeft > step) {
                        diff = diff.normalized * step;
                    }
                    fallingTile.tile.transform.position += diff;

                    fallingTile.tile.tileFallingObserver.updateFalling();
                }
            }
        }
    }

    public List<FallingTile> fallingTiles
    {
        get{ return _fallingTiles; }
    }

    /// <summary>
    /// Screen distance between cells (0,0) and (0,1), measured once and cached. Both tiles must be
    /// in the grid the first time it is read.
    /// </summary>
    float cachedTileScreenSpacing {
        get {
            if (_cachedTileScreenSpacing != 0) {
                return _cachedTileScreenSpacing;
            }

            Tile tile0 = _grid.GetTileAt(new Coord(0, 0));
            Tile tile1 = _grid.GetTileAt(new Coord(0, 1));
            _cachedTileScreenSpacing = (tile0.screenPosition - tile1.screenPosition).magnitude;
            return _cachedTileScreenSpacing;
        }
    }

    void ClearLine() {
        if (_selectionLine != null) {
            _selectionLine.vectorObject.renderer.enabled = false;
        }
    }

    void UpdateLine() {
        UpdateLine(_currentSelection);
    }

    /// <summary>
    /// A line is drawn only for two or more tiles. Grid positions are divided by the render scale,
    /// the line is created once, and later it is recoloured and resized.
    /// </summary>
    void UpdateLine(TileSelection selection) {

        int selectionCount = selection.length;

        ClearLine();

        if (selectionCount > 1) {

            Vector3[] path = new Vector3[selectionCount];
            Color color = selection.chainColor;

            for (int ti = 0; ti < selectionCount; ti++) {
                path[ti] = grid.GetPositionForCoord(selection.GetTile(ti).coord);
                path[ti].x /= Rendering.adjustedScale;
                path[ti].y /= Rendering.adjustedScale;
                path[ti].z = 0;
            }

            if(_selectionLine == null) {
                Vector.cam = Camera.main;
                _selectionLine = new VectorLine("SelectionLine", path, color, SpectrumGlobalRules.instance.lineMaterial, SpectrumGlobalRules.instance.lineWidth / Rendering.adjustedScale, LineType.Continuous, Joins.Weld);

                if(mode >= SpectrumMode.MultiplayerArcade) {
                    _selectionLine.vectorObject.transform.position = new Vector3(-Device.screenWidth / 2,-Device.screenHeight / 2,(-Device.screenHeight / 2)-70);
                }
                else {
                    _selectionLine.vectorObject.transform.position = new Vector3(-Device.screenWidth / 2,-Device.screenHeight / 2,(-Device.screenHeight / 2) + 20);
                }
            }
            else {
                Vector.SetColor(_selectionLine, color);
                _selectionLine.Resize(path);
            }

            Vector.DrawLine(_selectionLine);
            _selectionLine.vectorObject.renderer.enabled = true;
           
        }
    }

    bool ProcessTouch(Vector3 touchedAt) {
        Coord coord = _grid.GetCoordForScreenPosition(touchedAt);
        Tile tile = _grid.GetTileAt(coord);
        return ProcessTileTouch(tile);
    }

    /// <summary>
    /// Touching the second-last tile removes the last one, which is how a player backs up. Returns
    /// false for no tile or a back-up, and true when an addition was tried, even if ValidAddition
    /// refused it.
    /// </summary>
    bool ProcessTileTouch(Tile tile) {

        if (!tile) {
            return false;
        }

        bool addTile = true;

        if (selectionLength > 1) {
            Tile previousTile = _currentSelection.GetTile(selectionLength - 2);
            if (previousTile == tile) {
                Tile oldTile = _currentSelection.GetTile(selectionLength - 1);
                oldTile.ClearTileSelection();
                _currentSelection.RemoveTile(oldTile);
                PlayChainSound();
                UpdateSelection();
                addTile = false;
            }
        }

        if (addTile) {
            bool valid = _currentSelection.ValidAddition(tile);
            if (valid) {
                BehaviorTile.selectedTile = tile;
                tile.UpdateTileSelection(_currentSelection);
                _currentSelection.AddTile(tile);
                PlayChainSound();
                UpdateSelection();
            }
            return true;
        }

        return false;
    }

    /// <summary>
    /// Pitch rises 0.1 per tile, so one tile plays at 1.0 and five tiles at 1.4. A cue also plays
    /// when the chain reaches the length at which the strategy makes a bonus tile.
    /// </summary>
    void PlayChainSound() {
        float pitch = 1f + (_currentSelection.length -1) * 0.1f;
        AudioObject clip = AudioManager.Play("tile_select");

        if(clip) {
            clip.audio.pitch = pitch;
        }

        if (_currentSelection.length == _bombTileCreationStrategy.bonusTileSelectionLength) {
            AudioManager.Play("bomb_will_create");
        }
    }

    /// <summary>
    /// Projects from the last tile toward the neighbour in the drag direction. |x|+|y| of the unit
    /// vector is 1 straight and about 1.41 diagonally, so the projected point lands on that
    /// neighbour's centre. With 100 px spacing, a 60 px drag right passes the 52.6 px threshold and
    /// touches 100 px right.
    /// </summary>
    bool ProcessIntuitiveTouch(Vector3 touchPos) {
        Tile tile = _currentSelection.GetTile(selectionLength - 1);
        Vector3 tilePos = tile.screenPosition;

        Vector3 tileToTouch = touchPos - tilePos;
        Vector3 dir = tileToTouch.normalized;
        float xform = (Mathf.Abs(dir.x) + Mathf.Abs(dir.y));
        float padSize = cachedTileScreenSpacing * xform;
        float thresh = padSize / 1.9f;
        Vector3 centerTilePos = tilePos + dir * padSize;

        if (tileToTouch.sqrMagnitude >= thresh * thresh) {
            return ProcessTouch(centerTilePos);
        }

        return false;
    }

    /// <summary>
    /// A settled tile wins; otherwise a tile falling toward this coord counts. Refills and
    /// neighbour checks therefore see cells as already taken.
    /// </summary>
    public Tile GetProjectedTileAt(Coord coord) {
        Tile tile = _grid.GetTileAt(coord);
        if (tile != null) {
            return tile;
        }
        tile = GetFallingTileAt(coord);
        if (tile != null) {
            return tile;
        }
        return null;
    }

    public Tile GetFallingTileAt(Coord coord) {
        foreach (FallingTile fallingTile in _fallingTiles) {
            if (coord.x == fallingTile.destination.x && coord.y == fallingTile.destination.y) {
                return fallingTile.tile;
            }
        }
        return null;
    }

    public bool CoordOccupied(Coord coord) {
        return GetProjectedTileAt(coord) != null;
    }

    /// <summary>
    /// Re-targets a tile already in the falling list instead of adding it twice. A new entry
    /// registers its colour with the analyzer at the destination and picks up the column's
    /// explosion flag.
    /// </summary>
    public void FallTile(Tile tile, Coord destination) {
        //returns to state of highlight before setting depth(or to normal depth)
        if(tile.tutorialHighlight) {
            // Highlighted tiles get the opposite sign of the highlight z before falling;
            // HandleFallingTiles applies the highlight z again when they land.
            tile.transform.position = new Vector3(tile.transform.position.x,tile.transform.position.y,-tutorialTileHighlightOffset);
        }
        if (tile.inPlay) {
            _grid.DetachTileAt(tile.coord);
        }
        foreach (FallingTile fallingTile in _fallingTiles) {
            if (fallingTile.tile == tile) {
                fallingTile.destination = destination;
                return;
            }
        }

        FallingTile fTile = new FallingTile(tile, destination);

		gridAnalyzer.SetColorAt(destination, tile.color);

		if (explosionColumns[destination.x]) {
			fTile.explosionBelow = true;
		}

		_fallingTiles.Add(fTile);
	}

	/// <summary>
	/// Fills each column from the bottom. An empty cell takes the nearest tile above it, settled or
	/// falling, or else a new tile spawned above the board.
	/// </summary>
	public void FallTiles() {
		gridAnalyzer.ResetLastSuggestedTile();

		_fallAt = Time.time + SpectrumGlobalRules.instance.fallDelay;
		for (int xi = 0; xi < grid.dimensions.x; xi++) {
			int startAt = -1;
			for (int yi = 0; yi < grid.dimensions.y; yi++) {
				Coord cr = new Coord(xi, yi);
				if (!CoordOccupied(cr)) {
					//find tile above
					Tile tile = FindNextTileAbove(cr);
					if (tile) {
						//found a tile above, slide it down
						FallTile(tile, cr);
					} else if (cr.y < grid.dimensions.y) {
						//didn't find, create new tile above
						if (startAt == -1) {
							startAt = yi;
						}
						tile = RandomTile();
						// Spawn row = 2 + yi + (rows − first empty row) + tiles already headed for
						// this column. With 8 rows and cells 5 and 6 empty, the first spawns at
						// row 10 and the next at 12, because the first now counts.
						tile.transform.position = _grid.GetPositionForCoord(new Coord(xi, (2 + yi) + (grid.dimensions.y-startAt) + GetUnsettledTileCount(xi)));
						FallTile(tile, cr);
					}
				}
			}

            // The column's explosion flag has been handed to its falling tiles and is cleared for
            // the next refill.
            explosionColumns[xi] = false;
		}
	}

    int GetUnsettledTileCount(int col) {
        int count = 0;
        foreach (FallingTile fTile in _fallingTiles) {
            if (col == fTile.destination.x) {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Searches upward from the cell above and returns the first occupied cell's tile, counting
    /// falling tiles by destination.
    /// </summary>
    Tile FindNextTileAbove(Coord coord) {

        for (int yi = coord.y + 1; yi < grid.dimensions.y; yi++) {
            Coord scratchCoord = new Coord(coord.x, yi);
            if (CoordOccupied(scratchCoord)) {
                return GetProjectedTileAt(scratchCoord);
            }
        }

        return null;
    }

    /// <summary>
    /// Score, time and coin changes are broadcast to listeners; EndTurn reads the turn's totals
    /// from the TurnCounter.
    /// </summary>
    public void MultiplyScore(float amount) {
        Messenger<string, float>.Broadcast("MultiplyTurnCount", "Score", amount);
    }

    public void AddMatchTime(float amount) {
        Messenger<string, float>.Broadcast("AddTurnCount", "Time", amount);
    }

    public void AddCoins(int amount) {
        Messenger<string, float>.Broadcast("AddTurnCount", "Coins", amount);
    }

    /// <summary>
    /// For a scoring chain, it records tile types, lets the bomb strategy handle the indices it
    /// claims and destroys the rest. It then ends the selection phase, reports progress and refills
    /// the board. Short chains are just cleared.
    /// </summary>
    void OnTilesSelected(TileSelection selection) {

        if (selection.length >= minSelectionLength) {

            scorePosition = _currentSelection.GetTile(_currentSelection.length-1).gameObject.transform.position;

            _bombTileCreationStrategy.selection = selection;

            EndOfTurnDestroyedTilesData eotData = new EndOfTurnDestroyedTilesData();
            for (int ti = 0; ti < selection.length; ti++) {
                Tile tile = selection.GetTile(ti);
                eotData.recordTileType(tile.type);

                // Auto-selected chains never make bonus tiles; every tile in them is destroyed.
                if (!_currentSelection.isAutoSelected && _bombTileCreationStrategy.CanRun(ti)) {
                    _bombTileCreationStrategy.Run(ti);
                } else {
                    DestroyTile(tile);
                }
            }

            // Custom-turn modes advance the tutorial state, and single-player marks the turn
            // Finished so Update calls EndTurn next frame.
            if(mode >= SpectrumMode.MultiplayerArcade)
            {
                UpdateTutorialStep();
            }
            else
            {
                turnState = TurnState.Finished;
            }

            ClearLine();

            if (reportMissions) {
                _achievementsManager.broadcastProgress(eotData);
                _achievementsManager.reportProgess(gridAnalyzer.getPercentEmpty(),
                                                   AchievementTypes.kACHIEVEMENT_CHAINLENGTH_PERCENTBOARDDESTROYED);
                _achievementsManager.reportProgess(selection.length,
                                                    AchievementTypes.kACHIEVEMENT_ROUNDTILES);
            }
            _roundEndData.feedEndOfRoundData(eotData);


            FallTiles();
        } else {
            ClearSelection();
        }
    }

    /// <summary>
    /// The streak window grows 0.2 s for each tile past three: with streakBonusTime 2, a six-tile
    /// chain gets 2.6 s. A chain inside the window, or the first chain of a streak, raises the
    /// count; a late one resets it to 0.
    /// </summary>
    public void ProcessStreak() {

        float chainLengthStreakBonusTime = SpectrumGlobalRules.instance.streakBonusTime + (0.2f * (selectionLength - 3f));

        if (turnTimeElapsed <= chainLengthStreakBonusTime || streakCounter == 0) {
            streakCounter++;
            hasStripesLitUp = true;
        } else {
            streakCounter = 0;
        }

        stripes.SetLevel(streakCounter);
        frenzyBar.SetLevel(streakCounter);
        // Up to a streak of 9, a rising streak sound plays at normal fall rate. Above that, fever
        // mode starts once and tiles fall at double rate.
        if (streakCounter <= 9) {
            AudioManager.Play("streak_" + (streakCounter + 1));
            tileFallRate = 1f;
        } else {
            if(!instance._feverMode) {
                if (reportMissions) {
                    _achievementsManager.reportProgess(1f, AchievementTypes.kACHIEVEMENT_CHAINMULTIPLIER_MAX);
                }
                instance._feverMode = true;
                instance._feverModeAnimation = true;
                stripesAnimation.Play();
                stripesAnimation["Stripes"].speed = 1;
                feverModeParticles.Play();
                feverModeParticlesUpper.Play();
            }
            AudioManager.Play("streak_maxed");
            tileFallRate = 2f;
        }
    }

    /// <summary>
    /// Removes the tile without raising tileDestroyed and without the targetable or bomb checks.
    /// </summary>
    public void DestroyTileInstantly(Tile tile) {
        if (tile) {
            _grid.DetachTileAt(tile.coord);
            gridAnalyzer.ClearTileAt(tile.coord);
            tile.TileDestroyedInstantly();
        }
    }

    public void DestroyTile(Tile tile) {
        DestroyTile(tile, false);
    }

    public void DestroyTile(Tile tile, bool force) {
        if (tile && tile.inPlay) {
            DestroyTileAt(tile.coord, force);
        }
    }

    public void DestroyTileAt(Coord coord) {
        DestroyTileAt(coord, false);
    }

    /// <summary>
    /// Unless forced, tileDestroyed is raised even for untargetable tiles, which then stay on the
    /// board. Forcing skips the event and ignores targetable. Destroyed bombs are counted for the
    /// player and for this round.
    /// </summary>
    public void DestroyTileAt(Coord coord, bool force) {
        Tile tile = _grid.GetTileAt(coord);
        if (tile) {
            //call individual tile destroyed event
            //but, make sure tiles with "untargetable" flag care calling it
            if(!force && tileDestroyed != null) {
                tileDestroyed(tile);
            }

            if (force || tile.targetable) {
                if (tile.type >= TileType.BOMB_ALL_HORIZONTAL && tile.type <= TileType.BOMB_ALL_VERTICAL) {
                    PlayerData.instance.destroyedBombs++;
                    _destroyedBombs++;
                    if (reportMissions) {
                        _achievementsManager.reportProgess(_destroyedBombs,
                                                           AchievementTypes.kACHIEVEMENT_ROUNDBOMBS);
                    }
                }
                _grid.DetachTileAt(coord);
                gridAnalyzer.ClearTileAt(coord);
                tile.TileDestroyed();
            }
        }
    }

    /// <summary>
    /// Drops the chain, the selected tile marker and the drawn line.
    /// </summary>
    void ClearSelection() {
        _currentSelection.Clear();
        BehaviorTile.selectedTile = null;
        UpdateLine();
    }

    void UpdateSelection() {
        UpdateLine();
    }

    /// <summary>
    /// Gives every settled tile a falling destination one board height above its cell, which
    /// empties the grid so FallTiles fills each cell with new tiles.
    /// </summary>
    void RepopulateGrid() {

        //must sort coords bottom first or not filling properly and getting null refs
        for (int xi = 0; xi < _grid.dimensions.columns; xi++) {
            for (int yi = 0; yi < _grid.dimensions.rows; yi++) {
                Tile tile = _grid.GetTileAt(new Coord(xi, yi));
                if(tile) {
                    FallTile(tile,new Coord(xi,yi + _grid.dimensions.y));
                }
            }
        }

        FallTiles();
    }

	public void InjectRandomTile(TileType tileType) {
		InjectRandomTile(tileType, 1);
	}

	public void InjectRandomTile(TileType tileType, int count) {
		boardGenerator.InsertRandom(tileType, count);
	}

    /// <summary>
    /// Once all but three of the first tiles exist and the board has no chain, the analyzer's
    /// suggested type is pushed to the generator before the next type is drawn.
    /// </summary>
    public Tile RandomTile() {

        if (totalTilesCreated > (totalTiles - 3) && !gridAnalyzer.hasChains()) {
            TileType ttFeed = gridAnalyzer.getSuggestedTileInjection();

            boardGenerator.PushTile(ttFeed);
        }

        TileType type = boardGenerator.GetNextTileType();
        return CreateTile(boardGenerator.GetTilePrefab(type));
    }

    /// <summary>
    /// Tiles come from the object pool, and each one is counted in totalTilesCreated.
    /// </summary>
    public Tile CreateTile(GameObject prefab) {
        totalTilesCreated++;
        GameObject tileObject = ObjectPoolController.Instantiate(prefab);
        return tileObject.GetComponent<Tile>();
    }

    /// <summary>
    /// The score text is hidden while bonus texts are on screen; OnFadeOutDestroy shows it again
    /// when the queue empties.
    /// </summary>
    public void ShowBonusText(string text, Color color) {
        HidePlayerInfo();
        AddBonusTextEntry(text, color);
    }

    /// <summary>
    /// A count of 1 after adding means nothing is showing, so the entry shows at once. Otherwise it
    /// waits for the current text to fade.
    /// </summary>
    void AddBonusTextEntry(string text, Color color) {
        _currentBonusQueueCount++;
        BonusTextQueueEntry entry = new BonusTextQueueEntry();
        entry.text = text;
        entry.color = color;
        _bonusTextQueue.Add(entry);

        if (_currentBonusQueueCount == 1) {
            UpdateBonusText();
        }
	}

    /// <summary>
    /// This GameObject is the fade's destruction receiver, and OnFadeOutDestroy is the handler that
    /// moves the queue on.
    /// </summary>
    void CreateScoreTextPrefab() {

		_currentBonusText = ObjectPoolController.Instantiate(SpectrumGlobalRules.instance.scoreTextPrefab);

        _currentBonusText.transform.parent = _scoreTextContainer.transform;

        _currentBonusText.transform.localPosition = Vector3.zero;

        FadesOut fade = _currentBonusText.GetComponent<FadesOut>();

        fade.destructionEventReceiver = gameObject;
    }

	void UpdateBonusText() {
        if(_bonusTextQueue.Count > 0) {
            CreateScoreTextPrefab();

            BonusTextQueueEntry entry = _bonusTextQueue[0];

            SpriteText text = _currentBonusText.GetComponent<SpriteText>();
            text.Text = entry.text;
            text.SetColor(entry.color);

            _bonusTextQueue.RemoveAt(0);
        }
    }

    /// <summary>
    /// One text has finished. The next is shown, or the score text returns when none are waiting.
    /// </summary>
    public void OnFadeOutDestroy() {
        _currentBonusQueueCount--;

        if (_bonusTextQueue.Count == 0) {
            ShowPlayerInfo();
        } else {
            UpdateBonusText();
        }
    }

    void HidePlayerInfo() {
        _playerScoreText.renderer.enabled = false;
    }

    void ShowPlayerInfo() {
        _playerScoreText.renderer.enabled = true;
    }

    /// <summary>
    /// Sets the turn state, restarts the turn clock, bumps the turn count and enables selection
    /// only on the local player's turn. The broadcast lets the turn counter start a fresh turn.
    /// </summary>
    public void StartTurn() {

        if(mode<SpectrumMode.MultiplayerArcade) {
            turnState = TurnState.Selecting;
        } else {
            turnState = _customTurnState.getStartTurnState();
        }
        _turnStartedAt = Time.time;
        _turnCount++;
        SetSelectionEnabled(isLocalTurn);

        Messenger.Broadcast("TurnStarted", MessengerMode.DONT_REQUIRE_LISTENER);

    }

    /// <summary>
    /// 1 + min(streak, feverModeStreakCount)^streakBonusMultiplier, times feverModeBonus only when
    /// the streak equals that cap. With multiplier 1 and cap 10, streak 10 gives 11 × 1.25 = 13.75,
    /// while streak 12 gives 11.
    /// </summary>
    float streakBonus {
        get {

            float adjCount = streakCounter > feverModeStreakCount ? feverModeStreakCount : streakCounter;

            float amount = 1 + Mathf.Pow(adjCount,SpectrumGlobalRules.instance.streakBonusMultiplier);

            if(streakCounter == feverModeStreakCount) {
                amount *= feverModeBonus;
            }

            return(amount);
        }
    }

    /// <summary>
    /// Plays at most one voice per voiceMinTimeBetweenPlay, picking the highest threshold the score
    /// beats. The lowest tier adds 2 s more to the gap, and scores of 1000 or less play nothing.
    /// </summary>
    public void DoScoreVoices(int score) {

        if(Time.time < _nextVoiceTime)
            return;

        _nextVoiceTime = Time.time + voiceMinTimeBetweenPlay;

        if(score > 150000) {
            AudioManager.PlayDelayed("voice_unreal",voiceDelay);
        }
        else if(score > 50000) {
            AudioManager.PlayDelayed("voice_unbelievable",voiceDelay);
        }
        else if(score > 15000) {
            AudioManager.PlayDelayed("voice_amazing",voiceDelay);
        }
        else if(score > 7500) {
            AudioManager.PlayDelayed("voice_excellent",voiceDelay);
        }
        else if(score > 1000) {
            AudioManager.PlayDelayed("voice_good",voiceDelay);
            _nextVoiceTime += 2;
        }
    }

	/// <summary>
	/// Turn score = floor(tile score × length multiplier × tile multiplier × streakBonus). With
	/// chainLengthBonus 0.5, a five-tile chain and a minimum of 3, the length multiplier is 2; 100
	/// points with streakBonus 2 gives 400. The turn's time total changes the match extension.
	/// </summary>
	public virtual void EndTurn(bool skipStartTurn = false) {

        if (reportMissions) {
            _achievementsManager.reportProgess(_currentSelection.length, AchievementTypes.kACHIEVEMENT_CHAINLENGTH);
        }

        // Needs rainbow chains active and a chain at least lengthreq long.
        bool gotExtraBomb = SpectrumGlobalRules.instance.activeRainbowChains && !(_currentSelection.length < lengthreq);

		int tileScore = _turnCounter.GetTurnAdd("Score");
		float tileMultiplier = _turnCounter.GetTurnMultiply("Score");
		float lengthMultiplier = SpectrumGlobalRules.instance.chainLengthBonus * Mathf.Max(0, _currentSelection.length - minSelectionLength) + 1;

        // Chains of minSelectionLength through 7 play a sound for their length; anything else
        // plays the max sound.
        if(_currentSelection.length <= 7 && _currentSelection.length >= minSelectionLength) {
            AudioManager.Play("fruit_explode_" + _currentSelection.length);
        }
        else {
            AudioManager.Play("fruit_explode_max");
        }

		int turnScore = Mathf.FloorToInt(tileScore * lengthMultiplier * tileMultiplier * streakBonus);

        DoScoreVoices(turnScore);

        int score = currentPlayer.properties.GetInt("Score",0);
        targetScore = score + turnScore;
		currentPlayer.properties.SetInt("Score", targetScore);

        Vector3 floatingScorePosition = scorePosition + new Vector3(0,0,-100);
        GameObject floatingText = ObjectPoolController.Instantiate(floatingTextPrefab,floatingScorePosition,Quaternion.identity);
        floatingText.GetComponent<SpriteText>().Text = "+" + turnScore.ToString( "n0" );

        if (reportMissions) {
            _achievementsManager.reportProgess(turnScore,
                                                AchievementTypes.kACHIEVEMENT_CHAINLENGTH_SCORE);
            _achievementsManager.reportProgess(targetScore,
                                                AchievementTypes.kACHIEVEMENT_TOTALSCORE);
        }

        UpdateDepth();

		int timeScore = Mathf.FloorToInt(_turnCounter.GetTurnTotal("Time"));

		// Coin tiles' coins are paid with the score's coins at the end of the match.
		_matchCoins += Mathf.FloorToInt(_turnCounter.GetTurnTotal("Coins"));

		// Positive and negative time both go into the extension, each shown as bonus text in its
		// own colour. Earning back enough time silences the low-timer sound.
		if (timeScore != 0) {
			if (timeScore > 0) {
				_matchTimeExtension += timeScore;
                ShowBonusText("+ " + timeScore + " " + Translations.Xlat("seconds"), Color.green);
            }
            else if (timeScore < 0) {
				_matchTimeExtension += timeScore;
                ShowBonusText(timeScore + " " + Translations.Xlat("seconds"), new Color(0.45f, 0.25f, 0.25f));
			}

			if (_timerAlarm && matchTimeRemaining > TIMER_ALARM_AT) {
				_timerAlarm = false;
				AudioManager.Stop("timer_low");
			}
		}

		Messenger.Broadcast("TurnFinished", MessengerMode.DONT_REQUIRE_LISTENER);

		ClearSelection();

        // The extra color bomb raises the next threshold by 2 and starts its command at once.
        if (gotExtraBomb) {
            lengthreq += 2;
            SpectrumGameCommand command = new ColorBombSpectrumGameCommand();
            command.initializeWith(this);
            command.begin();
        }

		// With skipStartTurn, the turn counter is reset directly, so the turn count and turn clock
		// stay as they are.
		if (!skipStartTurn) {
			StartTurn();
		} else {
			_turnCounter.OnTurnStarted();
		}
				
	}

    /// <summary>
    /// Puts the final score into the round summary, folds it into the statistics and stores them as
    /// JSON in PlayerData. The round data is dropped afterwards.
    /// </summary>
    private void reportEndOfRoundData() {
        Player p0 = this.GetPlayer(0);
        _roundEndData._totalScore = p0.properties.GetInt("Score");
        if (reportMissions) {
            _achievementsManager.broadcastProgress(_roundEndData);
        }

        _playerStats.updateWithEndOfRoundData(_roundEndData);
        PlayerStatisticsBuilder builder = new PlayerStatisticsBuilder();
        string statisticsJSONData = builder.buildJSONStringWithStatisticsObject(_playerStats);
        PlayerData.instance.playerStatisticsData = statisticsJSONData;

        _roundEndData = null;
    }

    public void EndMatch() {
        EndMatch(Time.time);
    }

	/// <summary>
	/// Only the first call does anything. Custom-turn modes go straight back to the menu.
	/// Single-player saves statistics, pays coins, posts and saves the score, records scene
	/// properties and analytics, then loads the menu.
	/// </summary>
	public void EndMatch(float finishTime) {
        if (!_matchFinished) {

            _timerAlarm = false;
            AudioManager.Stop("timer_low");

            _gameBoostManager.clearActiveBoosts();
            activeCommands = null;

            _matchFinished = true;
            _matchFinishedAt = finishTime;
            //save the final score to player data
            if (mode >= SpectrumMode.MultiplayerArcade) {
                ApplicationState.currentUserLocationInApplication = userAppLocation.kUserIn_FrontEnd;
                Application.LoadLevel("Main Menu");
                return;
            }

            Player p0 = GetPlayer(0);

            reportEndOfRoundData();

            //pay coins based on current score
            int score = p0.properties.GetInt("Score");

            // The score is passed by reference, so the posting and saving below use whatever value
            // the rewarder leaves in it.
            ScoreCoinRewarder scoreRewarder = new ScoreCoinRewarder();
            _matchCoins += scoreRewarder.coinsForScore(ref score);

            if(_matchCoins > 0) {
                PlayerData.instance.addCoins(_matchCoins);
            }

            localPlayer.properties.SetInt("CoinsEarned", _matchCoins);

            if(Device.isInternetCapable()) {
                if(FacebookHighscores.thisWeekHighScore < score || FacebookHighscores.allTimeHighScore < score) {
                    FacebookHighscores.instance.postScore(score);
                }
            }

            FacebookHighscores.instance.saveScore(score);

		    SceneProperties sceneProperties = SceneProperties.instance;
            sceneProperties.Clear();
            sceneProperties.properties.SetFloat("MatchTime", matchCompletionTime);

            sceneProperties.properties.SetInt("Depth", _depth);

            if(AnalyticsManager.instance) {

                AnalyticsManager.category1 = "user_scores";
                AnalyticsManager.category2 = (numActiveBoosts >= 1 || SpectrumGlobalRules.instance.activeUberBomb) ? "with_boosts" : "without_boosts";
                AnalyticsManager.category3 = boostCategory3;
                AnalyticsManager.eventValue = score;
                AnalyticsManager.instance.logEvent("score_earned");

                AnalyticsManager.category1 = "game";
                AnalyticsManager.eventValue = localPlayer.properties.GetInt("CoinsEarned");
                AnalyticsManager.instance.logEvent("coins_earned");

                AnalyticsManager.category1 = "game";
                // Tiles destroyed are estimated as the tiles created beyond the first full board.
                AnalyticsManager.eventValue = totalTilesCreated - totalTiles;
                AnalyticsManager.instance.logEvent("tiles_destroyed");
            }

            Persistence.SetString("FlowManager-DefaultPanel","Completion Screen");

            Persistence.SetInt("LastScore",score);
            Persistence.SetInt("LastScoreSticky",score);

            AchievementSystem.instance.roundOver();
            AchievementSystem.instance.save();
            AudioManager.StopMusic();

            _bombTileCreationStrategy = null;
            ApplicationState.currentUserLocationInApplication = userAppLocation.kUserIn_FrontEnd;
            Application.LoadLevel("Main Menu");
        }
    }

    /// <summary>
    /// Empty with no active boosts, the first equipped type with one, and a fixed label with two or
    /// more.
    /// </summary>
    private string boostCategory3 {

        get {

            if(numActiveBoosts == 0)
                return string.Empty;

            if(numActiveBoosts == 1)
                return firstBoostType.ToString();

            if(numActiveBoosts >= 2)
                return "multiple_equipped";

            return string.Empty;
        }
    }

    /// <summary>
    /// Scans every grid cell; empty cells and tiles without the property are skipped, and the first
    /// match returns true.
    /// </summary>
    bool HasTilesWithProperty(string property) {
        for (int xi = 0; xi < _grid.dimensions.x; xi++) {
            for (int yi = 0; yi < _grid.dimensions.y; yi++) {
                Tile tile = _grid.GetTileAt(new Coord(xi, yi));
                if (tile && tile.properties.GetBool(property, false)) {
                    return true;
                }
            }
        }
        return false;
    }

	public void playSlowDownTimeEffect(Vector3 pos)
	{
		GameObject effect = (GameObject)GameObject.Instantiate(slowdownEffectPrefab);
		effect.transform.localPosition = pos;
	}

	public void playSlowDownTimeEffect() {
        freezeParticles.Play();
	}

	public void stopSlowDownTimeEffect() {
        freezeParticles.Stop();
	}

	public void queueOneActionBoost(GameBoostObject boost) {
		_gameBoostManager.addAndFireTemporaryBoost(boost);
    }

    /// <summary>
    /// Mission texts waiting to be shown in the timer area, one at a time.
    /// </summary>
    private List<string>missionsEarned = new List<string>();
    public void ReportAchievement(AchievementObject ob) {
        string text = Translations.Xlat("missioncomplete") + ob.achievementFamily.getFamilyDescription();
        missionsEarned.Add(text);
    }

    /// <summary>
    /// Starts one message at a time; the next waits until the coroutine clears the flag.
    /// </summary>
    private void UpdateAchievementDisplay() {

        if(missionsEarned.Count == 0 || _isShowingAchievementMsg) {
            return;
        }

        _isShowingAchievementMsg = true;
        StartCoroutine("ShowAchievementMsg");
        AudioManager.Play("mission_complete");
    }

    /// <summary>
    /// Takes the oldest message and shows it in place of the timer for 2 s of scaled time, then the
    /// timer display resumes.
    /// </summary>
    IEnumerator ShowAchievementMsg() {

        achievementParticles.Play();

        string msg = missionsEarned[0];
        missionsEarned.RemoveAt(0);

        timerText.Text = msg;

        yield return new WaitForSeconds(2);


        _isShowingAchievementMsg = false;
        achievementParticles.Stop();
    }

	/// <summary>
	/// Arcade only. It walks the depth curve from the current depth, counting each level whose
	/// threshold the score has reached. With thresholds 1000 at depth 0 and 3000 at depth 1, a
	/// score of 3500 jumps two levels. The curve must eventually rise above the score for the loop
	/// to end.
	/// </summary>
	void UpdateDepth() {

	    int depthJump = 0;

	    switch(mode) {
	    case SpectrumMode.Arcade:
			int currDepth = _depth;

			int score = currentPlayer.properties.GetInt("Score");

			while (true) {
				int nextDepthScore = (int)SpectrumGlobalRules.instance.depthScoreCurve.Evaluate(currDepth);

				if (score >= nextDepthScore) {
					depthJump++;
                    currDepth++;
                }
				else {
					break;
				}
			}
			break;
		}

		if (depthJump > 0) {
			ForceDepthChange(depthJump);
		}
    }

	/// <summary>
	/// Custom-turn modes reset the generator to level 0 and rebuild the whole board. Single-player
	/// moves the generator to the new depth and can start a new deck.
	/// </summary>
	public void ForceDepthChange(int amount) {

		_depth += amount;
		if(mode >= SpectrumMode.MultiplayerArcade) {
            boardGenerator.levelIndex = 0;
            RepopulateGrid();
		}
		else {
			boardGenerator.levelIndex = _depth;
			if (newDeckOnLevelUp) {
				boardGenerator.ResetBatch();
			}
		}
    }

    #region Analytics

    /// <summary>
    /// Groups play counts as 0, 1, 2–10, 11–50 and 51 or more.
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
        return gameStatePlay;
    }

    public int getAverageScore() {

        return (int)_playerStats._averageScore;
    }

    public int getHighScore()
    {
        return _playerStats != null ? _playerStats.highScore() : 0;
    }

    int getWeeklyScore()
    {
        return FacebookHighscores.thisWeekHighScore;
    }

    int getGamesStarted()
    {
        return PlayerData.instance.playCount;
    }

    int wasAdShowing()
    {
        return AdQueue.instance.isAdShowing() ? 1 : 0;
    }

    /// <summary>
    /// Sends six session-end analytics events once. OnApplicationPause allows another send after
    /// the app resumes.
    /// </summary>
    public void saveOnExiting()
    {
        if(exited)
        {
            return;
        }

        PlayerPrefs.SetInt("FTUE_replay",1);

        exited = true;
        AnalyticsManager.instance.send(sessionEnd, bucketName(), sessionCumulative, getAverageScore(), "Average_score");
        AnalyticsManager.instance.send(sessionEnd, bucketName(), sessionCumulative, getHighScore(), "Total_high_score");
        AnalyticsManager.instance.send(sessionEnd, bucketName(), sessionCumulative, getWeeklyScore(), "Weekly_high_score");
        AnalyticsManager.instance.send(sessionEnd, bucketName(), sessionInfo, getGamesStarted(), "Games_started");
        AnalyticsManager.instance.send(sessionEnd, bucketName(), sessionExitInfo, getGamesStarted(), onGameScreen());
        AnalyticsManager.instance.send(sessionEnd, bucketName(), sessionExitInfo, wasAdShowing(), "Ad_was_up");
    }

    void OnApplicationPause(bool paused)
    {
        if(paused)
        {
            saveOnExiting();
        }
        else
        {
            exited = false;
        }
    }

    #endregion

    #region Ui

    /// <summary>
    /// Missions count only in single-player modes after the first play.
    /// </summary>
    bool reportMissions {
        get {
            return (mode < SpectrumMode.MultiplayerArcade && PlayerData.instance.playCount > 1);
        }
    }

    /// <summary>
    /// Finishing the tutorial sets Arcade mode. On the first play it loads a match directly;
    /// otherwise it ends the round and returns to the menu.
    /// </summary>
    public void OnCompleteTutorial()
    {
        PlayerData.instance.SetGameMode(SpectrumMode.Arcade);

        if (PlayerData.instance.playCount == 1)
        {
            ApplicationState.currentUserLocationInApplication = userAppLocation.kUserIn_Game;
            Application.LoadLevel("Match");
        }
        else {
            endNonFTUETutorial();
        }
    }

    public void OnMissionsPressed() {
        _missionScreen.show();
    }

	/// <summary>
	/// Unsubscribes the other handler first, so a Yes only restarts or only quits.
	/// </summary>
	void restartButtonPressed() {
        confirmationDialog.show();
        confirmationDialog.userHitYes -= OnQuitPressed;
        confirmationDialog.userHitYes += OnRestartPressed;
    }

	void quitButtonPressed() {
        confirmationDialog.show();
        confirmationDialog.userHitYes -= OnRestartPressed;
        confirmationDialog.userHitYes += OnQuitPressed;
    }

    void endRoundAndClearData() {
        reportEndOfRoundData();
        _gameBoostManager.clearActiveBoosts();
        ApplicationState.currentUserLocationInApplication = userAppLocation.kUserIn_FrontEnd;
        Application.LoadLevel("Main Menu");
    }

    void endNonFTUETutorial() {
        if(_paused) {
            UnPauseGame();
        }

        endRoundAndClearData();
    }

    public void OnRestartPressed() {
        OnQuitPressed();
    }

    /// <summary>
    /// Restores the saved time scale when quitting from pause, before saving the round and loading
    /// the menu.
    /// </summary>
    public void OnQuitPressed() {

        if(_paused) {
            Time.timeScale = _savedTimeScale;
        }
        endRoundAndClearData();
    }

    public void OnPausePressed() {
        if(_paused)
            return;

        PauseGame();
    }

    public void OnResumePressed() {
        if (!_paused)
            return;

        confirmationDialog.hide();
        UnPauseGame();
    }

    /// <summary>
    /// Stores the current time scale and stops time. Since the match clock uses Time.time, it
    /// freezes as well.
    /// </summary>
    public void PauseGame() {
        _paused = true;
        _savedTimeScale = Time.timeScale;
        Time.timeScale = 0;
   }

    public void UnPauseGame() {
        _paused = false;
        Time.timeScale = _savedTimeScale;
   }

    public bool isPaused() {
        return _paused;
    }

    #endregion

    /// <summary>
    /// One queued bonus text: the string to show and its colour.
    /// </summary>
    private class BonusTextQueueEntry {
		public string text;
		public Color color;
	}
}

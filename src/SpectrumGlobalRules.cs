using UnityEngine;

/// <summary>
/// This holds global game rules as far as tuning goes. This needs to hold
/// every value that will be subject to alteration by AB testers.
/// </summary>
/// 
public class SpectrumGlobalRules : MonoBehaviour 
{

    /// <summary>
    /// Cached by the instance getter; stays null until first access finds or loads a rules object.
    /// </summary>
    private static SpectrumGlobalRules _instance;
    public Boost[] boosts; // all boost information
    public Boost[] livesBasedExtraBoosts;
    public Curve depthScoreCurve;
    public bool chainBombRadiusIncrease = true;

    //Spectrum Game Objects
    public GameObject tileHighlightPrefab;
    public GameObject tileTargetedPrefab;
    public GameObject scoreTextPrefab;
    public GameObject fallPrefab;
    public GameObject opponentPrefab;
    public GameObject selectorPrefab;

    public Material lineMaterial;

    public bool activeUberBomb;
    public bool activeRainbowChains;
    public bool activeMegaBomb;
    public bool activeFireFruit;

    public bool firstTimeUser;
    
    public float averageScore = 0.0f;
    public int lastScore = 0;

    public int highScore = 0;

    /// <summary>
    /// Six entries, one per colour; order pairs with the colour tile types from Red through
    /// Magenta.
    /// </summary>
    public Color[] colors = {
							Color.red, 
							Color.yellow, 
							Color.green, 
							new Color(1f, 0.5f, 0, 1), //Orange
							Color.blue, 
							Color.magenta
							};
	
	public float bonusTileRatio = 0.1f;
    public float turnTime = 20;
    public float matchTime = 120;
    public int tileScore = 10;
    public int coinReward = 1;
    public int timeTileReward = 10;
    public int negativeTimeTileReward = -10;
    public int chainBombLength = 5;
    public float chainLengthBonus = 0.25f;
    public float cascadeBonus = 1.0f;
    public float streakBonusTime = 0.5f; // + .5 seconds for every chain
    public float streakBonusMultiplier = 1.2f;
    public float streakPitchIncrease = 1.1f; // percent increase of pitch
	public float streakMaxPitch = 2.00f;
    public float streakMaxMultiplier = 20;
    public float momentumTime = 0.3f;
    public float momentumBoost = 1.5f;
    public float momentumThreshold = 200f; // 200 pixels/second
    /// <summary>
    /// Fixed momentum value carried alongside the threshold-based fields.
    /// </summary>
    public float staticMomentum     = 10000; // For testing
	
	// fall animation
	public float pixelPerfectLineWidth = 4f;

    // We scale this at render time to try and maintain this width regardless of zoom value. 
    // Use' in normal gameplay as we play at close zoom
    public float lineWidth { get { return pixelPerfectLineWidth * Rendering.adjustedScale; } }

    public float fallDelay = 0.1f;
    public float fallRate = 300;
    public float fallRateBomb = -100;
    public float fallAcceleration = 1000;
    public float maxFallRate = 600;

    public bool happyHour = true;

    /// <summary>
    /// Lazy singleton: an existing scene object wins, otherwise the GlobalRules prefab is loaded
    /// from Resources.
    /// </summary>
    public static SpectrumGlobalRules instance
    {
        get
        {
            // In the unlikely event that this gets called from another script before the
            // SpectrumGlobalRules Awake, init the script from prefab
            if (_instance == null)
            {
                // Only reached while no instance is cached, so a scene copy is picked up before
                // any prefab is spawned.
                _instance = FindObjectOfType(typeof(SpectrumGlobalRules)) as SpectrumGlobalRules;
                if(_instance == null)
                {
                    // Throws if the prefab is absent, since Instantiate is handed a null resource.
                    GameObject rulesObject =  Instantiate(Resources.Load("Rules/GlobalRules")) as GameObject;
                    // Since we are created a globally singular SpectrumGlobalRules at run-time, we have to manually make sure
                    // that is DontDestroyOnLoad.

                    DontDestroyOnLoad(rulesObject);
                    _instance = rulesObject.GetComponent<SpectrumGlobalRules>();
                    // Config loading runs only on the prefab path, never for a scene-placed
                    // object.
                    _instance.LoadConfig();
                }
            }
            return _instance;
        }
    }

    public void Awake()
    {
    }

    private void LoadConfig()
    {
    }
}

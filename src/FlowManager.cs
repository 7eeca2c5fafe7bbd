/*
 * Keeps a stack of UI panels for the menus and tracks the GameScreen handler behind each one, and
 * shows user-type flows by switching tagged objects on and off. OnEnable finds the screen
 * components by object name and registers them against panel names in a shared dictionary. It then
 * restores any flow or panel saved in PlayerPrefs and leaves at least one panel on the stack. Push
 * methods add a panel only if it is not already stacked: they call unservePanel on the old top and
 * servePanel on the new one, then have the panel manager bring it in. popPanel dismisses the top
 * and brings in the panel below it. Escape and foreground events go to the handler of the top
 * panel.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Path = System.IO.Path;
using Debug = UnityEngine.Debug;



/// <summary>
/// This class should only be instantiated once,
/// but it should be instantiated at startup, so we can't
/// use Awake() because it may not be called at the right time
/// </summary>
public class FlowManager : MonoBehaviour
{
   /// <summary>
   /// Static, so every FlowManager shares it and it outlives any one of them; OnEnable clears and
   /// refills it. Keys are panel GameObject names, so each registered panel needs a distinct name
   /// or Add throws. The play and stats panels map to null, so no callbacks run for them.
   /// </summary>
   private static Dictionary<string, GameScreen> _screens;
      
   public BoostManager equipScreen;
   public StoreManager storeScreen;
   public CompletionMenu completionScreen;
   public FacebookTournament tournamentScreen;
   public FacebegManager facebegScreen;
   public OptionsManager optionsScreen;
   public LanguageManager languageScreen;
   public SupportManager supportScreen;
 
   public MissionAchievementScreenManager missionScreen;
   public LivesCountdownMenu livesCountdownScreen;
   public LivesPurchaseMenu livesPurchaseScreen;
   public LivesMessagesMenu livesMessagesScreen;
 
   public UIPanel completionScreenPanel;
   public UIPanel iapScreenPanel;
   public UIPanel optionsScreenPanel;
   public UIPanel languageScreenPanel;
   public UIPanel supportScreenPanel;
   public UIPanel playScreenPanel;
   public UIPanel equipScreenPanel;
   public UIPanel facebegScreenPanel;
   public UIPanel tournamentScreenPanel;
   public UIPanel missionScreenPanel;
   public UIPanel statsScreenPanel;

   public UIPanel livesCountdownScreenPanel;
   public UIPanel livesPurchaseScreenPanel;
   public UIPanel livesMessagesScreenPanel;
   
   /// <summary>
   /// Panel stack whose last element is the active panel. pushPanel refuses a panel already
   /// present, so each panel appears at most once.
   /// </summary>
   List<UIPanel> _panelList;
	
   public UIManager uiManagerObject;
   public UIPanelManager panelManagerObject;

   public FlowManagerPanels defaultPanel = FlowManagerPanels.PlayScreen;
   public FlowManagerFlows defaultFlow;

   public static string newUserFlowTag = "Flow - New User";
   public static string returnUserFlowTag = "Flow - Return User";
   public static string facebookUserFlowTag = "Flow - Facebook User";
   public static string specialPanelFlowTag = "Flow - Special Panel";
   
   /// <summary>
   /// When set, OnEnable applies defaultFlow or defaultPanel even if no saved PlayerPrefs key
   /// exists.
   /// </summary>
   public bool setDefaultFlowOnEnable;
   public bool setDefaultPanelOnEnable;
   public bool dontAutoProgress;

   public bool verbose = true; 

   public GameObject rainbow;
   public float rainbowDelay = 0.5f;
	
   /// <summary>
   /// Written by setPanelName on every pushPanel call. It uses space-free names, unlike the spaced
   /// names PanelEnumFromString parses.
   /// </summary>
   static string         _panelName;
   static FlowManagerFlows  _currentFlow;
   
   /// <summary>
   /// Filled once by GetReferences and then kept. Tag lookups only find active objects, so holding
   /// these arrays lets setFlow reactivate objects it switched off earlier.
   /// </summary>
   GameObject[] _newUserGameObjects = null;
   GameObject[] _returnUserGameObjects = null;
   GameObject[] _facebookUserGameObjects = null;

   static FlowManager _instance;
   /// <summary>
   /// Returns the cached manager, or searches the scene when none is cached or the cached one was
   /// destroyed, since a destroyed Unity object tests false. Yields null if the scene has none.
   /// </summary>
   public static FlowManager instance
   {
      get
      {
         if (_instance)
         {
            return _instance;
         }
         else
         {
            _instance = FindObjectOfType(typeof(FlowManager)) as FlowManager;
            return _instance;
         }
      }
   }
   
   /// <summary>
   /// Reads the panel manager's current panel, not _panelList, and returns an empty string when the
   /// manager or its panel is missing.
   /// </summary>
   public string currentPanelName
   {
      get
      { 
         if (panelManagerObject == null)
            return string.Empty;
         
         if (panelManagerObject.CurrentPanel == null)
            return string.Empty;
         
         return panelManagerObject.CurrentPanel.name;
      }
      
   }
   
   public FlowManagerFlows currentFlow
   {
      get
      { 
         return _currentFlow;
      }
      set
      { 
         _currentFlow = value;
      }
      
   }
   
   
   void Start()
   {
      GetReferences();
      
      StartCoroutine("StartRainbowAnimation");
      BonusItemsManager.instance.HideBonusItems();
   }
   
   
   void Update()
   {
      if (Input.GetKeyDown("escape") == false)
         return;

      // The top panel's name must be a key in _screens. The handler runs first, so a handler that
      // pops its own panel (as LanguageManager does) still leaves currentPanel on the old panel,
      // and the quit check below does not fire.
      UIPanel currentPanel = activePanel();
      GameScreen screen = _screens[currentPanel.name];
      
      if (screen != null)
         screen.userPressedEscape();
      
      // Escape on the play screen quits the app. The play panel maps to null, so no handler runs
      // before the quit.
      if (currentPanel == playScreenPanel)
         Application.Quit();
   }
   
   /// <summary>
   /// Only the handler of the top panel hears about the foreground event; panels lower on the stack
   /// are not told.
   /// </summary>
   public void appEnteredForeground()
   {
      UIPanel currentPanel = activePanel();
      GameScreen screen = _screens[currentPanel.name];
      
      if (screen != null)
         screen.appEnteredForeground();
   }
   

   /// <summary>
   /// Idempotent: the first call caches the tagged objects and later calls return at once. Start,
   /// pushPanel and setFlow all call it because OnEnable may push panels or set a flow before Start
   /// runs.
   /// </summary>
   void GetReferences()
   {
      if (_newUserGameObjects != null)
         return;

      _newUserGameObjects = GameObject.FindGameObjectsWithTag(newUserFlowTag);
      _returnUserGameObjects = GameObject.FindGameObjectsWithTag(returnUserFlowTag);
      _facebookUserGameObjects = GameObject.FindGameObjectsWithTag(facebookUserFlowTag);
   }
   
   void OnEnable()
   {
      // GameObject.Find only sees active objects with an exact name. Each named object must exist
      // and be active here, or GetComponent is called on null and throws.
      equipScreen         = GameObject.Find("BoostManager").GetComponent<BoostManager>();
      storeScreen         = GameObject.Find("Store Manager").GetComponent<StoreManager>();
      completionScreen    = GameObject.Find("Completion Screen").GetComponent<CompletionMenu>();
      tournamentScreen    = GameObject.Find("FacebookTournament").GetComponent<FacebookTournament>();
      facebegScreen       = GameObject.Find("Facebeg Manager").GetComponent<FacebegManager>();
      
      languageScreen      = GameObject.Find("Language Screen").GetComponent<LanguageManager>();
      optionsScreen       = GameObject.Find("Options Screen").GetComponent<OptionsManager>();
      supportScreen       = GameObject.Find("Support Screen").GetComponent<SupportManager>();
      
      missionScreen       = GameObject.Find("MissionScreen").GetComponent<MissionAchievementScreenManager>();
      livesCountdownScreen = GameObject.Find("Lives Countdown Screen").GetComponent<LivesCountdownMenu>();
      livesPurchaseScreen = GameObject.Find("Lives Purchase Screen").GetComponent<LivesPurchaseMenu>();
      livesMessagesScreen = GameObject.Find("Lives Messages Screen").GetComponent<LivesMessagesMenu>();
      
      // Clearing the reused dictionary stops Add from throwing on keys left over from a previous
      // enable.
      if (_screens != null)
      {
         _screens.Clear();
      }
      else
      {
         _screens = new Dictionary<string, GameScreen>();
      }
      
      _screens.Add(iapScreenPanel.name, storeScreen);
      _screens.Add(completionScreenPanel.name, completionScreen);
      _screens.Add(optionsScreenPanel.name, optionsScreen);
      _screens.Add(languageScreenPanel.name, languageScreen);
      _screens.Add(supportScreenPanel.name, supportScreen);
      _screens.Add(equipScreenPanel.name, equipScreen);
      _screens.Add(tournamentScreenPanel.name, tournamentScreen);
      _screens.Add(facebegScreenPanel.name, facebegScreen);
      _screens.Add(missionScreenPanel.name, missionScreen);
      _screens.Add(playScreenPanel.name, null);
      _screens.Add(statsScreenPanel.name, null);
      _screens.Add(livesCountdownScreenPanel.name, livesCountdownScreen);
      _screens.Add(livesPurchaseScreenPanel.name, livesPurchaseScreen);
      _screens.Add(livesMessagesScreenPanel.name, livesMessagesScreen);
      
      // The stack restarts empty on each enable, and panels stacked earlier are not dismissed
      // here.
      if (_panelList != null)
      {
         _panelList.Clear();
      }
      else
      {
         _panelList  = new List<UIPanel>();
      }
      
      // A saved key forces the flow change once and is then deleted, so the next enable falls back
      // to the inspector flags.
      if (setDefaultFlowOnEnable || PlayerPrefs.HasKey("FlowManager-DefaultFlow"))
      {
         Debug.Log("Looks like I need to change the FLOW to: " + defaultFlow);
         setFlow(defaultFlow);
         PlayerPrefs.DeleteKey("FlowManager-DefaultFlow");
         dontAutoProgress = true;
      }
      
      if (setDefaultPanelOnEnable || PlayerPrefs.HasKey("FlowManager-DefaultPanel"))
      {
         Log("Looks like I need to change the PANEL!");
         
         // Builds a two-deep stack by hand: the play screen is shifted 375 units left on x and the
         // saved panel sits at the origin. servePanel and BringIn are not called on this path.
         if (PlayerPrefs.HasKey("FlowManager-DefaultPanel"))
         {
            // Saved values use the spaced form; for example "Lives Purchase Screen" becomes
            // LivesPurchaseScreen.
            FlowManagerPanels savedPanel = FlowManager.PanelEnumFromString(PlayerPrefs.GetString("FlowManager-DefaultPanel"));
            PlayerPrefs.DeleteKey("FlowManager-DefaultPanel");
            
            _panelList.Add(playScreenPanel);
            playScreenPanel.transform.localPosition = new Vector3(-375.0f, 0.0f, 0.0f);
            
            _panelList.Add(panelFromEnum(savedPanel));
            _panelList[_panelList.Count-1].transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
         }
         else
         {
            pushPanel(defaultPanel);
         }
         
         dontAutoProgress = true;
      }
      
      // Guarantees a non-empty stack so activePanel always has a top to read.
      if (_panelList.Count == 0)
      {
         pushPanel(FlowManagerPanels.PlayScreen);
      }
   }

   /// <summary>
   /// Waits rainbowDelay seconds (0.5 by default) before playing the legacy Animation component on
   /// rainbow.
   /// </summary>
   IEnumerator StartRainbowAnimation()
   {
      yield return new WaitForSeconds(rainbowDelay);
      rainbow.animation.Play();
   }

   public void pushBoostScreen()
   {
      pushPanel(FlowManagerPanels.EquipScreen);
      // Initialize runs after pushPanel has already called BringIn for the equip panel.
      if (BonusBoostsManager.instance != null)
      {
         BonusBoostsManager.instance.Initialize();
      }
   }
	
   public void pushOptionsScreen()
   {
      pushPanel(FlowManagerPanels.OptionsScreen);
   }
   
   public void pushTournamentScreen()
   {
      pushPanel(FlowManagerPanels.TournamentScreen);
      // begin still runs when pushPanel refused the push because the panel was already stacked;
      // the same holds for the facebeg screen below.
      tournamentScreen.begin();
   }
   
   public void pushFacebegScreen()
   {
      pushPanel(FlowManagerPanels.FacebegScreen);
      facebegScreen.begin();
   }
   
   public void pushStoreScreen()
   {
      storeScreen.MakeSureInventoryLoaded();

      // If the store is already stacked under a lives screen, this pops back to it instead of
      // pushing, because pushPanel ignores stacked panels. For example, [Play, IAP, LivesPurchase]
      // pops once and ends as [Play, IAP].
      if (_panelList.Contains(iapScreenPanel) && (activePanel() == livesPurchaseScreenPanel || activePanel() == livesCountdownScreenPanel || activePanel() == livesMessagesScreenPanel))
      {
         while (activePanel() != iapScreenPanel)
            popPanel();
      }
      else
      {
         pushPanel(FlowManagerPanels.IAPScreen);
      }
   }
   
   public void pushSupportScreen()
   {
      pushPanel(FlowManagerPanels.SupportScreen);
   }
   
   public void pushLanguageScreen()
   {
      pushPanel(FlowManagerPanels.LanguageScreen);
   }
   
   public void pushPlayScreen()
   {
      pushPanel(FlowManagerPanels.PlayScreen);
   }
   
   public void pushMissionScreen()
   {
      pushPanel(FlowManagerPanels.MissionScreen);
   }
   
   public void pushLivesMessagesScreen(bool allowFacebookConnect = true)
   {
      // Before showing the panel, starts a Facebook connect when not connected, or fetches
      // messages when connected with none held. Passing false skips both, as the lives offer
      // dialog does when it closes.
      if (allowFacebookConnect)
      {
         if (!FacebookTournament.isFacebookConnected)
         {
            MainMenuManager.instance.onFaceBookButtonPressed();
         }
         else if (LivesMessageManager.instance.messageCount <= 0)
         {
            LivesMessageManager.instance.FetchMessages();
         }
      }
      
      // Same pop-back rule as the store: it returns to an already stacked messages panel when a
      // purchase, countdown or store panel is on top.
      if (_panelList.Contains(livesMessagesScreenPanel) && (activePanel() == livesPurchaseScreenPanel || activePanel() == livesCountdownScreenPanel || activePanel() == iapScreenPanel))
      {
         while(activePanel() != livesMessagesScreenPanel)
            popPanel();
      }
      else
      {
         pushPanel(FlowManagerPanels.LivesMessagesScreen);
      }
   }
   
   public void pushLivesCountdownScreen()
   {
      // Pops back only from the messages or store panels; from any other top panel it tries a
      // push.
      if (_panelList.Contains(livesCountdownScreenPanel) && (activePanel() == livesMessagesScreenPanel || activePanel() == iapScreenPanel))
      {
         while(activePanel() != livesCountdownScreenPanel)
            popPanel();
      }
      else
      {
         pushPanel(FlowManagerPanels.LivesCountdownScreen);
      }
   }
   
   public void pushLivesPurchaseScreen(bool force = false)
   {  
      // The inventory check runs whichever screen ends up shown.
      LivesStoreManager.instance.CheckLoadInventory();
      
      // The purchase screen is shown only when force is set or lives are full; otherwise the
      // countdown screen is shown instead.
      if (force || LivesManager.instance.livesFull)
      {
         if (_panelList.Contains(livesPurchaseScreenPanel) && (activePanel() == livesMessagesScreenPanel || activePanel() == iapScreenPanel))
         {
            while(activePanel() != livesPurchaseScreenPanel)
               popPanel();
         }
         else
         {
            pushPanel(FlowManagerPanels.LivesPurchaseScreen);
         }
      }
      else
      {
         pushLivesCountdownScreen();
      }
   }
	
   public void resetWithPlayScreen()
   {
      // Clearing skips Dismiss and unservePanel for the dropped panels. With the list empty,
      // pushPanel calls no unservePanel before serving the play screen.
      _panelList.Clear();
      pushPlayScreen();
   }
   
   public void resetWithBoostScreen()
	{
		resetWithPlayScreen();
		pushBoostScreen();
	}
   
   public UIPanel activePanel()
   {
      // The list must be non-empty; OnEnable and popPanel's floor of one panel keep it so.
      return _panelList[_panelList.Count - 1];
   }
	
   public string getPanelName()
   {
      // Returns the name recorded by the last pushPanel call, including a push that was refused.
      return _panelName;
   }

   void setPanelName(FlowManagerPanels panel)
   {
      switch(panel)
      {
            case FlowManagerPanels.CompletionScreen:
            {
                _panelName = "CompletionScreen";
                break;
            }
            case FlowManagerPanels.IAPScreen:
            {
                _panelName = "IAPScreen";
                break;
            }
            case FlowManagerPanels.OptionsScreen:
            {
                _panelName = "OptionsScreen";
                break;
            }
            case FlowManagerPanels.LanguageScreen:
            {
                _panelName = "LanguageScreen";
                break;
            }
            case FlowManagerPanels.SupportScreen:
            {
                _panelName = "SupportScreen";
                break;
            }
            case FlowManagerPanels.PlayScreen:
            {
                _panelName = "PlayScreen";
                break;
            }
            case FlowManagerPanels.EquipScreen:
            {
                _panelName = "EquipScreen";
                break;
            }
            case FlowManagerPanels.TournamentScreen:
            {
                _panelName = "TournamentScreen";
                break;
            }
            case FlowManagerPanels.FacebegScreen:
            {
                _panelName = "FacebegScreen";
                break;
            }
            case FlowManagerPanels.MissionScreen:
            {
                _panelName = "MissionScreen";
                break;
            }
            case FlowManagerPanels.StatsScreen:
            {
                _panelName = "StatsScreen";
                break;
            }
            
            case FlowManagerPanels.LivesCountdownScreen:
            {
                _panelName = "LivesCountdownScreen";
                break;
            }
            case FlowManagerPanels.LivesPurchaseScreen:
            {
                _panelName = "LivesPurchaseScreen";
                break;
            }
            case FlowManagerPanels.LivesMessagesScreen:
            {
                _panelName = "LivesMessagesScreen";
                break;
            }
      }
   }
	
   public void pushPanel(FlowManagerPanels panel)
   {
      GetReferences();
      UIPanel crntPanel = panelFromEnum(panel);
      // Runs before the checks below, so _panelName changes even when the push is refused.
      setPanelName(panel);
      
      // Refusing duplicates keeps each panel on the stack once; the pop-back methods handle
      // returning to a panel that is already stacked.
      if (_panelList.Contains(crntPanel))
         return;
      
      if (crntPanel == null )
         return;
      
      // The old top gets unservePanel before the new panel gets servePanel. Both lookups need the
      // panel names registered in _screens.
      if (_panelList.Count>0)
      {
         UIPanel currentPanel = _panelList[_panelList.Count-1];
         GameScreen screenForCurrentPanel = _screens[currentPanel.name];
         
         if (screenForCurrentPanel != null)
            screenForCurrentPanel.unservePanel();
      }
      
      GameScreen screen = _screens[crntPanel.name];
      if (screen != null)
         screen.servePanel();
     
      _panelList.Add(crntPanel);
      panelManagerObject.BringIn(panelFromEnum(panel).name);
   }
   
   /// <summary>
   /// Dismisses and removes the top without bringing in the panel beneath and without any
   /// GameScreen callback, so the list must be non-empty. Remove drops the first match, which is
   /// the top because no panel is stacked twice.
   /// </summary>
   public void popPanelWithNoTransition()
   {
      UIPanel crntPanel = _panelList[_panelList.Count-1];
      crntPanel.Dismiss();
      _panelList.Remove(crntPanel);
   }
	
   /// <summary>
   /// Keeps the bottom panel, doing nothing when one or no panels remain. After removing the top it
   /// brings in the new top by name, and no servePanel or unservePanel runs.
   /// </summary>
   public void popPanel()
   {
      if (_panelList.Count <= 1)
         return;
      
      popPanelWithNoTransition();
      
      UIPanel currentPanel = _panelList[_panelList.Count-1];
      
      panelManagerObject.BringIn(currentPanel.name);
   }
	
   /// <summary>
   /// Maps each panel enum value to its inspector field. Any other value, such as NULL_VALUE, gives
   /// null, which pushPanel ignores.
   /// </summary>
   public UIPanel panelFromEnum(FlowManagerPanels panel)
   {
      switch(panel)
      { 
         case FlowManagerPanels.CompletionScreen:
         {
            return completionScreenPanel;
         }
         case FlowManagerPanels.MissionScreen:
         {
            return missionScreenPanel;
         }
         case FlowManagerPanels.StatsScreen:
         {
            return statsScreenPanel;
         }
         case FlowManagerPanels.EquipScreen:
         {
            return equipScreenPanel;
         }
         case FlowManagerPanels.IAPScreen:
         {
            return iapScreenPanel;
         }
         case FlowManagerPanels.OptionsScreen:
         {
            return optionsScreenPanel;
         }
         case FlowManagerPanels.SupportScreen:
         {
            return supportScreenPanel;
         }
         case FlowManagerPanels.LanguageScreen:
         {
            return languageScreenPanel;
         }
         case FlowManagerPanels.PlayScreen:
         {
            return playScreenPanel;
         }
         case FlowManagerPanels.TournamentScreen:
         {
            return tournamentScreenPanel;
         }
         case FlowManagerPanels.FacebegScreen:
         {
            return facebegScreenPanel;
         }
               
         case FlowManagerPanels.LivesCountdownScreen:
         {
            return livesCountdownScreenPanel;
         }
         case FlowManagerPanels.LivesPurchaseScreen:
         {
            return livesPurchaseScreenPanel;
         }
         case FlowManagerPanels.LivesMessagesScreen:
         {
            return livesMessagesScreenPanel;
         }
         
         default:
         {
            return null;
         }
      }         
   }

   /// <summary>
   /// Parses the spaced panel names stored in PlayerPrefs; any unknown text yields NULL_VALUE.
   /// </summary>
   public static FlowManagerPanels PanelEnumFromString(string panelName)
   {
      switch (panelName)
      {
         case "Completion Screen":
         {
            return FlowManagerPanels.CompletionScreen;
         }
         case "Mission Screen":
         {
            return FlowManagerPanels.MissionScreen;
         }
         case "Stats Screen":
         {
            return FlowManagerPanels.StatsScreen;
         }
         case "Equip Screen":
         {
            return FlowManagerPanels.EquipScreen;
         }
         case "IAP Screen":
         {
            return FlowManagerPanels.IAPScreen;
         }
         case "Options Screen":
         {
            return FlowManagerPanels.OptionsScreen;
         }
         case "Language Screen":
         {
            return FlowManagerPanels.LanguageScreen;
         }
         case "Support Screen":
         {
            return FlowManagerPanels.SupportScreen;
         }
         case "Play Screen":
         {
            return FlowManagerPanels.PlayScreen;
         }
         case "Tournament Screen":
         {
            return FlowManagerPanels.TournamentScreen;
         }
         case "Facebeg Screen":
         {
            return FlowManagerPanels.FacebegScreen;
         }
               
         case "Lives Countdown Screen":
         {
            return FlowManagerPanels.LivesCountdownScreen;
         }
         case "Lives Purchase Screen":
         {
            return FlowManagerPanels.LivesPurchaseScreen;
         }
         case "Lives Messages Screen":
         {
            return FlowManagerPanels.LivesMessagesScreen;
         }

         default:
         {
            return FlowManagerPanels.NULL_VALUE;
         }
      }         
   }
   
   /// <summary>
   /// Activates only the cached objects tagged for the chosen flow and deactivates the other two
   /// groups. It then sets local y to 0 on the active objects carrying the flow tag, keeping x and
   /// z, and skips any object whose parent is tagged as a special panel.
   /// </summary>
   public void setFlow(FlowManagerFlows flow)
   {
      GetReferences();
      _currentFlow = flow;
      
      foreach(GameObject go in _newUserGameObjects)
      {
         go.SetActive(flow == FlowManagerFlows.NewUser);
      }
      
      foreach(GameObject go in _returnUserGameObjects)
      {
         go.SetActive(flow == FlowManagerFlows.ReturnUser);
      }
      
      foreach(GameObject go in _facebookUserGameObjects)
      {
         go.SetActive(flow == FlowManagerFlows.FacebookUser);
      }
      
      // Runs after activation because the tag search returns only active objects.
      GameObject[] panels = GameObject.FindGameObjectsWithTag(TagFromFlow(flow));
      foreach (GameObject go in panels)
      {
         if (go.transform.parent.tag == specialPanelFlowTag)
            continue;
         
         go.transform.localPosition = new Vector3(go.transform.localPosition.x, 0.0f, go.transform.localPosition.z);
      }
   }
	
   /// <summary>
   /// Flows not listed give an empty string.
   /// </summary>
   public static string TagFromFlow(FlowManagerFlows flow)
   {
      switch (flow)
      {
         case FlowManagerFlows.NewUser     : return newUserFlowTag;
         case FlowManagerFlows.ReturnUser  : return returnUserFlowTag;
         case FlowManagerFlows.FacebookUser: return facebookUserFlowTag;
               
         default                           : return string.Empty;
      }
   }
   
   /// <summary>
   /// Quadratic ease-in-out returning a value between startValue and startValue + deltaValue. Time
   /// is scaled so the halfway point is 1: the first half speeds up and the second slows down. For
   /// example, with duration 2, start 0 and delta 10, elapsed 0.5 gives 1.25, elapsed 1.5 gives
   /// 8.75 and elapsed 2 gives 10.
   /// </summary>
   public static float GetEaseInOutPercent(float elapsedTime, float animationDuration, float startValue, float deltaValue)
   {
      elapsedTime /= animationDuration / 2.0f;
      if (elapsedTime < 1.0f)
         return (deltaValue / 2.0f) * elapsedTime * elapsedTime + startValue;

      elapsedTime--;
      return -(deltaValue / 2.0f) * (elapsedTime * (elapsedTime - 2.0f) - 1.0f) + startValue;
   }
   
   /// <summary>
   /// Logs only when verbose is set; the flow-change message in OnEnable bypasses this check.
   /// </summary>
   void Log(string msg)
   {
      if (verbose)
         Debug.Log(msg);
   }
   
	
}

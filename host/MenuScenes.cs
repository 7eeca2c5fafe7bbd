/*
 * Registers the builders of three scenes and of several list-cell and tutorial prefabs, and holds
 * the small makers (Obj, Add, Text, Button, MessengerButton, Panel) that the scene builders of
 * this class use to create named objects. Scene builders add components and set their fields
 * directly, and buttons are wired by naming a method on a target script for EZ GUI to invoke on
 * press. MainMenu builds the play screen first, since later builders read objects on it (the
 * Missions Button, the lives display) and flow.playScreenPanel. It then builds the options,
 * language, support, stats and completion panels, and hands the store, tournament, mission, boost
 * and lives panels to other builders.
 */
using UnityEngine;

/// <summary>The first scene (Preloader), "Loading" and "Main Menu".</summary>
public static partial class Scenes
{
	/// <summary>
	/// Scenes are registered under the names they are loaded by; the three cell prefab paths are
	/// the ones MainMenu's stats screen and used-boost lists load.
	/// </summary>
	static void RegisterMenus()
	{
		EngineHost.RegisterScene("Preloader", Preloader);
		EngineHost.RegisterScene("Loading", Loading);
		EngineHost.RegisterScene("Main Menu", MainMenu);
		EngineHost.RegisterPrefab("Menu/StatsCell", StatsCell);
		EngineHost.RegisterPrefab("Menu/BoostStatsCell", BoostStatsCell);
		EngineHost.RegisterPrefab("Menu/ScoreBoostCell", ScoreBoostCell);
		// The tutorial's steps; the "Match" builder hands "Tutorial/Tutorial" to Spectrum.firstTutorialStep.
		EngineHost.RegisterPrefab("Tutorial/Tutorial", TutorialPrefab);
		// Chain Step names Frenzy Step as its next step and Frenzy Step names none, so the
		// tutorial runs these two steps in that order and the chain ends there.
		EngineHost.RegisterPrefab("Tutorial/Chain Step", () => TutorialStep<TutorialDialogTurnState>("Chain Step", "Tutorial/Frenzy Step"));
		EngineHost.RegisterPrefab("Tutorial/Frenzy Step", () => TutorialStep<TutorialFrenzyDialogTurnState>("Frenzy Step", null));
	}

	// ---- small makers ----

	static GameObject Obj(string name, Transform parent = null)
	{
		// With no parent the object stays at the scene root, where it was created.
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			// placed in its parent, wherever that stands
			go.transform.parent = parent;
			// Assigning the parent keeps the world position, so the local position is zeroed
			// afterwards to put the object at its parent's origin.
			go.transform.localPosition = Vector3.zero;
		}
		return go;
	}

	static T Add<T>(string name, Transform parent = null) where T : Component
	{
		// The new object carries only T besides its transform, so GetComponent<T> on it finds
		// exactly this component.
		return Obj(name, parent).AddComponent<T>();
	}

	static SpriteText Text(string name, Transform parent)
	{
		return Add<SpriteText>(name, parent);
	}

	// A button that calls method on script when pressed (EZ GUI's scriptWithMethodToInvoke).
	static UIButton Button(string name, Transform parent, MonoBehaviour script, string method)
	{
		UIButton button = Add<UIButton>(name, parent);
		button.scriptWithMethodToInvoke = script;
		button.methodToInvoke = method;
		return button;
	}

	// A button whose press is broadcast by name through MessengerButton.
	static UIButton MessengerButton(string name, Transform parent)
	{
		UIButton button = Add<UIButton>(name, parent);
		// The MessengerButton component sits on the button's own object and is its target, so
		// ButtonPressed is invoked on that component.
		button.scriptWithMethodToInvoke = button.gameObject.AddComponent<MessengerButton>();
		button.methodToInvoke = "ButtonPressed";
		return button;
	}

	// A panel waits out of the camera's view until it is brought in.
	static UIPanel Panel(string name, Transform parent)
	{
		UIPanel panel = Add<UIPanel>(name, parent);
		// Set after Obj has zeroed the local position; at x = 1000 the panel lies outside
		// GameHost's view test, which leaves its contents out of press, type and show until the
		// panel is moved.
		panel.transform.localPosition = new Vector3(1000f, 0f, 0f);
		return panel;
	}

	// ---- scenes ----

	/// <summary>The first scene: Preloader with the strings file.</summary>
	static void Preloader()
	{
		Preloader preloader = Add<Preloader>("Preloader");
		// The same strings asset that GameHost.Start reads itself when a scene other than the
		// first is started directly.
		preloader._strings = Resources.Load("Strings", typeof(TextAsset)) as TextAsset;
	}

	/// <summary>"Loading": the services that live through every scene, and Loading itself.</summary>
	static void Loading()
	{
		Add<UniqueDeviceIdentifier>("UniqueDeviceIdentifier");
		Add<AnalyticsManager>("AnalyticsManager");
		Add<RemoteConfig>("RemoteConfig");
		Add<TimeManager>("TimeManager");
		Add<LoginManager>("LoginManager");
		Add<VirtualRewardManager>("VirtualRewardManager").pingResetMinutes = 60;
		RestServices();
		SocialServices();
		// Loading is added last, after every service object; GameHost.Start disables this
		// component when it loads "Loading" only to start another scene.
		Add<Loading>("Loading");
	}

	static void MainMenu()
	{
		// Every panel hangs under UI, whose UIPanelManager is shared by MainMenuManager and
		// FlowManager.
		Transform ui = Obj("UI").transform;
		UIPanelManager panels = ui.gameObject.AddComponent<UIPanelManager>();

		FlowManager flow = Add<FlowManager>("FlowManager");
		MainMenuManager menu = Add<MainMenuManager>("MainMenuManager");
		menu.flowManager = flow;
		menu.mainMenuPanelManager = panels;
		menu.fadeToBlack = Add<Gradient>("Fade");
		// The fade starts with only a clear color, so it covers nothing until its colors are
		// changed.
		menu.fadeToBlack.colors = new[] { Color.clear };
		flow.panelManagerObject = panels;

		Add<LivesManager>("LivesManager");
		Add<LivesMessageManager>("LivesMessageManager");
		LivesStoreManager livesStore = Add<LivesStoreManager>("LivesStoreManager");
		Add<WebPageView>("WebPageView");

		// Play screen: the start buttons, the buttons that push the other panels and the flow groups.
		UIPanel play = Panel("Play Screen", ui);
		// Set before any builder that reads flow.playScreenPanel; BoostPanel parents its Boosts
		// Button there.
		flow.playScreenPanel = play;
		// Play leads into a round through the equip screen, where lives are checked and boosts paid.
		Button("Play Button", play.transform, flow, "pushBoostScreen");
		MessengerButton("Tutorial Button", play.transform);
		MessengerButton("Advanced Tutorial Button", play.transform);
		Button("Options Button", play.transform, flow, "pushOptionsScreen");
		Button("Missions Button", play.transform, flow, "pushMissionScreen");
		Button("Tournament Button", play.transform, flow, "pushTournamentScreen");
		Button("Store Button", play.transform, flow, "pushStoreScreen");
		// These three empty objects carry only a tag from FlowManager's constants and no
		// component.
		Obj("New User Flow", play.transform).tag = FlowManager.newUserFlowTag;
		Obj("Return User Flow", play.transform).tag = FlowManager.returnUserFlowTag;
		Obj("Facebook User Flow", play.transform).tag = FlowManager.facebookUserFlowTag;
		flow.rainbow = Obj("Rainbow", play.transform);
		flow.rainbow.AddComponent<Animation>();
		// LivesPanels later takes livesDisplay.transform.parent as the play screen and finds the
		// Lives Messages Button there, so both have to stay children of the play screen.
		LivesDisplay livesDisplay = Add<LivesDisplay>("Lives Display", play.transform);
		livesDisplay.livesText = Text("Lives Text", livesDisplay.transform);
		Button("Lives Button", play.transform, livesDisplay, "OnLivesButtonPressed");
		Button("Lives Messages Button", play.transform, livesDisplay, "OnLivesMessagesButtonPressed");
		RestMainMenu(menu, play.transform);
		SocialMenu(play.transform, flow);

		// Options: sliders and toggles, the buttons to the language and support panels, and the close button.
		UIPanel optionsPanel = Panel("Options Screen", ui);
		flow.optionsScreenPanel = optionsPanel;
		Transform t = optionsPanel.transform;
		OptionsManager options = optionsPanel.gameObject.AddComponent<OptionsManager>();
		options.optionsPanel = optionsPanel;
		options.musicSlider = Add<UISlider>("Music Slider", t);
		options.fxSlider = Add<UISlider>("Effects Slider", t);
		// at the volume the code uses when nothing is saved
		options.musicSlider.Value = options.fxSlider.Value = 0.9f;
		options.tournamentButton = Add<UIStateToggleBtn>("Tournament Toggle", t);
		options.remindersButton = Add<UIStateToggleBtn>("Reminders Toggle", t);
		options.soloTournamentUsersButton = Add<UIStateToggleBtn>("Solo Users Toggle", t);
		options.facebookButton = Button("Logout Button", t, options, "logoutFacebook").gameObject;
		options.languageButton = Button("Language Button", t, flow, "pushLanguageScreen").gameObject;
		options.supportButton = Button("Support Button", t, flow, "pushSupportScreen").gameObject;
		// UIPanelHack only dismisses the panel and leaves it on FlowManager's stack, so the close
		// button pops the panel as the back key does.
		Button("Options Close Button", t, flow, "popPanel");

		// Language: one button per language, each calling the main menu's On<Language>.
		UIPanel languagePanel = Panel("Language Screen", ui);
		flow.languageScreenPanel = languagePanel;
		languagePanel.gameObject.AddComponent<LanguageManager>();
		// Each name gives a "<name> Button" calling "On<name>" on the main menu, e.g. "French"
		// gives French Button calling OnFrench, so each string has to match a method name exactly
		// as written.
		foreach (string language in new[] { "English", "French", "German", "Italian", "Spanish", "Russian", "Chinese", "Japanese", "Portugese", "Korean", "Thai", "Indonesian", "Klingon" })
			Button(language + " Button", languagePanel.transform, menu, "On" + language);

		// Support: token and version texts, web and e-mail buttons.
		UIPanel supportPanel = Panel("Support Screen", ui);
		flow.supportScreenPanel = supportPanel;
		t = supportPanel.transform;
		SupportManager support = supportPanel.gameObject.AddComponent<SupportManager>();
		support.webSupportAddress = "http://support.example.com/";
		support.emailSupportAddress = "support@example.com";
		support.tokenText = Text("Support Token", t);
		support.versionText = Text("Support Version", t);
		Button("Web Support Button", t, support, "OnWebPressed");
		Button("Email Support Button", t, support, "OnEmailPressed");

		// Stats: the list, its two cell prefabs, the next-page button and the back button.
		UIPanel statsPanel = Panel("Stats Screen", ui);
		flow.statsScreenPanel = statsPanel;
		t = statsPanel.transform;
		PlayerStatsScreen stats = Add<PlayerStatsScreen>("PlayerStatsScreen", t);
		stats.flowManager = flow;
		stats.scrollList = Add<UIScrollList>("Stats List", t);
		stats.statsCellPrefab = Resources.Load("Menu/StatsCell") as GameObject;
		stats.boostsCellPrefab = Resources.Load("Menu/BoostStatsCell") as GameObject;
		// The helper is added to the stats screen's own object rather than to a child.
		stats.boostsStatshelper = stats.gameObject.AddComponent<BoostsStatsScrollViewBuilderHelper>();
		stats.localUserIcon = Obj("Local User Icon", t);
		stats.localUserIcon.AddComponent<MeshRenderer>();
		Button("Next Stats Button", t, stats, "nextStatsSet");
		Button("Stats Back Button", t, flow, "popPanel");

		// Completion: score, coconuts, prizes, used boosts, continue and replay.
		UIPanel completionPanel = Panel("Completion Screen", ui);
		flow.completionScreenPanel = completionPanel;
		t = completionPanel.transform;
		CompletionMenu completion = completionPanel.gameObject.AddComponent<CompletionMenu>();
		completion.detailValueText = Text("Completion Score", t);
		completion.detailValueText.gameObject.AddComponent<Animation>();
		completion.coconutText = Text("Coconut Text", t);
		// Three coconuts, with index 0 to 2; each has a UIButton on its own object that calls
		// OnButtonPressed on that coconut.
		completion.coconuts = new CoconutButton[3];
		for (int i = 0; i < 3; i++)
		{
			CoconutButton coconut = Add<CoconutButton>("Coconut " + (i + 1), t);
			coconut.index = i;
			UIButton tap = coconut.gameObject.AddComponent<UIButton>();
			tap.scriptWithMethodToInvoke = coconut;
			tap.methodToInvoke = "OnButtonPressed";
			completion.coconuts[i] = coconut;
		}
		completion.bragScreen = BragPanel(t);
		completion.boostTextureHelper = completionPanel.gameObject.AddComponent<BoostIconTextureHelper>();
		completion.uberboostTextureHelper = completionPanel.gameObject.AddComponent<UberBoostPopupScreenTextureHelper>();
		completion.usedBoosts = UsedBoostList("Used Boosts", t);
		completion.usedUberBoosts = UsedBoostList("Used Uber Boosts", t);
		// The button is made with no target, then given the CompletionOkayButton added to its own
		// object, which can only be added once that object exists.
		completion.continueButton = Button("Continue Button", t, null, "OnButtonPressed").gameObject;
		completion.continueButton.GetComponent<UIButton>().scriptWithMethodToInvoke = completion.continueButton.AddComponent<CompletionOkayButton>();
		Button("Replay Button", t, completion, "OnReplayPressed");
		MessengerButton("GameCenterButton", t);

		// The prizes behind the coconuts (coins, a life, a bonus boost), from the config's bonus section.
		BonusItemsManager bonuses = Add<BonusItemsManager>("BonusItemsManager", t);
		// Only the coins prize gets a bonus text; the life prize gives one life, and the boost
		// prize names its boost by the enum member's name as a string.
		BonusItem coins = Prize("Coins Prize", "coins", t);
		coins.bonusText = new BonusItem.BonusText();
		coins.bonusText.text = Text("Coins Prize Text", coins.transform);
		BonusItem life = Prize("Life Prize", "life", t);
		life.livesGiven = 1;
		BonusItem boost = Prize("Boost Prize", "boost", t);
		boost.boostGiven = "ACTIVE_COLORBOMB";
		bonuses.availableBonusItems = new[] { coins, life, boost };
		// The coins prize is listed among the available prizes and also serves as the first-time
		// user's prize.
		bonuses.firstTimeUserBonusItem = coins;

		// The other panels that FlowManager registers.
		StorePanel(flow, ui);

		menu.facebookTournament = TournamentPanel(ui, flow, menu);
		FacebegPanel(ui, flow);

		UIPanel missionPanel = Panel("Mission Screen", ui);
		flow.missionScreenPanel = missionPanel;
		// GameObject.Find looks up the Missions Button made on the play screen above, and it has
		// to come before BoostPanel, which copies menu.missionScreen.
		menu.missionScreen = MissionScreen(missionPanel.transform, GameObject.Find("Missions Button").transform);
		BoostPanel(flow, menu, ui);

		// LivesPanels reads RemoteConfig.config's "lives_store" list to size the purchase rows, so
		// the config object has to be set when Main Menu is built.
		LivesPanels(ui, flow, livesDisplay, livesStore);
		RestMenuHelpers();
	}

	static BonusItem Prize(string name, string bonusName, Transform parent)
	{
		BonusItem item = Add<BonusItem>(name, parent);
		item.bonusName = bonusName;
		// An empty array rather than null, so code looping over the animations finds none to play.
		item.animationsToPlay = new BonusItem.AnimationToPlay[0];
		return item;
	}

	static ScoreBoostList UsedBoostList(string name, Transform parent)
	{
		ScoreBoostList list = Add<ScoreBoostList>(name, parent);
		// The scroll list sits on the same object as the ScoreBoostList that holds it.
		list.scrollList = list.gameObject.AddComponent<UIScrollList>();
		list.cellPrefab = Resources.Load("Menu/ScoreBoostCell") as GameObject;
		return list;
	}

	// ---- prefabs ----

	static GameObject TutorialPrefab()
	{
		Tutorial tutorial = Add<Tutorial>("Tutorial");
		// Loading Chain Step here also loads Frenzy Step through TutorialStep, so one load of
		// Tutorial/Tutorial builds the whole chain of steps.
		tutorial.firstTurnState = ((GameObject)Resources.Load("Tutorial/Chain Step")).GetComponent<CustomTurnState>();
		return tutorial.gameObject;
	}

	// A step whose grid is a row of three red tiles to chain; next is the following step's prefab.
	static GameObject TutorialStep<T>(string name, string next) where T : TutorialDialogTurnState
	{
		T step = Add<T>(name);
		// The red tile is loaded from the Match tile prefabs, and the same Tile fills all three
		// places of the single row.
		Tile red = ((GameObject)Resources.Load("Match/Tiles/" + TileType.Red)).GetComponent<Tile>();
		TileGridTemplateRow row = new TileGridTemplateRow();
		row.tiles = new[] { red, red, red };
		step.gridTemplate = new TileGridTemplate();
		step.gridTemplate.tiles = new[] { row };
		if (next != null)
			step.nextTurnState = ((GameObject)Resources.Load(next)).GetComponent<CustomTurnState>();
		// For the plain dialog step the cast yields null and no text is made; only the frenzy step
		// gets a tutorial text.
		TutorialFrenzyDialogTurnState frenzy = step as TutorialFrenzyDialogTurnState;
		if (frenzy != null)
			frenzy._tutorialText = Text("Tutorial Text", step.transform);
		return step.gameObject;
	}

	static GameObject StatsCell()
	{
		GameObject root = Obj("Stats Cell");
		root.AddComponent<UIListItemContainer>();
		// The cell component sits on a child named Cell, while the root holds UIListItemContainer;
		// BoostStatsCell below uses the same layout.
		StatsTableCell cell = Add<StatsTableCell>("Cell", root.transform);
		cell.text = Text("Stat Value", cell.transform);
		cell.label = Text("Stat Label", cell.transform);
		cell.icon = Obj("Icon", cell.transform);
		cell.icon.AddComponent<MeshRenderer>();
		return root;
	}

	static GameObject BoostStatsCell()
	{
		GameObject root = Obj("Boost Stats Cell");
		root.AddComponent<UIListItemContainer>();
		BoostStatTableCell cell = Add<BoostStatTableCell>("Cell", root.transform);
		cell.title = Text("Boost Stat Title", cell.transform);
		cell.basicText = Text("Boost Stat Text", cell.transform);
		cell.icon = Obj("Icon", cell.transform);
		cell.icon.AddComponent<MeshRenderer>();
		return root;
	}

	static GameObject ScoreBoostCell()
	{
		// Unlike the two stats cells, this cell has no UIListItemContainer and its component sits
		// on the root itself.
		ScoreBoostCell cell = Add<ScoreBoostCell>("Score Boost Cell");
		cell.icon = Obj("Icon", cell.transform);
		cell.icon.AddComponent<MeshRenderer>();
		cell.bg = Obj("Background", cell.transform);
		return cell.gameObject;
	}
}

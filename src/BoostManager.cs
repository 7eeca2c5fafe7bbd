/*
 * Runs the pre-game boost selection screen. Awake indexes every boost from the global rules by
 * type. Start builds one list cell and icon per ordinary boost and re-equips the boosts saved
 * under the slot keys. Taps move icons between list cells and active slots, and each move
 * recomputes the total cost from activeBoostsManager. Pressing play offers deals when no lives
 * remain, suggests a coin purchase when the cost exceeds the balance, or otherwise charges coins,
 * spends a life, saves the slot choices and starts an arcade game. A separate uber-boost offer is
 * shown or parked on each visit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BoostManager : MonoBehaviour, GameScreen {

	/// <summary>
	/// Slot keys are this prefix plus the slot index, such as boostSlot0; play writes one per slot
	/// and the loaders read indices 0 to 2.
	/// </summary>
	private const string boostSlotPrefix = "boostSlot";

	public FlowManager flowManager;
	public MainMenuManager mainMenuManager;
	public UIPanelManager panelManagerObject;
	public BoostIconTextureHelper boostIconTextureHelper;
	public SpriteText totalText;
	public UIScrollList itemScrollList;
	public GameObject boostListItemPrefab;
	public GameObject boostIconPrefab;
	public UberBoostPopupScreen uberBoostScreen;
	/// <summary>
	/// Created in Awake; it supplies the active offer calculator and the current price, and
	/// pushData follows each change made to it here.
	/// </summary>
	private UberBoostPopupSystem uberBoostSystem;
	public MissionAchievementScreenManager missionScreen;

	/// <summary>
	/// Every boost by type, including the lives-based extras; LoadItems gives those extras no cell
	/// or icon, so boostIcons and tableCells hold only the ordinary boosts.
	/// </summary>
	Dictionary<BoostTypes, Boost> boostItems;
	Dictionary<BoostTypes, BoostScreenBoostIcon> boostIcons;
	Dictionary<BoostTypes, BoostTableCell> tableCells;

	public ActiveBoostsManager activeBoostsManager;

	public BoostTypes[] availableRandomBoosts;

	public SuggestIAPScreen _suggestIAPScreen;
	public UIPanel storePanel;
	public UIPanel ourPanel;
	public MMPopup boostUsePopup;


	public Color notEnoughCoinsColor = Color.red;
	/// <summary>
	/// Multiplied by smoothDeltaTime to form the Lerp factor for both eased labels; higher values
	/// close the gap faster.
	/// </summary>
	public float coinsUpdateSpeed = 5f;


	IAPSpecialOfferSystem iapSpecialOffers;

	/// <summary>
	/// Displayed values that ease toward the real coin balance and cost; Awake zeroes them, so the
	/// labels count up on first show.
	/// </summary>
	float _lerpCoins;
	float _lerpCost;

	int _totalCost;
	/// <summary>
	/// Accumulates what play charged for the spend analytics event; Start zeroes it.
	/// </summary>
	int _coinsSpent;

	/// <summary>
	/// Backs the public event; UpdateCoins eases and pushes text only while at least one handler is
	/// subscribed.
	/// </summary>
	Action<string> _updateCoinsDisplay;

	/// <summary>
	/// Set by LoadLastUsedBoosts while restoring saved slots so EquipBoost stays silent.
	/// </summary>
	bool _disableAudio;
	/// <summary>
	/// Set by play and cleared only in Awake; while true, equips, unequips and play presses are
	/// ignored.
	/// </summary>
	bool _locked;

	/// <summary>
	/// Captured in Awake before Start first assigns totalCost, so the setter can restore the
	/// label's normal colour.
	/// </summary>
	Color originalCostColor;

	static BoostManager _instance;

	public static BoostManager instance
	{
		get { return _instance;}
	}

	public event Action<string> updateCoinsDisplay {
		add {
			_updateCoinsDisplay += value;
		}
		remove {
			_updateCoinsDisplay -= value;	
		}
	}

	void Awake() {
		_instance = this;
		iapSpecialOffers = new IAPSpecialOfferSystem();
		_locked = false;
		_lerpCoins = 0f;
		_lerpCost = 0f;
		// Copies the rules' list, so appending the extras below leaves the rules' own collection
		// untouched; Dictionary.Add throws if two boosts share a type.
		List<Boost> boosts = new	List<Boost>(SpectrumGlobalRules.instance.boosts);
		boostItems	=	new	Dictionary<BoostTypes, Boost>(boosts.Count);
		
		foreach	(Boost boost in boosts)	{
			boost.fetchUsedCount();
			boostItems.Add(boost.type, boost);
		}
		
		foreach( Boost b in SpectrumGlobalRules.instance.livesBasedExtraBoosts)
		{
			boosts.Add(b);
			boostItems.Add(b.type, b);
		}
		
		// Capacity counts the extras too, though only ordinary boosts are added to these
		// dictionaries later.
		boostIcons = new Dictionary<BoostTypes, BoostScreenBoostIcon>(boosts.Count);
		tableCells = new Dictionary<BoostTypes, BoostTableCell>(boosts.Count);

		uberBoostSystem = new UberBoostPopupSystem();

		uberBoostScreen.initialize(uberBoostSystem.priceDescriptionForCurrentPrice(), uberBoostSystem.activeCalculator());
		// Affordable when coins are at least the current offer price; userPurchasedItem repeats
		// this check after store purchases.
		uberBoostScreen.toggleAffordable(PlayerData.instance.coins >= uberBoostSystem.currentPrice());

		uberBoostScreen.claimUberBoost 	+= userClaimedUberBoost;
		uberBoostScreen.passUberBoost 	+= userPassedUberBoost;
		uberBoostScreen.getMoreCoins		+= userRequestedGetCoins;


		StoreManager.instance.userPurchasedItem += userPurchasedItem;

		originalCostColor = totalText.color;

		// Slots start empty here; LoadLastUsedBoosts fills them in Start.
		activeBoostsManager.initialize(new List<Boost>(), false, this);

		ourPanel.AddTempTransitionDelegate(TransitionCompleteDelegate);

	}

	/// <summary>
	/// Runs after Awake, so the dictionaries and slot manager already exist. LoadItems must come
	/// before LoadLastUsedBoosts because LoadItem reads boostIcons.
	/// </summary>
	void Start() {

		totalCost = 0;
		_coinsSpent = 0;
		UpdateCoins();
		LoadItems();
		LoadLastUsedBoosts();

		checkAndDisplayUberBoostPopup();

		if (missionScreen == null)
		{
			missionScreen = (MissionAchievementScreenManager)FindObjectOfType(typeof(MissionAchievementScreenManager));
		}

	}

	void TransitionCompleteDelegate(UIPanelBase panel, EZTransition transition)
	{
	}

	public void checkDealPopups(bool forceShow = false) {

		// Deals are checked only for returning users with internet access who have played more
		// than once; forceShow comes from a play press with no lives.
		if (!SpectrumGlobalRules.instance.firstTimeUser && Device.isInternetCapable() && PlayerData.instance.playCount > 1) {
			iapSpecialOffers.checkAndServe((new Vector3(0f, 0f, -100f)), forceShow);
		}
	}

	/// <summary>
	/// Shows the offer when its calculator lets it appear; otherwise parks it and raises the chance
	/// for the next visit.
	/// </summary>
	void checkAndDisplayUberBoostPopup() {
		UberBoostPopupCalculator calc = uberBoostSystem.activeCalculator();
		if (calc.canAppear()) {
			showUberBoostPanel();
			sendAnalytics("ui", "uber_boosts", calc.name, "shown_for_" + calc.cost.ToString());
		}
		else {
			hideUberBoostPanel();
			calc.incrementAppearancePossibility();
			// Persists the raised chance the calculator just recorded.
			uberBoostSystem.pushData();
		}
	}

	public void clearSlots() {
		// UnequipBoost leaves in-use boosts equipped and does nothing while locked, so some slots
		// can stay filled.
		List<BoostTypes> activeBoosts = activeBoostsManager.getActiveBoosts();
		foreach(BoostTypes type in activeBoosts) {
			UnequipBoost(boostItems[type]);
		}
	}

	public bool isLocked() {
		return _locked;
	}

	public void play() {
		// Locking first means a second press cannot charge coins or spend a life twice.
		if (_locked) return;
		_locked = true;

		// Every equipped flag is cleared, then set again only for bonus boosts and active boosts.
		foreach (KeyValuePair<BoostTypes, Boost> entry in boostItems)
		{
			entry.Value.equipped = false;
		}

		List<BoostTypes> bonusBoosts = new List<BoostTypes>();
		// Reads and deletes up to four keys, bonusBoost0 to bonusBoost3; an unknown or missing
		// name maps to BoostTypes.NULL.
		for (int i = 0; i <= 3; i++) {
			if (Persistence.HasKey("bonusBoost" + i)) {
				bonusBoosts.Add(getBoostType(Persistence.GetString("bonusBoost" + i)));
				Persistence.DeleteKey("bonusBoost" + i);
			}
		}

		for (int i = 0; i < activeBoostsManager.slots.Length; i++)
		{
			BoostTypes type = activeBoostsManager.slots[i].type;
			// Adding string.Empty turns the enum into its name, so every slot, empty ones
			// included, is saved for LoadLastUsedBoosts.
			Persistence.SetString(boostSlotPrefix + i, type + string.Empty);
		}

		foreach(BoostTypes type in bonusBoosts)
		{
			Boost selectedBoost = boostItems[type];
			selectedBoost.equipped = true;
		}

		// Charges the slot manager's total; LoadItem and UnequipBoost keep totalCost equal to it.
		PlayerData.instance.subtractCoins(activeBoostsManager.totalCost());
		LivesManager.instance.RemoveLife();
		Persistence.Save();
		_coinsSpent += totalCost;

		sendAnalytics("spend", "boost_screen", string.Empty, _coinsSpent.ToString());

		List<BoostTypes> boosts = activeBoostsManager.getActiveBoosts();

		// Each active boost is logged, counted through useBoost, and marked equipped for the game.
		foreach(BoostTypes type in boosts)
		{
			Boost selectedBoost = boostItems[type];
			sendAnalytics("game", "boosts", "used", selectedBoost.title);
			selectedBoost.useBoost();
			selectedBoost.equipped = true;
		}

		PlayerData.instance.SetGameMode(SpectrumMode.Arcade);
		mainMenuManager.OnStartPressed();
	}

	public void OnPlayButtonPressed()
	{
		// Checks run in order: locked, no lives, too few coins, then play.
		if (_locked)
		{
			return;
		}
		if( LivesManager.instance.lifeCount <= 0 )
		{
			checkDealPopups(true);
		}
		else if (totalCost > currentCoins)
		{
			sendAnalytics("ui", "boosts", "not_enough", "show_iaps_no_coins");
			StoreManager store = StoreManager.instance;

			store.MakeSureInventoryLoaded();
			// For example, a cost of 3000 with 1200 coins asks the store for a SKU covering 1800.
			int coinsNeeded = totalCost - currentCoins;
			Properties properties = store.SuggestSkuForCoinDifference(coinsNeeded);
			_suggestIAPScreen.launchWithSKU(properties, store, this, coinsNeeded);

		}
		else
		{
			play();
		}
	}
	
	void Update() {
		UpdateCoins();
		UpdateCost();
	}

	public int numBoostsEquipped
	{
		get { return activeBoostsManager.slotsUsed(); }
	}

	/// <summary>
	/// The setter recolours the label against the balance at that moment. For example, a cost of
	/// 2000 with 1500 coins shows notEnoughCoinsColor. Later coin changes do not recolour it until
	/// the next assignment.
	/// </summary>
	public int totalCost
	{
		get { return _totalCost; }
		set
		{
			_totalCost = value;
			totalText.color = _totalCost > currentCoins ? notEnoughCoinsColor : originalCostColor;
		}
	}

	/// <summary>
	/// True when any of the first three saved slot keys holds a non-empty name.
	/// </summary>
	bool userHadBoostsEquipped()
	{
		for( int i = 0; i < 3; i++)
		{	
			string boostTypeName = Persistence.GetString(boostSlotPrefix + i.ToString(), string.Empty);
			if( boostTypeName != string.Empty )
				return true;
		}
		return false;
	}

	void LoadLastUsedBoosts() {
		_disableAudio = true;


		// A new player (at most one play, or in the new-user flow) with nothing saved gets a
		// single starting boost from remote config, defaulting to START_LONG_CHAINS.
		if(	PlayerData.instance.playCount <= 1 ||  flowManager.currentFlow == FlowManagerFlows.NewUser)
		{

			if( !userHadBoostsEquipped() )
			{
				BoostTypes type = getBoostType( RemoteConfig.config.GetProperties("options").GetString("starting-boost", "START_LONG_CHAINS"));
				LoadItem( type );
				_disableAudio = false;
				return;
			}
		}

		string boost0 = Persistence.GetString(boostSlotPrefix + "0", string.Empty);
		string boost1 = Persistence.GetString(boostSlotPrefix + "1", string.Empty);
		string boost2 = Persistence.GetString(boostSlotPrefix + "2", string.Empty);
		
		
		// Duplicates are skipped. For example, saved names A, A, B load A and then B. Empty or
		// unknown names become NULL, which LoadItem ignores unless NULL is a key.
		LoadItem(getBoostType(boost0));
		if( boost0 != boost1 ) 	LoadItem(getBoostType(boost1));
		if( boost0 != boost2 && boost1 != boost2) 	LoadItem(getBoostType(boost2));

		_disableAudio = false;
	}

	/// <summary>
	/// Puts the boost in the first free slot, moves its list icon onto that slot's button at 1.1
	/// scale, and recomputes the total. It does not check for a free slot; userSelectedListSlot
	/// does that before EquipBoost.
	/// </summary>
	void LoadItem(BoostTypes type) {
		if (!boostItems.ContainsKey(type)) return;

		Boost boost = boostItems[type];
		SelectedBoostSlot slot = activeBoostsManager.addToFirstAvailableSlot(boost);
		BoostScreenBoostIcon icon = boostIcons[type];

		icon.equipped = true;
		icon.transform.parent = slot.button.transform;
		icon.transform.localPosition = new Vector3(0f, 0f, -1f);
		icon.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);

		totalCost = activeBoostsManager.totalCost();
	}

	void LoadItems() {
		foreach(Boost boost in boostItems.Values)
		{
			// Lives-based extras are skipped here, so they never get a cell or icon.
			if(	Array.IndexOf(SpectrumGlobalRules.instance.livesBasedExtraBoosts, boost) < 0 )
			{
				GameObject cell = Instantiate(boostListItemPrefab, Vector3.zero, Quaternion.identity) as GameObject;
				BoostTableCell cellScript = cell.GetComponent<BoostTableCell>();
				cellScript.initialize(boost);
				// Taps on the cell come back as userSelectedListSlot with the boost's type.
				cellScript.userSelectedInactiveSlot += userSelectedListSlot;
				
				
				UIListItemContainer container = cell.GetComponent<UIListItemContainer>();
				itemScrollList.AddItem(container);
				tableCells.Add(boost.type, cellScript);
				
				// Icons
				GameObject icon = Instantiate(boostIconPrefab, Vector3.zero, Quaternion.identity) as GameObject;
				BoostScreenBoostIcon bsbi = icon.GetComponent<BoostScreenBoostIcon>();
				
				bsbi.boost = boost;
				bsbi.icon.renderer.material.mainTexture = boostIconTextureHelper.getTextureForBoostTypes(boost.type);
				bsbi.equipped = false;
				
				bsbi.transform.parent = cellScript.button.transform;
				bsbi.transform.localPosition = new Vector3(0f, 0f, -1f);
				// List icons sit at 0.9 scale and slot icons at 1.1; UnequipBoost restores these
				// same list values.
				bsbi.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
				boostIcons.Add(boost.type, bsbi);
				
			}
		}
	}

	public BoostTypes getBoostType(string type) {
		// Enum.IsDefined with a string needs an exact, case-sensitive member name. This check
		// keeps Enum.Parse from throwing, so any other text maps to NULL.
		if (type != null && Enum.IsDefined(typeof(BoostTypes), type))
		{
			return (BoostTypes) Enum.Parse(typeof(BoostTypes), type);
		}
		else
		{
			return BoostTypes.NULL;
		}
	}

	public Boost getBoostByName(string boostTypeName)
	{

		BoostTypes type = getBoostType(boostTypeName);
		
		// Unknown names yield null instead of a Boost.
		if( type != BoostTypes.NULL )
		{
			return boostItems[type];
		}
		
		return null;
	}

	public void EquipBoost(Boost boost) {
		if (_locked) return;

		// Silent while _disableAudio is set during restoration.
		if (!_disableAudio) AudioManager.Play("ui_armed");
		LoadItem(boost.type);
	}

	public void UnequipBoost(Boost boost) {
		if (_locked) return;

		// A boost already in use stays equipped; the popup shows its usedCount in place of {n}.
		if( boost.inUse() )
		{
			string text = Translations.Xlat("alreadypurchased");
			text = text.Replace("{n}", boost.usedCount.ToString());

			boostUsePopup.displayWithMessageAndPosition(text, new Vector3(0f, 0f, -50f));
			return;
		}


		if (!_disableAudio) AudioManager.Play("ui_disarmed");



		boost.equipped = false;
		// Frees the slot, then moves the icon back under its list cell at list scale.
		activeBoostsManager.clearBoost(boost.type);


		BoostTableCell cell = tableCells[boost.type];
		BoostScreenBoostIcon icon = boostIcons[boost.type];

		icon.equipped = false;
		icon.transform.parent = cell.button.transform;
		icon.transform.localPosition = new Vector3(0f, 0f, -1f);
		icon.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);

		totalCost = activeBoostsManager.totalCost();
	}

	public void userSelectedListSlot(BoostTypes type) {

		// A tap on an active boost removes it. Otherwise it is added only when a slot is free;
		// with all slots full, the tap does nothing.
		if (activeBoostsManager.isBoostActive(type)) {
			UnequipBoost(boostItems[type]);
			return;
		}

		if (activeBoostsManager.slotAvailable()) {
			EquipBoost(boostItems[type]);
		}
	}

	public void userSelectedActiveSlot(BoostTypes type) {
		UnequipBoost(boostItems[type]);
	}

	int currentCoins
	{
		get { return PlayerData.instance.coins; }
	}
	
	void UpdateCost() {
		// The factor is smoothDeltaTime times coinsUpdateSpeed. At 60 fps with speed 5 that is
		// about 0.083, so each frame closes roughly 8% of the gap. The n0 format adds group
		// separators and drops decimals.
		_lerpCost = Mathf.Lerp(_lerpCost, totalCost, Time.smoothDeltaTime * coinsUpdateSpeed);
		totalText.Text = _lerpCost.ToString("n0");
	}
	
	void UpdateCoins() {
		if (_updateCoinsDisplay != null) {
			// Eases toward the live balance, so purchases and charges animate without further
			// calls.
			_lerpCoins = Mathf.Lerp(_lerpCoins, currentCoins, Time.smoothDeltaTime * coinsUpdateSpeed);
			_updateCoinsDisplay(_lerpCoins.ToString("n0"));
		}
	}

	void userPurchasedItem()
	{
		uberBoostScreen.toggleAffordable(PlayerData.instance.coins >= uberBoostSystem.currentPrice());


	}

	void showUberBoostPanel()
	{
		// The panel counts as shown at x and y zero and hidden at -1000; userPressedEscape tests y
		// == 0 to decide whether it is open.
		Vector3 pos = uberBoostScreen.transform.localPosition;
		pos.x = pos.y = 0f;
		uberBoostScreen.transform.localPosition = pos;
	}

	void hideUberBoostPanel()
	{
		Vector3 pos = uberBoostScreen.transform.localPosition;
		pos.x = pos.y = -1000f;
		uberBoostScreen.transform.localPosition = pos;
	}

	void activateUberBoost( UberBoostType type)
	{
		// Sets the single global flag for the chosen type; other types leave every flag unchanged.
		switch(type)
		{
		case UberBoostType.UBERBOOST_CHAINBOMBS:
			SpectrumGlobalRules.instance.activeUberBomb = true;
			break;
		case UberBoostType.UBERBOOST_FIREORANGE:
			SpectrumGlobalRules.instance.activeFireFruit = true;
			break;
		case UberBoostType.UBERBOOST_MEGABOMB:
			SpectrumGlobalRules.instance.activeMegaBomb = true;
			break;
		case UberBoostType.UBERBOOST_UBERCHAINS:
			SpectrumGlobalRules.instance.activeRainbowChains = true;
			break;
		}
	}

	void userClaimedUberBoost()
	{

		// The price is captured before incrementPrice so the analytics event reports the amount
		// actually paid.
		int cost = uberBoostSystem.currentPrice();
		PlayerData.instance.subtractCoins( uberBoostSystem.currentPrice() );

		hideUberBoostPanel();

		activateUberBoost( uberBoostSystem.activeCalculator().boostType );

		string text = Translations.Xlat("isactive");
		text = text.Replace("{ultraboostname}", uberBoostSystem.activeCalculator().name );
		activeBoostsManager.activateUltraBoost( text, (Texture2D) uberBoostScreen._boostIcon.renderer.material.mainTexture );

		// Raises the next price, persists it, and refreshes the offer screen's cost and
		// description.
		uberBoostSystem.incrementPrice();
		uberBoostSystem.pushData();
		// update the cost and name of the UberBoost
		uberBoostScreen.updateCost(uberBoostSystem.currentPrice(), uberBoostSystem.priceDescriptionForCurrentPrice());
		sendAnalytics("ui", "uber_boosts", uberBoostSystem.activeCalculator().name, "purchased_for_" + cost.ToString());
	}

	void userPassedUberBoost()
	{
		hideUberBoostPanel();

		// Passing resets the offer system before the state is pushed; the analytics event then
		// reports the price after the reset.
		uberBoostSystem.reset();
		uberBoostSystem.pushData();

		
		sendAnalytics("ui", "uber_boosts", uberBoostSystem.activeCalculator().name, "did_not_purchase_for_" + uberBoostSystem.currentPrice().ToString());
	}

	void userRequestedGetCoins()
	{
		// Show the store screen and let the user purchase something
		flowManager.pushStoreScreen();

		
		sendAnalytics("ui", "uber_boosts", uberBoostSystem.activeCalculator().name, "requested_coins_to_purchase_for_" + uberBoostSystem.currentPrice().ToString());
	}

	public void userPressedEscape()
	{
		// Falls back to a component on this object when Start found none in the scene.
		if (missionScreen == null)
		{
			missionScreen =	gameObject.GetComponent<MissionAchievementScreenManager>();
		}
		
		// Closes the first open overlay, tested by y == 0, in order: mission screen, IAP
		// suggestion, uber offer; with none open, the panel is popped.
		if (missionScreen.transform.localPosition.y == 0)
		{
			missionScreen.hide();

		}

		else if (_suggestIAPScreen.transform.localPosition.y == 0)
		{
			_suggestIAPScreen.userHitNo();
		}
		else if( uberBoostScreen.transform.localPosition.y == 0 )
		{
			hideUberBoostPanel();
		}
		else
		{		
			FlowManager.instance.popPanel ();
		}
	}

	/// <summary>
	/// Foregrounding and serving the panel both check deals without forcing them.
	/// </summary>
	public void appEnteredForeground() {
		checkDealPopups();
	}

	public void servePanel() {
		checkDealPopups();
	}
	public void unservePanel() {
		
	}

	private void sendAnalytics(string mainCategoryFolder, string categoryFolder, string folder, string eventName)
	{	
		// Sets the three static category fields before logging, so the event is filed under them;
		// nothing is sent without an analytics instance.
		if( AnalyticsManager.instance )
		{
			AnalyticsManager.category1 = mainCategoryFolder;
			AnalyticsManager.category2 = categoryFolder;
			AnalyticsManager.category3 = folder;
			AnalyticsManager.instance.logEvent( eventName );
		}
	}

}

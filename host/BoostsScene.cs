/*
 * Builds the boost side of the game in code: prefab builders registered under resource paths, the
 * list of boost definitions, the objects of the main menu's equip panel and the match's boost
 * overlays. RegisterBoosts has to run before BoostDefinitions, BoostPanel or BoostEffects, because
 * those fetch their prefabs with Resources.Load on the paths registered there. BoostPanel creates
 * each manager, assigns the references its inspector would hold and wires buttons to methods by
 * name. The slot and popup builders return components that BoostPanel stores on those managers.
 */
using UnityEngine;

/// <summary>
/// The boosts: their definitions on "Rules/GlobalRules", the equip panel of "Main Menu" (list,
/// slots, bonus row, extra time, uber offer) and the boost effects of "Match".
/// </summary>
public static partial class Scenes
{
	static void RegisterBoosts()
	{
		// These paths are the ones Resources.Load reads further down: the cell and icon prefabs in
		// BoostPanel, the icon in BoostDefinitions and the ring in BoostEffects.
		EngineHost.RegisterPrefab("Boosts/Boost Cell", BoostCell);
		EngineHost.RegisterPrefab("Boosts/Boost Icon", BoostIcon);
		EngineHost.RegisterPrefab("Boosts/Icon", () => IconObj("Icon"));
		EngineHost.RegisterPrefab("Boosts/Slow Motion Ring", () => IconObj("Slow Motion Ring"));
		EngineHost.RegisterPrefab("Boosts/Color Bomb Effect", () =>
		{
			// The lambda makes a new object on every call, so each call returns its own particle
			// system rather than a shared one.
			GameObject go = Obj("Color Bomb Effect");
			go.AddComponent<ParticleSystem>();
			go.AddComponent<ParticlesAutodestruct>();
			return go;
		});
	}

	/// <summary>SpectrumGlobalRules.boosts: type, text keys, cost and the icon of its round slot.</summary>
	internal static Boost[] BoostDefinitions()
	{
		// The icon is loaded once and the same object is handed to every definition below, so all
		// boosts start with one shared slot icon.
		GameObject icon = Resources.Load("Boosts/Icon") as GameObject;
		return new[]
		{
			BoostDef(BoostTypes.START_EXTRA_TIME, "boostextratime", 1000, icon),
			BoostDef(BoostTypes.START_TIME_TILE, "boosttimetiles", 1000, icon),
			BoostDef(BoostTypes.START_BOMB, "boostbombs", 1500, icon),
			BoostDef(BoostTypes.START_ROW, "boostrows", 1500, icon),
			BoostDef(BoostTypes.START_COLUMN, "boostcolumns", 1500, icon),
			BoostDef(BoostTypes.START_FOUR_WAY, "boostfourway", 2500, icon),
			BoostDef(BoostTypes.START_LONG_CHAINS, "boostlongchains", 2000, icon),
			BoostDef(BoostTypes.ACTIVE_SHUFFLE, "boostshuffle", 1500, icon),
			BoostDef(BoostTypes.ACTIVE_PAUSE, "boostfreeze", 2500, icon),
			BoostDef(BoostTypes.ACTIVE_SLOWMOTION, "boostslowmotion", 2500, icon),
			BoostDef(BoostTypes.ACTIVE_COLORBOMB, "boostcolorbomb", 3000, icon),
		};
	}

	/// <summary>
	/// title keeps the text key as given and description appends "desc" to it, e.g. "boostbombs"
	/// gives "boostbombsdesc"; both fields hold keys, not finished text.
	/// </summary>
	static Boost BoostDef(BoostTypes type, string key, int cost, GameObject icon)
	{
		Boost boost = new Boost();
		boost.type = type;
		boost.title = key;
		boost.description = key + "desc";
		boost.cost = cost;
		boost.icon = icon;
		return boost;
	}

	/// <summary>
	/// "Main Menu": the equip panel with BoostManager and everything its inspector holds, and the
	/// play screen's button that opens it.
	/// </summary>
	static void BoostPanel(FlowManager flow, MainMenuManager menu, Transform ui)
	{
		UIPanel panel = Panel("Equip Screen", ui);
		flow.equipScreenPanel = panel;
		Transform t = panel.transform;
		// flow.playScreenPanel must already be set when this runs, since the Boosts Button is
		// parented to it; MainMenu sets it before calling BoostPanel.
		Button("Boosts Button", flow.playScreenPanel.transform, flow, "pushBoostScreen");

		BoostManager boosts = Add<BoostManager>("BoostManager", t);
		boosts.flowManager = flow;
		boosts.mainMenuManager = menu;
		boosts.ourPanel = panel;
		// menu.missionScreen is copied here, so the mission screen has to exist before BoostPanel
		// is called, as MainMenu arranges.
		boosts.missionScreen = menu.missionScreen;
		boosts.boostIconTextureHelper = boosts.gameObject.AddComponent<BoostIconTextureHelper>();
		boosts.totalText = Text("Boost Total", t);
		boosts.itemScrollList = Add<UIScrollList>("Boost List", t);
		boosts.boostListItemPrefab = Resources.Load("Boosts/Boost Cell") as GameObject;
		boosts.boostIconPrefab = Resources.Load("Boosts/Boost Icon") as GameObject;
		boosts._suggestIAPScreen = SuggestIAPScreen(t);
		Button("Boosts Play Button", t, boosts, "OnPlayButtonPressed");

		boosts.boostUsePopup = Add<MMPopup>("Boost Use Popup", t);
		// The popup is put 1000 units above its parent, and it starts at the very vector stored as
		// hiddenPosition.
		boosts.boostUsePopup.hiddenPosition = new Vector3(0f, 1000f, 0f);
		boosts.boostUsePopup.transform.localPosition = boosts.boostUsePopup.hiddenPosition;
		boosts.boostUsePopup.message = Text("Boost Use Text", boosts.boostUsePopup.transform);
		Button("Boost Use Close", boosts.boostUsePopup.transform, boosts.boostUsePopup, "userClosed");

		ActiveBoostsManager active = Add<ActiveBoostsManager>("Active Boosts", t);
		// Three equip slots, named Equip Slot 0 to Equip Slot 2, each built by BoostSlot under
		// Active Boosts.
		active.slots = new SelectedBoostSlot[3];
		for (int i = 0; i < active.slots.Length; i++)
			active.slots[i] = BoostSlot("Equip Slot " + i, active.transform);
		active.ultraBoostGameObject = Add<UberBoostActiveNotification>("Uber Boost Active", active.transform);
		active.ultraBoostGameObject.icon = IconObj("Uber Boost Active Icon");
		active.ultraBoostGameObject.icon.transform.parent = active.ultraBoostGameObject.transform;
		active.ultraBoostGameObject.text = Text("Uber Boost Active Text", active.ultraBoostGameObject.transform);
		boosts.activeBoostsManager = active;

		// The bonus boosts won on coconuts, one slot for each "bonusBoost<n>" that play() reads.
		BonusBoostsManager bonus = Add<BonusBoostsManager>("Bonus Boosts", t);
		bonus.boostManager = boosts;
		// Four bonus slots, Bonus Slot 0 to Bonus Slot 3, under Bonus Boosts.
		bonus.slots = new SelectedBoostSlot[4];
		for (int i = 0; i < bonus.slots.Length; i++)
			bonus.slots[i] = BoostSlot("Bonus Slot " + i, bonus.transform);

		BoostsAddTimeButton addTime = Add<BoostsAddTimeButton>("Extra Time", t);
		Button("Add Time Button", addTime.transform, addTime, "OnButtonClick");
		addTime.extensionProgress = Add<UIProgressBar>("Extra Time Progress", addTime.transform);
		addTime.costText = Text("Extra Time Cost", addTime.transform);
		addTime.timeText = Text("Extra Time Total", addTime.transform);
		addTime.buttonText = Text("Extra Time Button Text", addTime.transform);

		// The uber offer is built last, as a child of the equip panel like everything above.
		boosts.uberBoostScreen = UberBoostPopup(t);
	}

	// An equip or bonus slot: name and description texts, use counter, and the button that empties it.
	static SelectedBoostSlot BoostSlot(string name, Transform parent)
	{
		SelectedBoostSlot slot = Add<SelectedBoostSlot>(name, parent);
		slot.boostName = Text(name + " Name", slot.transform);
		slot.boostDescription = Text(name + " Description", slot.transform);
		slot.useCounter = Text(name + " Uses", slot.transform);
		// Button returns the UIButton; the slot keeps only its GameObject, and a MeshRenderer is
		// added to that object.
		slot.button = Button(name + " Button", slot.transform, slot, "userPushedSlotButton").gameObject;
		slot.button.AddComponent<MeshRenderer>();
		return slot;
	}

	static UberBoostPopupScreen UberBoostPopup(Transform parent)
	{
		UberBoostPopupScreen popup = Add<UberBoostPopupScreen>("Uber Boost Popup", parent);
		Transform t = popup.transform;
		popup._titleText = Text("Uber Boost Title", t);
		popup._priceText = Text("Uber Boost Price", t);
		popup._descriptionText = Text("Uber Boost Description", t);
		popup._claimButton = Button("Uber Boost Claim", t, popup, "claim").gameObject;
		popup._coinsButton = Button("Uber Boost Get Coins", t, popup, "getCoins").gameObject;
		Button("Uber Boost Pass", t, popup, "pass");
		popup._boostIcon = IconObj("Uber Boost Icon");
		popup._boostIcon.transform.parent = t;
		popup._helper = popup.gameObject.AddComponent<UberBoostPopupScreenTextureHelper>();
		return popup;
	}

	/// <summary>"Match": the overlays of the freeze and slow-motion boosts, found by name.</summary>
	static void BoostEffects()
	{
		// Both overlays are created at the scene root with no parent; only the slow-motion one
		// gets an asset, the ring prefab registered in RegisterBoosts.
		Add<FullScreenBoostEffect>("Freeze Effect");
		Add<FullScreenBoostEffect>("Slow Motion Effect").ringAsset = Resources.Load("Boosts/Slow Motion Ring") as GameObject;
	}

	// ---- prefabs ----

	// A list row; its button is named after the boost once the row is filled, so `press` finds it.
	static GameObject BoostCell()
	{
		GameObject root = Obj("Boost Cell");
		root.AddComponent<UIListItemContainer>();
		BoostTableCell cell = root.AddComponent<BoostTableCell>();
		cell.boostName = Text("Boost Name", root.transform);
		cell.cost = Text("Boost Cost", root.transform);
		cell.button = Button("Boost Button", root.transform, cell, "userSelectedButton").gameObject;
		// Added after the cell's button is assigned, because BoostCellName reads cell.button and
		// cell.type through GetComponent when it starts.
		root.AddComponent<BoostCellName>();
		return root;
	}

	static GameObject BoostIcon()
	{
		BoostScreenBoostIcon icon = Add<BoostScreenBoostIcon>("Boost Icon");
		icon.icon = IconObj("Icon");
		// The icon child is moved under the Boost Icon object after creation, since IconObj makes
		// it at the scene root.
		icon.icon.transform.parent = icon.transform;
		return icon.gameObject;
	}

	static GameObject IconObj(string name)
	{
		GameObject go = Obj(name);
		// IconObj gives every icon a MeshRenderer and no parent; callers set the parent
		// themselves.
		go.AddComponent<MeshRenderer>();
		return go;
	}
}

/// <summary>Host-side naming of a boost row's button ("Boost ACTIVE_PAUSE"), as a scene author would.</summary>
public class BoostCellName : MonoBehaviour
{
	/// <summary>
	/// The name is set once, at Start, from the type the cell holds then; a later change of
	/// cell.type does not rename the button.
	/// </summary>
	void Start()
	{
		BoostTableCell cell = GetComponent<BoostTableCell>();
		cell.button.name = "Boost " + cell.type;
	}
}

using UnityEngine;

/// <summary>The coin store panel, its list row, the suggested pack screen and the special offer dialogs.</summary>
public static partial class Scenes
{
	static void RegisterStore()
	{
		EngineHost.RegisterPrefab("Store/IAP List Item", IAPListItemPrefab);
		EngineHost.RegisterPrefab("Store/IAP Offer Dialog", IAPOfferDialogPrefab);
		EngineHost.RegisterPrefab("Store/Lives IAP Offer Dialog", LivesIAPOfferDialogPrefab);
	}

	/// <summary>"Main Menu": the store panel with its manager, list, times-three, get-more and close buttons.</summary>
	static void StorePanel(FlowManager flow, Transform ui)
	{
		UIPanel iapPanel = Panel("IAP Screen", ui);
		flow.iapScreenPanel = iapPanel;
		Transform t = iapPanel.transform;
		StoreManager store = Add<StoreManager>("Store Manager", t);
		store.iapScreenPanel = iapPanel;
		store.iapScrollList = Add<UIScrollList>("IAP List", t);
		store.iapListItemPrefab = Resources.Load("Store/IAP List Item") as GameObject;
		store.timesThreeButton = Button("Times Three Button", t, store, "PurchaseCoinBooster");
		UIButton getMore = Add<UIButton>("Get More Button", t);
		getMore.scriptWithMethodToInvoke = getMore.gameObject.AddComponent<GetMoreButton>();
		getMore.methodToInvoke = "OnButtonPressed";
		// IAPCloseButton only dismisses the panel and leaves it on FlowManager's stack (nothing shows and the
		// store cannot be pushed again), so the close button pops the panel as the back key does.
		Button("IAP Close Button", t, flow, "popPanel");
	}

	/// <summary>The suggested pack screen for the equip panel (BoostManager._suggestIAPScreen), parked off screen.</summary>
	static SuggestIAPScreen SuggestIAPScreen(Transform parent)
	{
		SuggestIAPScreen suggest = Add<SuggestIAPScreen>("Suggest IAP Screen", parent);
		Transform t = suggest.transform;
		t.localPosition = new Vector3(-500f, -500f, 0f);
		suggest._description = Text("Suggest IAP Text", t);
		suggest._description.Text = "Get {quantity} coins for your boosts?";
		suggest._applifierRewarderPanel = Add<ApplifierRewarderPanel>("Applifier Rewarder Panel", t);
		Button("Suggest Yes Button", t, suggest, "userHitYes");
		Button("Suggest No Button", t, suggest, "userHitNo");
		return suggest;
	}

	// ---- prefabs ----

	static GameObject IAPListItemPrefab()
	{
		GameObject root = Obj("IAP List Item");
		root.AddComponent<UIListItemContainer>();
		IAPListItem item = root.AddComponent<IAPListItem>();
		item.purchaseButton = Button("Purchase Button", root.transform, item, "purchaseItem");
		item.priceText = Text("Price Text", root.transform);
		item.miscText = Text("Misc Text", root.transform);
		item.descriptionText = Text("Description Text", root.transform);
		return root;
	}

	static GameObject IAPOfferDialogPrefab()
	{
		IAPOfferDialog dialog = Add<IAPOfferDialog>("IAP Offer Dialog");
		Transform t = dialog.transform;
		dialog._header = Text("Offer Header", t);
		dialog._header.Text = "Happy hour!";
		dialog._discountText = Text("Offer Discount", t);
		dialog._description = Text("Offer Text", t);
		dialog._description.Text = "{n} coins for only {price}";
		dialog._button = Button("Offer Buy Button", t, dialog, "buttonPressed");
		dialog._button.gameObject.AddComponent<MeshRenderer>();
		Button("Offer Close Button", t, dialog, "userClosed");
		return dialog.gameObject;
	}

	static GameObject LivesIAPOfferDialogPrefab()
	{
		LivesIAPOfferDialog dialog = Add<LivesIAPOfferDialog>("Lives IAP Offer Dialog");
		Transform t = dialog.transform;
		dialog.livesTimerText = Text("Lives Offer Timer", t);
		dialog.buttonText = Text("Lives Offer Button Text", Button("Lives Offer Buy Button", t, dialog, "buttonPressed").transform);
		dialog.buttonText.Text = "Buy for {price}";
		Button("Lives Offer Close Button", t, dialog, "userClosed");
		return dialog.gameObject;
	}
}

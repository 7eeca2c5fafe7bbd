using UnityEngine;

/// <summary>The lives panels of "Main Menu" (countdown, purchase, messages) and the message row prefab.</summary>
public static partial class Scenes
{
	static void RegisterLives()
	{
		EngineHost.RegisterPrefab("Menu/LivesMessageCell", LivesMessageCell);
	}

	static void LivesPanels(Transform ui, FlowManager flow, LivesDisplay livesDisplay, LivesStoreManager livesStore)
	{
		// The play screen's messages button and its counter.
		Transform play = livesDisplay.transform.parent;
		livesDisplay.messagesButton = play.Find("Lives Messages Button").gameObject;
		livesDisplay.messagesCounterBG = Obj("Lives Messages Counter", play);
		livesDisplay.messagesCounter = Text("Lives Messages Count", livesDisplay.messagesCounterBG.transform);

		// Countdown: the time to the next life, buy lives, ask friends.
		UIPanel countdownPanel = LivesPanel("Lives Countdown Screen", ui);
		flow.livesCountdownScreenPanel = countdownPanel;
		LivesCountdownMenu countdown = countdownPanel.gameObject.AddComponent<LivesCountdownMenu>();
		countdown.livesDisplay = livesDisplay;
		countdown.lifeTime = Text("Life Time", countdownPanel.transform);
		Button("Countdown Purchase Button", countdownPanel.transform, countdown, "PurchaseLives");
		Button("Countdown Ask Friends Button", countdownPanel.transform, countdown, "FacebookAskFriends");

		// Purchase: one row per lives pack of the config, ask friends.
		UIPanel purchasePanel = LivesPanel("Lives Purchase Screen", ui);
		flow.livesPurchaseScreenPanel = purchasePanel;
		LivesPurchaseMenu purchase = purchasePanel.gameObject.AddComponent<LivesPurchaseMenu>();
		livesStore.livesPurchaseMenu = purchase;
		int packs = RemoteConfig.config.GetList<Properties>("lives_store").Count;
		purchase.purchaseListItems = new IAPListItem[packs];
		for (int i = 0; i < packs; i++)
		{
			IAPListItem item = Add<IAPListItem>("Lives Pack " + (i + 1), purchasePanel.transform);
			item.purchaseButton = Button("Lives Pack " + (i + 1) + " Buy", item.transform, item, "purchaseItem");
			item.priceText = Text("Lives Pack " + (i + 1) + " Price", item.transform);
			item.miscText = Text("Lives Pack " + (i + 1) + " Deal", item.transform);
			item.descriptionText = Text("Lives Pack " + (i + 1) + " Description", item.transform);
			purchase.purchaseListItems[i] = item;
		}
		Button("Purchase Ask Friends Button", purchasePanel.transform, purchase, "FacebookAskFriends");

		// Messages: the list of gifts and requests, the empty text, the 24-hour error, the life icon.
		UIPanel messagesPanel = LivesPanel("Lives Messages Screen", ui);
		flow.livesMessagesScreenPanel = messagesPanel;
		LivesMessagesMenu messages = messagesPanel.gameObject.AddComponent<LivesMessagesMenu>();
		messages.noMessagesText = Text("No Messages Text", messagesPanel.transform);
		messages.noMessagesDisplay = Obj("No Messages", messagesPanel.transform);
		messages.messagesList = Add<UIScrollList>("Messages List", messagesPanel.transform);
		messages.messagesListPrefab = Resources.Load("Menu/LivesMessageCell") as GameObject;
		messages.livesMessage24HourError = Obj("Lives Message 24 Hour Error", messagesPanel.transform);
		Text("24 Hour Error Text", messages.livesMessage24HourError.transform).Text = LocalText.GetLocalizedString("sentlifetoday");
		messages.lifeAddedIcon = Obj("Life Added Icon", messagesPanel.transform);
		messages.lifeAddedTarget = livesDisplay.transform;
	}

	// A lives panel with the "Global/Close" button its menu wires to itself in Awake.
	static UIPanel LivesPanel(string name, Transform parent)
	{
		UIPanel panel = Panel(name, parent);
		Add<UIButton>("Close", Obj("Global", panel.transform).transform).methodToInvoke = "userPressedEscape";
		return panel;
	}

	// One row of the messages list: the accept button and the description.
	static GameObject LivesMessageCell()
	{
		GameObject root = Obj("Lives Message");
		root.AddComponent<UIListItemContainer>();
		LivesMessageListItem item = root.AddComponent<LivesMessageListItem>();
		item.acceptButton = Button("Accept Button", root.transform, item, "Accept");
		item.descriptionText = Text("Message Text", root.transform);
		return root;
	}
}

/*
 * Builds the social parts of the scenes. These are the Etcetera callback receiver, the main menu's
 * social buttons and review prompt, the tournament and facebeg panels, the completion screen's
 * brag screen and share button, and the tournament row prefab. RegisterSocial registers the row
 * builder under the path that TournamentPanel later passes to Resources.Load. Each panel builder
 * stores its panel on FlowManager and fills the fields of the components it adds, so the code
 * reaches every part through those fields.
 */
using UnityEngine;

/// <summary>The social parts: Facebook, Game Center, tell-a-friend, brag, review, the tournament.</summary>
public static partial class Scenes
{
	static void RegisterSocial()
	{
		// This path must match the Resources.Load call in TournamentPanel, which fills
		// soloFBTournamentPrefab from it.
		EngineHost.RegisterPrefab("Menu/SoloTournamentCell", SoloTournamentCell);
	}

	/// <summary>"Loading": the receiver of the native Etcetera callbacks, kept through every scene.</summary>
	static void SocialServices()
	{
		Add<EtceteraBroadcaster>("EtceteraBroadcaster");
	}

	/// <summary>Main menu: the play screen's social buttons, the review prompt and the token extension.</summary>
	static void SocialMenu(Transform play, FlowManager flow)
	{
		MessengerButton("Facebook Button", play);
		MessengerButton("Tell-a-Friend Button", play);
		MessengerButton("GameCenter Button", play);
		// The method is given by name as a string, as UIButton.methodToInvoke takes it, so
		// renaming pushFacebegScreen on FlowManager needs this string changed too.
		Button("Facebeg Button", play, flow, "pushFacebegScreen");

		AskForReview review = Add<AskForReview>("AskForReview");
		review.alwaysAsk = false;
		Add<SuspendResumeManager>("SuspendResumeManager");
	}

	static FacebookTournament TournamentPanel(Transform ui, FlowManager flow, MainMenuManager menu)
	{
		UIPanel tournamentPanel = Panel("Tournament Screen", ui);
		// FlowManager and the FacebookTournament added below hold this same panel.
		flow.tournamentScreenPanel = tournamentPanel;
		Transform t = tournamentPanel.transform;
		FacebookTournament tournament = Add<FacebookTournament>("FacebookTournament", t);
		tournament.fbScreenPanel = tournamentPanel;
		tournament.singleTournamentBuilder = Add<SinglePlayerTournamentListBuilder>("Solo Tournament Users", t);
		tournament.soloFBTournamentPrefab = Resources.Load("Menu/SoloTournamentCell") as GameObject;
		// The solo connect button calls the main menu's onFaceBookButtonPressed, not the
		// tournament, so menu must be the MainMenuManager of the same scene.
		tournament.soloFBConnectButton = Button("Solo Connect Button", t, menu, "onFaceBookButtonPressed");
		tournament.challengeFBButton = MessengerButton("FB Invite Button", t);
		tournament.countdownText = Text("Countdown Text", t);
		tournament.loadingText = Text("Loading Text", t);
		tournament.fbTournamentScrollList = Add<UIScrollList>("Tournament List", t);
		tournament.fbButtonContainer = Obj("Facebook Buttons", t);
		return tournament;
	}

	static void FacebegPanel(Transform ui, FlowManager flow)
	{
		UIPanel facebegPanel = Panel("Facebeg Screen", ui);
		flow.facebegScreenPanel = facebegPanel;
		Add<FacebegManager>("Facebeg Manager", facebegPanel.transform);
		MessengerButton("Facebook", facebegPanel.transform);
	}

	/// <summary>The completion screen's brag screen: channel buttons, photo, flash, logo; and the Facebook share button.</summary>
	static BragScreen BragPanel(Transform completion)
	{
		BragScreen brag = Add<BragScreen>("Brag Screen", completion);
		Transform buttons = Obj("Brag Buttons", brag.transform).transform;
		Button("Brag Facebook Button", buttons, brag, "selectFacebook");
		Button("Brag Twitter Button", buttons, brag, "selectTwitter");
		Button("Brag SMS Button", buttons, brag, "selectSMS");
		brag.screenshotObjectsToHide = new[] { buttons };
		brag.photoLoader = Add<BragPhotoObjectLoader>("Brag Photo", brag.transform);
		brag.photoLoader.gameObject.AddComponent<MeshRenderer>();
		brag.cameraFlash = Add<Pulses>("Camera Flash", brag.transform);
		brag.cameraFlash.colors = new[] { Color.white, Color.clear };
		brag.cameraFlash.childrenSprites = new SpriteRoot[0];
		brag.cameraFlash.childrenText = new SpriteText[0];
		brag.cameraFlash.gameObject.AddComponent<MeshRenderer>();
		brag.logo = Obj("Brag Logo", brag.transform);

		// The share button hangs under the completion screen itself, beside the brag screen rather
		// than inside it, and reaches it through bragScreen.
		FBShareButton share = Add<FBShareButton>("FB Share Button", completion);
		share.bragScreen = brag;
		UIButton button = share.gameObject.AddComponent<UIButton>();
		button.scriptWithMethodToInvoke = share;
		button.methodToInvoke = "OnButtonPressed";
		return brag;
	}

	// A tournament row: name, score, place, badge, picture, and its nudge, stats and request-a-life buttons.
	static GameObject SoloTournamentCell()
	{
		GameObject root = Obj("Tournament Row");
		root.AddComponent<UIListItemContainer>();
		SoloTournamentListItem item = root.AddComponent<SoloTournamentListItem>();
		Transform t = root.transform;
		item.backgroundButton = Add<UIButton>("Row Background", t);
		item.userName = Text("Row Name", t);
		item.scoreText = Text("Row Score", t);
		item.position = Text("Row Position", t);
		item.icon = Obj("Row Picture", t);
		item.icon.AddComponent<MeshRenderer>();
		item.badge = Obj("Row Badge", t);
		item.badge.AddComponent<MeshRenderer>();
		item.stats = Button("Stats Button", t, item, "RequestStats").gameObject;
		// Only the stats and life buttons are kept on the item, as GameObjects; the nudge button
		// is tied to the item by its method name alone.
		Button("Nudge Button", t, item, "AttemptToTaunt");
		item.requestLifeButton = Button("Request Life Button", t, item, "RequestLife").gameObject;
		item.requestLifeButton.AddComponent<MeshRenderer>();
		return root;
	}
}

using UnityEngine;

/// <summary>Ads, analytics senders, the endless-mode survey, the daily coins popup, and the visual and audio helpers on the objects the other builders make.</summary>
public static partial class Scenes
{
	static void RegisterRest()
	{
		EngineHost.RegisterPrefab("Menu/Endless Survey", EndlessSurvey);
	}

	/// <summary>"Loading": the ad controller, kept through every scene, the loading bar and the time-scale keeper.</summary>
	static void RestServices()
	{
		AdController ads = Add<AdController>("AdController");
		ads.iddictionAppID = "YOUR_IDDICTION_APP_ID";
		ads.iddictionAppSecret = "YOUR_IDDICTION_APP_SECRET";

		LoadingBarUpdater bar = Add<LoadingBarUpdater>("Loading Bar");
		bar.progressText = Text("Loading Progress", bar.transform);
		bar.progressBar = bar.gameObject.AddComponent<UIProgressBar>();
		Add<LoadingUpdater>("Loading Updater").target = bar.gameObject;
		Add<SceneTester>("Scene Tester");
	}

	/// <summary>"Main Menu": the camera, the daily coins popup, the survey and its button, "More Games" and the analytics senders.</summary>
	static void RestMainMenu(MainMenuManager menu, Transform play)
	{
		// The screen helpers measure the screen through the main camera (as the "Match" one: 2 pixels a unit).
		Camera cam = Add<Camera>("Main Camera");
		cam.tag = "MainCamera";
		cam.orthographicSize = 240f;

		DailyCoinRewardsPopup daily = Add<DailyCoinRewardsPopup>("Daily Coins Popup");
		daily.hiddenPosition = new Vector3(0f, 2000f, 0f);
		daily.transform.localPosition = daily.hiddenPosition;
		daily.message = Text("Daily Coins Message", daily.transform);
		daily.rewardText = Text("Daily Coins Reward", daily.transform);
		Button("Daily Coins Close Button", daily.transform, daily, "userClosed");
		menu.dailyCoinRewardPopup = daily;

		MMPopupDialogManager dialogs = Add<MMPopupDialogManager>("PopupDialogManager");
		dialogs.endlessAdDialogPrefab = ((GameObject)Resources.Load("Menu/Endless Survey")).GetComponent<MMBooleanDialog>();
		menu.popupDialogManager = dialogs;
		Button("Endless Survey Button", play, menu, "endlessSurveyButtonPressed");

		MessengerButton("More Games Button", play);

		// Analytics: the funnel on the menu's start (the first launch, then the second) and the help button's click.
		AnalyticsSender funnel = play.gameObject.AddComponent<AnalyticsSender>();
		funnel.category1 = "FTUE_Funnel";
		funnel.category2 = "Play1";
		funnel.eventName = "main_menu";
		play.gameObject.AddComponent<Analytics2Sender>().eventName = "main_menu";
		UIButton help = Add<UIButton>("Help Button", play);
		UIAnalyticsSender helpClick = help.gameObject.AddComponent<UIAnalyticsSender>();
		helpClick.category2 = "main_menu";
		helpClick.eventName = "help";
		helpClick.eventTrigger = EventTrigger.OnClick;
		help.scriptWithMethodToInvoke = helpClick;
		help.methodToInvoke = "OnButtonClick";

		// The close button is the popup's full-screen backdrop.
		daily.transform.Find("Daily Coins Close Button").gameObject.AddComponent<UIScreenSize>();
		Add<GamesPlayed>("Games Played", play).gameObject.AddComponent<SpriteText>();
		MascotManager mascot = Add<MascotManager>("Mascot", play);
		mascot.mascotHolder = mascot.gameObject;
		mascot.poses = new[] { Add<UIButton>("Mascot Pose 1", mascot.transform), Add<UIButton>("Mascot Pose 2", mascot.transform) };
		PlayAudio ambience = play.gameObject.AddComponent<PlayAudio>();
		ambience.audioName = "main_menu_ambience";
		ambience.interval = 8f;
	}

	/// <summary>"Main Menu", once built: the visual and audio helpers on the objects it made.</summary>
	static void RestMenuHelpers()
	{
		GameObject.Find("Rainbow").AddComponent<Rotates>().rate = new Vector3(0f, 0f, 20f);
		Bounces bounce = GameObject.Find("Play Button").AddComponent<Bounces>();
		bounce.bounceOnStart = true;
		bounce.translation = new Vector3(0f, 10f, 0f);
		Wobbles wobble = GameObject.Find("Tutorial Button").AddComponent<Wobbles>();
		wobble.wobblesOnStart = true;
		wobble.scale = new Vector3(1.1f, 1.1f, 1f);
		GameObject.Find("Store Button").AddComponent<Blinks>().blinkOnStart = true;
		Pulses pulse = GameObject.Find("Lives Text").AddComponent<Pulses>();
		pulse.pulseOnStart = true;
		pulse.colors = new[] { Color.white, Color.yellow };
		pulse.childrenSprites = new SpriteRoot[0];
		pulse.childrenText = new SpriteText[0];
		GameObject.Find("Fade").AddComponent<Ripples>();
		GameObject.Find("Lives Display").AddComponent<UIScreenPosition>().position = UIScreenPositions.TopLeft;
		// Game Center is not on this platform; the advanced tutorial shows from the third game.
		UIPlatformModifier gameCenter = GameObject.Find("GameCenterButton").AddComponent<UIPlatformModifier>();
		gameCenter.targetPlatform = DevicePlatform.ANDROID;
		gameCenter.hide = true;
		UIMatchCountModifier advanced = GameObject.Find("Advanced Tutorial Button").AddComponent<UIMatchCountModifier>();
		advanced.playCountTrigger = 3;
		advanced.playCountConfigSection = advanced.playCountConfigProperty = string.Empty;
		advanced.onTriggerAction = UIMatchCountModifier.Action.Show;

		ApplifierRewarderPanel video = GameObject.Find("Applifier Rewarder Panel").GetComponent<ApplifierRewarderPanel>();
		Button("Video Ad Button", video.transform, video, "userPressedVideoButton");

		// The coins prize plays its sprite sheet when awarded.
		BonusItem coins = GameObject.Find("Coins Prize").GetComponent<BonusItem>();
		GameObject sheetObject = Obj("Coins Sheet", coins.transform);
		sheetObject.AddComponent<MeshRenderer>().material.mainTexture = new Texture2D(64, 64, TextureFormat.ARGB32, false);
		SpriteSheet sheet = sheetObject.AddComponent<SpriteSheet>();
		sheet.framePixelWidth = sheet.framePixelHeight = 16f;
		sheet.animations = new[] { new SpriteSheet.AnimationDetails() };
		sheet.frames = new SpriteSheet.FrameDetails[0];
		BonusItem.AnimationToPlay spin = new BonusItem.AnimationToPlay();
		spin.spriteSheet = sheet;
		coins.animationsToPlay = new[] { spin };

		Transform options = GameObject.Find("Options Screen").transform;
		UIButton sound = Add<UIButton>("Sound Test Button", options);
		sound.scriptWithMethodToInvoke = sound.gameObject.AddComponent<UIButtonNoise>();
		sound.methodToInvoke = "OnButtonClick";
	}

	/// <summary>"Match", once built: the camera fit, effects, the round's game event and the uber boost test screen.</summary>
	static void RestMatch()
	{
		GameObject.Find("Main Camera").AddComponent<CameraAutoSizer>();

		GameObject glow = GameObject.Find("Time Low Glow");
		glow.AddComponent<MeshRenderer>().sharedMaterials = new[] { new Material((Shader)null) };
		glow.AddComponent<Gradient>().colors = new[] { Color.red, Color.clear };
		glow.AddComponent<Sways>();
		PlatformShaderModifier tint = glow.AddComponent<PlatformShaderModifier>();
		tint.targetPlatform = DevicePlatform.ANDROID;
		tint.setColor = true;
		tint.newColor = new Color(1f, 0.3f, 0.3f, 1f);

		// The round's game event, sent as its HUD starts.
		AnalyticsGameSender roundEvent = GameObject.Find("Game GUI").AddComponent<AnalyticsGameSender>();
		roundEvent.eventName = "match";
		roundEvent.eventTrigger = EventTrigger.OnStart;

		Lightning lightning = GameObject.Find("Fever Particles Upper").AddComponent<Lightning>();
		lightning.gameObject.AddComponent<ParticleEmitter>();
		lightning.target = GameObject.Find("Fever Particles").transform;
		lightning.zigs = 10;
		lightning.colors = new[] { Color.white, Color.yellow };

		// Templates are kept between loads: the helpers go on them once.
		GameObject effect = (GameObject)Resources.Load("Match/Effect");
		if (effect.GetComponent<Explodes>() == null)
		{
			Explodes explodes = effect.AddComponent<Explodes>();
			explodes.autodestructSeconds = 0f;
			GameObject sparks = Obj("Sparks", effect.transform);
			sparks.AddComponent<ParticleSystem>();
			explodes.explosionParticles = sparks.AddComponent<OneUseParticlesAutodestructPoolable>();
			((GameObject)Resources.Load("Match/FloatingText")).AddComponent<Moves>().velocity = new Vector3(0f, 20f, 0f);
			((GameObject)Resources.Load("Match/ScoreText")).AddComponent<Translates>().velocity = new Vector3(0f, 10f, 0f);
			// The tiles' faces: one frame for each sequence the tiles ask for.
			foreach (TileType type in System.Enum.GetValues(typeof(TileType)))
			{
				GameObject prefab = Resources.Load("Match/Tiles/" + type) as GameObject;
				if (prefab == null)
					continue;
				GameObject face = Obj("Face", prefab.transform);
				face.AddComponent<MeshRenderer>();
				DecalAnimatorSequenceSet set = face.AddComponent<DecalAnimatorSequenceSet>();
				set.sequences = new DecalAnimatorSequence[4];
				string[] names = { "Blinks", "Chuckles", "Grins", "Ooos" };
				for (int i = 0; i < names.Length; i++)
				{
					set.sequences[i] = new DecalAnimatorSequence();
					set.sequences[i].name = names[i];
					set.sequences[i].textures = new[] { new Texture2D(1, 1, TextureFormat.ARGB32, false) };
				}
				DecalAnimator decal = face.AddComponent<DecalAnimator>();
				decal.sequenceSet = set;
				prefab.GetComponent<Tile>().decalAnimator = decal;
			}
		}
		Add<PooledPreloader>("Pooled Preloader").preloadObjects = new[] { effect };

		UberBoostTestScreen uber = Add<UberBoostTestScreen>("Uber Boost Test Screen");
		Button("Rainbow Chains Test Button", uber.transform, uber, "userHitRainbowChains");
		Button("Mega Bomb Test Button", uber.transform, uber, "userHitMegaBomb");
		Button("Fire Fruit Test Button", uber.transform, uber, "userHitFireFruit");
	}

	static GameObject EndlessSurvey()
	{
		MMBooleanDialog dialog = Add<MMBooleanDialog>("Endless Survey");
		dialog.dialogName = "endless_mode";
		dialog.dialogCategory = "endless_survey";
		Button("Survey Yes Button", dialog.transform, dialog, "userSelectedYesButton");
		Button("Survey No Button", dialog.transform, dialog, "userSelectedNoButton");
		Button("Survey Close Button", dialog.transform, dialog, "userSelectedXButton");
		return dialog.gameObject;
	}
}

/*
 * Builds the "Match" scene in code and supplies the prefabs it loads through Resources.Load.
 * RegisterMatch registers the scene builder and the prefab factories; MatchParts.RegisterPrefabs
 * fills the tile type list that TilePrefabs later turns into the generator's prefab array, so
 * registration has to run before a round is built. Match makes the camera, the board with its
 * generator and decks, the HUD, three boost slots and the pause panel, then hands the pause panel
 * and back-key listener to the missions builder and finishes with the effects and the helpers that
 * look objects up by name. Buttons reach the Spectrum component and the dialogs through method
 * names held as strings.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>The "Match" scene: the board, the HUD and the panels of a round.</summary>
public static partial class Scenes
{
	static void RegisterMatch()
	{
		// The rules object is registered as a prefab, built on load like the tiles, not as part of
		// the scene.
		EngineHost.RegisterScene("Match", Match);
		EngineHost.RegisterPrefab("Rules/GlobalRules", MatchParts.GlobalRules);
		// This also refills tileTypes, which TilePrefabs reads each time a round is built.
		MatchParts.RegisterPrefabs();
	}

	/// <summary>
	/// Camera, the Spectrum board with its generator, the HUD (score, timer, streak stripes and
	/// frenzy bar, effects), the boost slots, and the pause panel with its confirmation dialog.
	/// </summary>
	static void Match()
	{
		Camera cam = new GameObject("Main Camera").AddComponent<Camera>();
		cam.tag = "MainCamera";
		// 2 screen pixels a world unit: the 8x10 board of 38-unit tiles covers 608x760 pixels.
		cam.orthographicSize = 240f;
		// Set back along negative z so the board at z 0 lies in front of the camera.
		cam.transform.position = new Vector3(0f, 0f, -500f);

		GameObject board = new GameObject("Spectrum");
		Spectrum game = board.AddComponent<Spectrum>();
		// GetComponent, not AddComponent: the next line relies on a TileGrid already being on the
		// board once Spectrum is added.
		TileGrid grid = board.GetComponent<TileGrid>();
		grid.defaultGeometry = MatchParts.Geometry();
		// Geometry is called twice, so each field gets its own object with the same values.
		grid.tabletGeometry = MatchParts.Geometry();

		BoardGenerator generator = board.AddComponent<BoardGenerator>();
		generator.tilePrefabs = MatchParts.TilePrefabs();
		generator.levels = MatchParts.Levels();
		game.boardGenerator = generator;
		// One Match/Effect prefab serves the upgrade and slowdown effects here and the flame
		// tiles' burst as well.
		game.floatingTextPrefab = (GameObject)Resources.Load("Match/FloatingText");
		game.tileUpgradePrefab = (GameObject)Resources.Load("Match/Effect");
		game.slowdownEffectPrefab = (GameObject)Resources.Load("Match/Effect");
		game.firstTutorialStep = (GameObject)Resources.Load("Tutorial/Tutorial");
		// Runs after the generator is set; it adds a bot only in the multiplayer modes.
		MatchBot(board);

		// HUD
		GameObject gui = new GameObject("Game GUI");
		game.gameGUIContainer = gui;
		game.topPanel = MatchParts.Child(gui, "Top Panel");
		game.livesTopPanel = MatchParts.Child(gui, "Lives Top Panel");
		MatchParts.Child(game.livesTopPanel, "Lives Player Score").AddComponent<SpriteText>();
		game.timerText = MatchParts.Child(game.livesTopPanel, "Timer").AddComponent<SpriteText>();
		game._timerProgress = MatchParts.Child(game.livesTopPanel, "Timer Progress").AddComponent<UIProgressBar>();
		game._scoreTextContainer = MatchParts.Child(gui, "Score Text Container");
		game._timeUpText = MatchParts.Child(gui, "Time Up");
		game._timeUpText.AddComponent<Animation>();
		game._timeUpText.AddComponent<SpriteText>().Text = "TIME UP";
		game._timeUpText.SetActive(false);
		game.timeLowGlow = MatchParts.Child(gui, "Time Low Glow");
		game.timeLowGlow.AddComponent<Animation>();

		StripesController stripes = MatchParts.Child(gui, "Stripes").AddComponent<StripesController>();
		// Ten stripes; the step i/9 spans them, so stripe 0 is pure yellow, stripe 9 pure red, and
		// stripe 3 lies a third of the way.
		stripes.stripes = new StripeController[10];
		for (int i = 0; i < stripes.stripes.Length; i++)
		{
			GameObject stripe = MatchParts.Child(stripes.gameObject, "Stripe " + i);
			stripe.AddComponent<PackedSprite>();
			stripes.stripes[i] = stripe.AddComponent<StripeController>();
			// lit from yellow to red along the streak (fever mode passes the colours on), grey when off
			stripes.stripes[i].onColor = Color.Lerp(Color.yellow, Color.red, i / 9f);
			stripes.stripes[i].offColor = Color.gray;
		}
		// Linked in a second pass, once every stripe exists; the modulo makes stripe 9 point back
		// to stripe 0, closing a ring of 10.
		for (int i = 0; i < stripes.stripes.Length; i++)
			stripes.stripes[i].nextStripe = stripes.stripes[(i + 1) % stripes.stripes.Length];
		game.stripes = stripes;
		game.stripesAnimation = stripes.gameObject.AddComponent<Animation>();
		game.frenzyBar = MatchParts.Child(gui, "Frenzy Bar").AddComponent<FrenzyBar>();
		game.frenzyBar.bar = game.frenzyBar.gameObject.AddComponent<UIProgressBar>();

		game.feverModeParticles = MatchParts.Child(gui, "Fever Particles").AddComponent<ParticleSystem>();
		game.feverModeParticlesUpper = MatchParts.Child(gui, "Fever Particles Upper").AddComponent<ParticleSystem>();
		game.freezeParticles = MatchParts.Child(gui, "Freeze Particles").AddComponent<ParticleSystem>();
		game.achievementParticles = MatchParts.Child(gui, "Achievement Particles").AddComponent<ParticleSystem>();

		// Three slots; each button calls fireBoostSlot0, fireBoostSlot1 or fireBoostSlot2 on the
		// game by name, so the count and the names go together.
		game.livesActiveBoostSlots = new ActiveBoostSlot[3];
		for (int i = 0; i < game.livesActiveBoostSlots.Length; i++)
		{
			GameObject slot = MatchParts.Child(game.livesTopPanel, "Boost Slot " + i);
			game.livesActiveBoostSlots[i] = slot.AddComponent<ActiveBoostSlot>();
			game.livesActiveBoostSlots[i].button = MatchParts.Button(slot, game, "fireBoostSlot" + i);
		}

		// The pause panel, with the confirmation dialog for restart and quit.
		UIPanelManager panels = new GameObject("Game Panels").AddComponent<UIPanelManager>();
		panels.gameObject.AddComponent<SuspendResumeManager>().panelManager = panels;
		GameObject pausePanel = MatchParts.Child(panels.gameObject, "Pause Panel");
		UIPanel pause = pausePanel.AddComponent<UIPanel>();
		// Off centre, as a dismissed panel stands; brought in, it slides to the centre.
		pausePanel.transform.localPosition = new Vector3(1000f, 0f, 0f);
		// Resume dismisses the panel through the panel manager assigned further down, together
		// with the pause button.
		UIBtnChangePanel resume = MatchParts.PanelButton(pausePanel, "Resume", UIBtnChangePanel.ChangeType.Dismiss, game, "OnResumePressed");
		MatchParts.Button(MatchParts.Child(pausePanel, "Restart"), game, "restartButtonPressed");
		MatchParts.Button(MatchParts.Child(pausePanel, "Quit"), game, "quitButtonPressed");
		GameObject dialogObject = MatchParts.Child(pausePanel, "Confirmation Dialog");
		ConfirmationDialog dialog = dialogObject.AddComponent<ConfirmationDialog>();
		// hiddenZ is read from the freshly added component, so the dialog starts at that field's
		// initial depth, out of sight.
		dialogObject.transform.localPosition = new Vector3(0f, 0f, dialog.hiddenZ);
		MatchParts.Button(MatchParts.Child(dialogObject, "Yes"), dialog, "userPressedOK");
		MatchParts.Button(MatchParts.Child(dialogObject, "No"), dialog, "hide");
		game.confirmationDialog = dialog;
		// Deactivated only after its buttons and dialog are built under it, so all of them exist
		// while the panel is off.
		pausePanel.SetActive(false);

		UIBtnChangePanel pauseButton = MatchParts.PanelButton(game.livesTopPanel, "Pause", UIBtnChangePanel.ChangeType.BringIn, game, "OnPausePressed");
		// Both change buttons must share this manager, since each finds the panel by the name
		// PanelButton gives it.
		pauseButton.panelManager = resume.panelManager = panels;
		UIPanelButtonEventListener backKey = new GameObject("Back Key").AddComponent<UIPanelButtonEventListener>();
		backKey.panel = pause;
		backKey.dialog = dialog;
		backKey.pauseButton = pauseButton;
		backKey.closeButton = resume;
		// Order matters: missions need the pause panel and the back key, and RestMatch finds the
		// objects made above by name, so these calls come last.
		MatchMissions(game, pausePanel, backKey);
		BoostEffects();
		RestMatch();
	}
}

/// <summary>The parts and prefabs of the "Match" scene.</summary>
static class MatchParts
{
	// The tile prefabs: type, component, colour (white tiles join any chain).
	static readonly Color Orange = new Color(1f, 0.5f, 0f, 1f);
	/// <summary>
	/// Used only for the Block tile.
	/// </summary>
	static readonly Color Grey = new Color(0.5f, 0.5f, 0.5f, 1f);

	public static void RegisterPrefabs()
	{
		// Cleared first so that registering again does not list each type twice and double the
		// prefab array.
		tileTypes.Clear();
		Tile(TileType.Red, go => go.AddComponent<StandardTile>(), Color.red);
		Tile(TileType.Orange, go => go.AddComponent<StandardFlameTile>(), Orange);
		Tile(TileType.Yellow, go => go.AddComponent<StandardTile>(), Color.yellow);
		Tile(TileType.Green, go => go.AddComponent<StandardTile>(), Color.green);
		Tile(TileType.Blue, go => go.AddComponent<StandardTile>(), Color.blue);
		Tile(TileType.Magenta, go => go.AddComponent<StandardTile>(), Color.magenta);
		Tile(TileType.ExtraTime, go => go.AddComponent<TimeTile>(), Color.white);
		Tile(TileType.SlowTime, go => go.AddComponent<SlowTimeTile>(), Color.white);
		Tile(TileType.Multiplier, go => go.AddComponent<MultiplierTile>(), Color.white);
		Tile(TileType.BOMB_ALL_HORIZONTAL, go => go.AddComponent<DestroyTile>(), Color.white, DestroyTileType.Row);
		Tile(TileType.DestroyRow, go => go.AddComponent<DestroyTile>(), Color.white, DestroyTileType.Row);
		Tile(TileType.DestroyColumn, go => go.AddComponent<DestroyTile>(), Color.white, DestroyTileType.Column);
		Tile(TileType.DestroyNeighbors, go => go.AddComponent<DestroyTile>(), Color.white, DestroyTileType.Neighbors);
		Tile(TileType.DestroyFourWay, go => go.AddComponent<DestroyTile>(), Color.white, DestroyTileType.FourWay);
		Tile(TileType.BOMB_ALL_VERTICAL, go => go.AddComponent<DestroyTile>(), Color.white, DestroyTileType.Column);
		Tile(TileType.UberBomb, go => go.AddComponent<MegaBombTile>(), Color.white);
		Tile(TileType.Prism, go => go.AddComponent<PrismTile>(), Color.white);
		Tile(TileType.Coin, go => go.AddComponent<CoinTile>(), Color.white);
		Tile(TileType.Block, go => go.AddComponent<BlockTile>(), Grey);

		EngineHost.RegisterPrefab("Match/Effect", () => Effect("Effect"));
		EngineHost.RegisterPrefab("Match/Highlight", () => Sprite<PackedSprite>("Highlight"));
		EngineHost.RegisterPrefab("Match/Targeted", () => Sprite<PackedSprite>("Targeted"));
		EngineHost.RegisterPrefab("Match/FloatingText", () => FadingText("Floating Text", 1f));
		EngineHost.RegisterPrefab("Match/ScoreText", () => FadingText("Bonus Text", 2f));
	}

	static readonly List<TileType> tileTypes = new List<TileType>();

	/// <summary>
	/// Records the type in tileTypes and registers a factory under Match/Tiles/ plus the type; the
	/// factory closes over type, colour and destroyType, and destroyType is applied only when the
	/// component turns out to be a DestroyTile.
	/// </summary>
	static void Tile(TileType type, System.Func<GameObject, Tile> component, Color color, DestroyTileType destroyType = DestroyTileType.Neighbors)
	{
		tileTypes.Add(type);
		EngineHost.RegisterPrefab("Match/Tiles/" + type, () =>
		{
			GameObject go = new GameObject("Tile " + type);
			Tile tile = component(go);
			tile.type = type;
			tile.color = color;
			DestroyTile bomb = tile as DestroyTile;
			if (bomb != null)
				bomb.destroyType = destroyType;
			StandardFlameTile flame = tile as StandardFlameTile;
			if (flame != null)
			{
				// Flame tiles also get a child particle system for their flames and the shared
				// effect prefab for their burst.
				flame.passiveFlames = Child(go, "Flames").AddComponent<ParticleSystem>();
				flame.specialBurstPrefab = (GameObject)Resources.Load("Match/Effect");
			}
			return go;
		});
	}

	/// <summary>
	/// Loads one prefab per recorded type in the order of the Tile calls; with RegisterPrefabs not
	/// yet run the array is empty.
	/// </summary>
	public static GameObject[] TilePrefabs()
	{
		List<GameObject> prefabs = new List<GameObject>();
		foreach (TileType type in tileTypes)
			prefabs.Add((GameObject)Resources.Load("Match/Tiles/" + type));
		return prefabs.ToArray();
	}

	/// <summary>
	/// The decks: fruit with a few white bonus tiles and a block; deeper levels add bombs.
	/// </summary>
	public static BoardGenerator.Batch[] Levels()
	{
		// Three decks, each holding 14 tiles of every colour plus its extras; later decks add
		// bombs and a second Block.
		return new[]
		{
			Batch(14, TileType.ExtraTime, TileType.ExtraTime, TileType.Multiplier, TileType.Prism, TileType.Coin, TileType.Block),
			Batch(14, TileType.ExtraTime, TileType.ExtraTime, TileType.Multiplier, TileType.Prism, TileType.Coin,
				TileType.DestroyNeighbors, TileType.DestroyRow, TileType.DestroyColumn, TileType.Block),
			Batch(14, TileType.ExtraTime, TileType.Multiplier, TileType.Prism, TileType.Coin, TileType.DestroyNeighbors,
				TileType.DestroyRow, TileType.DestroyColumn, TileType.DestroyFourWay, TileType.BOMB_ALL_HORIZONTAL,
				TileType.BOMB_ALL_VERTICAL, TileType.Block, TileType.Block),
		};
	}

	static BoardGenerator.Batch Batch(int eachColour, params TileType[] extras)
	{
		List<TileType> tiles = new List<TileType>();
		// Walks the enum by value from Red to Magenta, so every TileType declared between them
		// counts as a colour; with the six colours registered above, a batch holds 84 coloured
		// tiles and the first deck 84 + 6 = 90.
		for (TileType colour = TileType.Red; colour <= TileType.Magenta; colour++)
			for (int i = 0; i < eachColour; i++)
				tiles.Add(colour);
		tiles.AddRange(extras);
		return new BoardGenerator.Batch { tiles = tiles.ToArray() };
	}

	public static TileGridGeometry Geometry()
	{
		// An 8 by 10 grid at 38 units a step, hit within 17 units of a tile's centre, shifted 20
		// units down.
		return new TileGridGeometry
		{
			dimensions = new Coord(8, 10),
			spacing = new Vector2(38f, 38f),
			tileHitRadius = 17f,
			boardOffset = new Vector3(0f, -20f, 0f),
		};
	}

	public static GameObject GlobalRules()
	{
		GameObject go = new GameObject("GlobalRules");
		SpectrumGlobalRules rules = go.AddComponent<SpectrumGlobalRules>();
		rules.boosts = Scenes.BoostDefinitions();
		rules.livesBasedExtraBoosts = new Boost[0];
		rules.depthScoreCurve = new Curve { points = new float[] { 1000f, 3000f, 6000f }, growth = 5000f };
		rules.tileHighlightPrefab = (GameObject)Resources.Load("Match/Highlight");
		rules.tileTargetedPrefab = (GameObject)Resources.Load("Match/Targeted");
		rules.scoreTextPrefab = (GameObject)Resources.Load("Match/ScoreText");
		rules.lineMaterial = (Material)Resources.Load("Match/Line", typeof(Material));
		return go;
	}

	static GameObject Effect(string name)
	{
		GameObject go = new GameObject(name);
		go.AddComponent<ParticleSystem>();
		// Each effect removes itself after one second.
		go.AddComponent<TimedPooledAutoDestruct>().lifeTime = 1f;
		return go;
	}

	static GameObject Sprite<T>(string name) where T : Component
	{
		GameObject go = new GameObject(name);
		go.AddComponent<T>();
		return go;
	}

	static GameObject FadingText(string name, float duration)
	{
		GameObject go = new GameObject(name);
		go.AddComponent<SpriteText>();
		// Fades as soon as it starts, over the given seconds: 1 for floating text, 2 for bonus
		// text.
		FadesOut fade = go.AddComponent<FadesOut>();
		fade.fadeOnStart = true;
		fade.poolable = true;
		fade.duration = duration;
		return go;
	}

	public static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		// Parenting keeps the world position, so the local position is zeroed after it to put the
		// child on its parent's origin.
		go.transform.parent = parent.transform;
		go.transform.localPosition = Vector3.zero;
		return go;
	}

	public static UIButton Button(GameObject go, MonoBehaviour target, string method)
	{
		UIButton button = go.AddComponent<UIButton>();
		button.scriptWithMethodToInvoke = target;
		button.methodToInvoke = method;
		return button;
	}

	public static UIBtnChangePanel PanelButton(GameObject parent, string name, UIBtnChangePanel.ChangeType change, MonoBehaviour target, string method)
	{
		UIBtnChangePanel button = Child(parent, name).AddComponent<UIBtnChangePanel>();
		button.changeType = change;
		// Every panel button names "Pause Panel", which must match the child Match creates.
		button.panel = "Pause Panel";
		button.scriptWithMethodToInvoke = target;
		button.methodToInvoke = method;
		return button;
	}
}

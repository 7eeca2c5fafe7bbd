using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Plays Unity's part: loads a scene through the registered builders, runs frames,
/// delivers the input of each command and prints the screen.
/// </summary>
public class GameHost
{
	public const int FramesPerSecond = 30;
	public const string FirstScene = "Preloader";

	readonly TextWriter _out;
	bool _startedUp;

	public GameHost(string dataPath, int seed, TextWriter output = null)
	{
		// synchronized: the game-server stand-in logs from its own thread
		_out = TextWriter.Synchronized(output ?? Console.Out);
		EngineHost.Output = _out;
		EngineHost.Reset(dataPath, seed);
		Scenes.Register();
		// the game-server stand-in, at the address in the settings (already listening: kept)
		GameServer.Start(AppSettings.Instance.ApiHostUrl);
	}

	public void Start(string scene)
	{
		// A scene named on its own first gets what the first scene and "Loading" leave behind: the
		// strings, and the services of "Loading", started (Loading itself, which would go on to the
		// menu, is kept from starting; what does not last goes with the named scene's load).
		if (!_startedUp && scene != null && scene != FirstScene)
		{
			TextAsset strings = Resources.Load("Strings", typeof(TextAsset)) as TextAsset;
			Translations.read(ref strings);
			Application.LoadLevelAdditiveAsync("Loading");
			EngineHost.Frame();
			((Loading)UnityEngine.Object.FindObjectOfType(typeof(Loading))).enabled = false;
			EngineHost.Frame();
			// a round is loaded by a menu, which says the user is in the game
			if (scene == "Match")
				ApplicationState.currentUserLocationInApplication = userAppLocation.kUserIn_Game;
		}
		_startedUp = true;
		EngineHost.LoadScene(scene ?? FirstScene);
		EngineHost.Frame();
	}

	public bool Finished { get { return EngineHost.QuitRequested; } }

	public void RunFrames(int count)
	{
		for (int i = 0; i < count && !Finished; i++)
			EngineHost.Frame();
	}

	/// <summary>Runs commands, one a line, until quit or the end of the input.</summary>
	public void Run(TextReader input)
	{
		string line;
		while (!Finished && (line = input.ReadLine()) != null)
			Execute(line);
	}

	public void Execute(string line)
	{
		string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#"))
			return;
		switch (words[0])
		{
		case "wait":
			RunFrames((int)Math.Round(Number(words[1]) * FramesPerSecond));
			break;
		case "tap":
			Drag(new[] { new Vector2(Number(words[1]), Number(words[2])) });
			break;
		case "drag":
			var points = new List<Vector2>();
			for (int i = 1; i + 1 < words.Length; i += 2)
				points.Add(new Vector2(Number(words[i]), Number(words[i + 1])));
			Drag(points);
			break;
		case "press":
			Control(words, (shown, text) =>
			{
				int n = 1;
				return (text == "" || int.TryParse(text, out n)) && n >= 1 && n <= shown.Count && EZGUIHost.Press(shown[n - 1]);
			});
			break;
		case "type":
			Control(words, (shown, text) => EZGUIHost.Type(shown[0], text));
			break;
		case "key":
			EngineHost.SetKeyDown(words[1]);
			RunFrames(1);
			break;
		case "pause":
		case "resume":
			foreach (GameObject go in EngineHost.SceneObjects().Where(o => o != null && o.transform.parent == null).ToList())
				go.BroadcastMessage("OnApplicationPause", words[0] == "pause", SendMessageOptions.DontRequireReceiver);
			RunFrames(1);
			break;
		case "show":
			Show();
			break;
		case "quit":
			EngineHost.Quit();
			break;
		default:
			_out.WriteLine("unknown command: " + words[0]);
			break;
		}
	}

	// NAME may hold spaces ("Play Button"): the longest run of words naming an object on screen is
	// the name, the words after it the text (for press, a number picking one of the objects of
	// that name on screen, 1 the first).
	void Control(string[] words, Func<List<GameObject>, string, bool> act)
	{
		List<GameObject> shown = null;
		int n = words.Length - 1;
		while (n > 0 && (shown = Shown(string.Join(" ", words, 1, n))).Count == 0)
			n--;
		if (shown == null || shown.Count == 0 || !act(shown, string.Join(" ", words.Skip(1 + n))))
			_out.WriteLine("no control named " + string.Join(" ", words.Skip(1)));
		RunFrames(1);
	}

	// The active objects of that name (or path, as GameObject.Find takes it) inside the main
	// camera's view (all of them with no camera).
	static List<GameObject> Shown(string name)
	{
		return Shown(go => Named(go.transform, name));
	}

	// The active objects inside the camera's view that match.
	static List<GameObject> Shown(Func<GameObject, bool> match)
	{
		return EngineHost.SceneObjects().Where(go => go != null && go.activeInHierarchy && match(go) && InView(go)).ToList();
	}

	static bool InView(GameObject go)
	{
		Camera cam = Camera.main;
		if (cam == null)
			return true;
		Vector3 p = cam.WorldToScreenPoint(go.transform.position);
		return p.x >= 0f && p.x <= Screen.width && p.y >= 0f && p.y <= Screen.height;
	}

	static bool Named(Transform t, string path)
	{
		int slash = path.LastIndexOf('/');
		return t != null && t.name == path.Substring(slash + 1) && (slash < 0 || Named(t.parent, path.Substring(0, slash)));
	}

	void Drag(IList<Vector2> points)
	{
		EngineHost.SetPointer(points[0].x, points[0].y, true);
		RunFrames(2);
		for (int i = 1; i < points.Count; i++)
		{
			const int steps = 3;
			for (int s = 1; s <= steps; s++)
			{
				Vector2 a = points[i - 1], b = points[i];
				float t = s / (float)steps;
				EngineHost.SetPointer(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, true);
				RunFrames(1);
			}
		}
		Vector2 last = points[points.Count - 1];
		EngineHost.SetPointer(last.x, last.y, false);
		RunFrames(2);
	}

	/// <summary>Prints the loaded scene, the top panel, every text in view and the board.</summary>
	public void Show()
	{
		_out.WriteLine("== scene: " + EngineHost.LoadedScene);
		// the panel brought in, else the one standing in view (as a round's end leaves the completion panel)
		string top = EZGUIHost.TopPanel() ?? Shown(go => go.GetComponent<UIPanelBase>() != null).Select(go => go.name).FirstOrDefault();
		_out.WriteLine("== panel: " + (top ?? "-"));
		foreach (SpriteText text in EZGUIHost.VisibleTexts().Where(t => InView(t.gameObject)))
			_out.WriteLine("text " + text.gameObject.name + ": " + text.Text.Replace("\n", "\\n"));
		foreach (Tile tile in EngineHost.SceneObjects().Where(o => o != null && o.activeInHierarchy).Select(o => o.GetComponent<Tile>()).Where(t => t != null))
		{
			Vector3 p = tile.screenPosition;
			_out.WriteLine(string.Format(CultureInfo.InvariantCulture, "tile {0} {1:0} {2:0}", tile.type, p.x, p.y));
		}
		_out.WriteLine("== end");
	}

	static float Number(string word)
	{
		return float.Parse(word, CultureInfo.InvariantCulture);
	}
}

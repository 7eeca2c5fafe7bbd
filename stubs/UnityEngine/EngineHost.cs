// Stand-in for Unity's UnityEngine API: EngineHost, the entry points through which the host program plays Unity's part
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class EngineHost
	{
		// Debug.Log target
		public static TextWriter Output = Console.Out;

		public static bool QuitRequested { get { return Engine.quitRequested; } }

		// same as Application.loadedLevelName
		public static string LoadedScene { get { return Engine.loadedLevel; } }

		public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");

		// destroy everything, clear scene/prefab registries, clear input, Time to 0, seed Random,
		// set persistentDataPath (created), load PlayerPrefs.json, QuitRequested = false
		public static void Reset(string dataPath, int seed)
		{
			Engine.Reset(seed);
			Engine.dataPath = Path.GetFullPath(dataPath);
			Directory.CreateDirectory(Engine.dataPath);
			PlayerPrefs.Load();
		}

		public static void RegisterScene(string name, Action build) { Engine.s_scenes[name] = build; }

		public static void RegisterPrefab(string path, Func<GameObject> build)
		{
			path = path.Replace('\\', '/').Trim('/');
			Engine.s_prefabBuilders[path] = build;
			Engine.s_prefabs.Remove(path);
		}

		// = Application.LoadLevel (queued; happens at the end of the next Frame())
		public static void LoadScene(string name) { Application.LoadLevel(name); }

		// one frame: Start, Update, Invoke, coroutines, LateUpdate, end-of-frame destroys and scene loads;
		// then Time advances and one-frame input is cleared
		public static void Frame() { Engine.RunFrame(); }

		// every live, non-template GameObject (active or not)
		public static IEnumerable<GameObject> SceneObjects() { return Engine.SceneObjects(); }

		// screen pixels (origin bottom-left); button 0 and its down/up edges for this frame
		public static void SetPointer(float x, float y, bool down) { Input.SetPointer(x, y, down); }

		// Input.GetKeyDown(name) / GetKeyDown(KeyCode) true for the next frame; "escape" == KeyCode.Escape
		public static void SetKeyDown(string name) { Input.SetKeyDown(name); }

		// = Application.Quit()
		public static void Quit() { Application.Quit(); }
	}
}

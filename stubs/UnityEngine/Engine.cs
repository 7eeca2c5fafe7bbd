// Stand-in for Unity's UnityEngine API: the engine's internal runtime (object registry, lifecycle messages, frame loop, coroutines, Invoke, destroys, scene loads)
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Engine
	{
		/// <summary>
		/// Each frame moves the clock by this fixed step times timeScale. In Unity deltaTime is the
		/// measured frame time.
		/// </summary>
		internal const float FrameStep = 1f / 30f;
		const double Eps = 1e-6;

		// ---- registry ----
		internal static int buildingTemplate;
		// while a scene builder runs, Awake/OnEnable wait until it is done (as Unity wakes a loaded scene
		// only after every object and inspector value is in place)
		static int s_deferWake;
		static readonly List<GameObject> s_objects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		static readonly List<ScriptableObject> s_scriptables = new List<ScriptableObject>();
		static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();
		static readonly List<PendingDestroy> s_destroys = new List<PendingDestroy>();
		static readonly List<SceneLoad> s_loads = new List<SceneLoad>();
		internal static readonly List<WWW> s_requests = new List<WWW>();
		internal static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
		internal static readonly Dictionary<string, Func<GameObject>> s_prefabBuilders = new Dictionary<string, Func<GameObject>>();
		internal static readonly Dictionary<string, GameObject> s_prefabs = new Dictionary<string, GameObject>();
		static readonly HashSet<object> s_dying = new HashSet<object>(ReferenceEqualityComparer.Instance);

		// ---- clock and other global state ----
		internal static double time, realtime;
		internal static float deltaTime = FrameStep, timeScale = 1f, fixedDeltaTime = 0.02f;
		internal static int frameCount;
		internal static string loadedLevel = "";
		/// <summary>
		/// This stub's persistentDataPath is a "data" folder under the working directory. Unity
		/// uses a per-platform user folder.
		/// </summary>
		internal static string dataPath = System.IO.Path.GetFullPath("data");
		internal static System.Random random = new System.Random(0);
		internal static bool quitRequested;

		class InvokeEntry { public MonoBehaviour owner; public string method; public double at; public bool removed; }
		class PendingDestroy { public Object obj; public double due; }
		class SceneLoad { public string name; public bool additive; public AsyncOperation op; }

		internal static void Register(GameObject go) { s_objects.Add(go); }

		internal static void Register(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb != null) s_behaviours.Add(mb);
		}

		internal static void Register(ScriptableObject so) { s_scriptables.Add(so); }

		// Live, non-template GameObjects (no user code runs while this is enumerated).
		internal static IEnumerable<GameObject> LiveObjects()
		{
			for (int i = 0; i < s_objects.Count; i++)
			{
				GameObject go = s_objects[i];
				if (!go.m_destroyed && !go.m_template) yield return go;
			}
		}

		internal static List<GameObject> SceneObjects() { return new List<GameObject>(LiveObjects()); }

		internal static IEnumerable<Object> FindObjects(Type type)
		{
			if (typeof(ScriptableObject).IsAssignableFrom(type))
			{
				foreach (ScriptableObject so in s_scriptables.ToArray())
					if (!so.m_destroyed && type.IsInstanceOfType(so)) yield return so;
				yield break;
			}
			foreach (GameObject go in SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) { yield return go; continue; }
				foreach (Component c in go.m_components.ToArray())
					if (!c.m_destroyed && type.IsInstanceOfType(c)) yield return c;
			}
		}

		// Pre-order list of a GameObject and all its descendants.
		internal static List<GameObject> Subtree(GameObject root)
		{
			List<GameObject> list = new List<GameObject>();
			AddSubtree(root.m_transform, list);
			return list;
		}

		static void AddSubtree(Transform t, List<GameObject> list)
		{
			list.Add(t.m_gameObject);
			foreach (Transform c in t.m_children) AddSubtree(c, list);
		}

		internal static Component CreateComponent(Type type)
		{
			if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
				throw new ArgumentException("AddComponent: " + type + " is not a concrete Component type");
			try
			{
				return (Component)Activator.CreateInstance(type, true);
			}
			catch (MissingMethodException)
			{
				return (Component)RuntimeHelpers.GetUninitializedObject(type);
			}
		}

		// ---- lifecycle ----

		// Brings one component's Awake/OnEnable/OnDisable state in line with its object's activity.
		internal static void SyncComponent(Component c)
		{
			if (c.m_destroyed || (object)c.m_gameObject == null || (s_deferWake > 0 && !c.m_awoken)) return;
			GameObject go = c.m_gameObject;
			MonoBehaviour mb = c as MonoBehaviour;
			if (!c.m_awoken && go.activeInHierarchy)
			{
				c.m_awoken = true;
				c.EngineAwake();
				if ((object)mb != null) CallMessage(mb, "Awake");
				if (c.m_destroyed) return;
			}
			if ((object)mb == null) return;
			bool active = go.activeInHierarchy;
			bool should = mb.m_awoken && active && mb.m_enabled;
			if (should && !mb.m_enableNotified)
			{
				mb.m_enableNotified = true;
				CallMessage(mb, "OnEnable");
			}
			else if (!should && mb.m_enableNotified)
			{
				mb.m_enableNotified = false;
				CallMessage(mb, "OnDisable");
			}
			if (!active) StopCoroutines(mb, null);
		}

		internal static void SyncHierarchy(GameObject root)
		{
			foreach (GameObject go in Subtree(root))
				foreach (Component c in go.m_components.ToArray())
					SyncComponent(c);
		}

		// ---- messages by name ----
		static readonly Dictionary<(Type, string), MethodInfo[]> s_methods = new Dictionary<(Type, string), MethodInfo[]>();

		static MethodInfo[] Methods(Type type, string name)
		{
			MethodInfo[] found;
			if (s_methods.TryGetValue((type, name), out found)) return found;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (m.Name == name && !m.IsGenericMethodDefinition && !m.IsAbstract && m.GetParameters().Length <= 1) list.Add(m);
			found = list.ToArray();
			s_methods[(type, name)] = found;
			return found;
		}

		// Picks the method a message with (optional) argument goes to: one fitting parameter first, else none.
		internal static MethodInfo FindMethod(Type type, string name, object value, bool withValue)
		{
			MethodInfo noArgs = null;
			foreach (MethodInfo m in Methods(type, name))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0) { if ((object)noArgs == null) noArgs = m; continue; }
				if (!withValue) continue;
				Type pt = ps[0].ParameterType;
				if (value == null ? !pt.IsValueType || Nullable.GetUnderlyingType(pt) != null : pt.IsInstanceOfType(value)) return m;
			}
			return noArgs;
		}

		internal static object CallMessage(object target, string name)
		{
			MethodInfo m = FindMethod(target.GetType(), name, null, false);
			return (object)m == null ? null : Call(target, m, null);
		}

		internal static bool CallMessage(object target, string name, object value)
		{
			MethodInfo m = FindMethod(target.GetType(), name, value, true);
			if ((object)m == null) return false;
			Call(target, m, m.GetParameters().Length == 1 ? new object[] { value } : null);
			return true;
		}

		internal static object Call(object target, MethodInfo m, object[] args)
		{
			try
			{
				return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
			}
			catch (Exception e)
			{
				LogException(e, m.DeclaringType.Name + "." + m.Name);
				return null;
			}
		}

		// Unity logs an exception thrown by a script and carries on with the frame.
		internal static void LogException(Exception e, string where)
		{
			string frame = "";
			if (e.StackTrace != null)
			{
				string first = e.StackTrace.Split('\n')[0].Trim();
				frame = " " + first;
			}
			Debug.LogError(e.GetType().Name + ": " + e.Message + " (in " + where + ")" + frame);
		}

		internal static bool SendToObject(GameObject go, string methodName, object value)
		{
			bool found = false;
			foreach (Component c in go.m_components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb == null || mb.m_destroyed) continue;
				if (CallMessage(mb, methodName, value)) found = true;
			}
			return found;
		}

		// ---- destroy ----

		internal static void QueueDestroy(Object obj, float t)
		{
			s_destroys.Add(new PendingDestroy { obj = obj, due = time + t });
		}

		static void ProcessDestroys()
		{
			if (s_destroys.Count == 0) return;
			PendingDestroy[] list = s_destroys.ToArray();
			foreach (PendingDestroy d in list)
			{
				if (d.due > time + Eps) continue;
				s_destroys.Remove(d);
				DestroyNow(d.obj);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (!Object.IsAlive(obj) || !s_dying.Add(obj)) return;
			try
			{
				GameObject go = obj as GameObject;
				if ((object)go != null) { DestroyGameObject(go); return; }
				if (obj is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
				Component c = obj as Component;
				if ((object)c != null) { DestroyComponent(c); return; }
				ScriptableObject so = obj as ScriptableObject;
				if ((object)so != null)
				{
					CallMessage(so, "OnDisable");
					CallMessage(so, "OnDestroy");
					s_scriptables.Remove(so);
				}
				obj.m_destroyed = true;
			}
			finally
			{
				s_dying.Remove(obj);
			}
		}

		static void DestroyGameObject(GameObject go)
		{
			List<GameObject> tree = Subtree(go);
			foreach (GameObject g in tree)
				foreach (Component c in g.m_components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if ((object)mb != null && mb.m_enableNotified && !mb.m_destroyed)
					{
						mb.m_enableNotified = false;
						CallMessage(mb, "OnDisable");
					}
				}
			foreach (GameObject g in tree)
				foreach (Component c in g.m_components.ToArray())
					if (c is MonoBehaviour && c.m_awoken && !c.m_destroyed) CallMessage(c, "OnDestroy");
			// callbacks may have added children: take the tree again
			foreach (GameObject g in Subtree(go))
			{
				foreach (Component c in g.m_components) Forget(c);
				g.m_destroyed = true;
				s_objects.Remove(g);
			}
			go.m_transform.SetParentRaw(null);
		}

		static void DestroyComponent(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb != null)
			{
				if (mb.m_enableNotified) { mb.m_enableNotified = false; CallMessage(mb, "OnDisable"); }
				if (mb.m_awoken) CallMessage(mb, "OnDestroy");
			}
			Forget(c);
			// by reference: a script's own Equals (e.g. a value-compared component) must not run here
			c.m_gameObject.m_components.RemoveAll(x => ReferenceEquals(x, c));
		}

		static void Forget(Component c)
		{
			c.m_destroyed = true;
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb == null) return;
			s_behaviours.RemoveAll(x => ReferenceEquals(x, mb));
			StopCoroutines(mb, null);
			CancelInvokes(mb, null);
		}

		// ---- Invoke ----

		internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
		{
			if ((object)FindMethod(owner.GetType(), method, null, false) == null)
			{
				Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + method + " couldn't be called.");
				return;
			}
			s_invokes.Add(new InvokeEntry { owner = owner, method = method, at = time + delay });
		}

		internal static void CancelInvokes(MonoBehaviour owner, string method)
		{
			foreach (InvokeEntry e in s_invokes)
				if (ReferenceEquals(e.owner, owner) && (method == null || e.method == method)) e.removed = true;
			s_invokes.RemoveAll(e => e.removed);
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry e in s_invokes.ToArray())
			{
				if (e.removed || e.at > time + Eps) continue;
				if (!Object.IsAlive(e.owner)) { e.removed = true; continue; }
				e.removed = true;
				CallMessage(e.owner, e.method);
			}
			s_invokes.RemoveAll(e => e.removed);
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, string methodName, object value, bool withValue)
		{
			MethodInfo m = FindMethod(owner.GetType(), methodName, value, withValue);
			if ((object)m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			if (!owner.m_gameObject.activeInHierarchy) return StartCoroutine(owner, (IEnumerator)null, methodName); // logs the inactive error
			IEnumerator routine = Call(owner, m, m.GetParameters().Length == 1 ? new object[] { value } : null) as IEnumerator;
			if (routine == null) return null;
			return StartCoroutine(owner, routine, methodName);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (!Object.IsAlive(owner) || !owner.m_gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			if (routine == null) return null;
			Coroutine c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			s_coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, string methodName)
		{
			bool any = false;
			foreach (Coroutine c in s_coroutines)
				if (!c.done && ReferenceEquals(c.owner, owner) && (methodName == null || c.methodName == methodName)) { Finish(c); any = true; }
			if (any) s_coroutines.RemoveAll(c => c.done);
		}

		static void Finish(Coroutine c)
		{
			c.done = true;
			if (c.child != null && !c.child.done) Finish(c.child);
		}

		// Runs the routine up to its next yield and records what it waits for.
		static void Step(Coroutine c)
		{
			bool moved;
			try
			{
				moved = c.routine.MoveNext();
			}
			catch (Exception e)
			{
				LogException(e, c.owner.GetType().Name + " coroutine");
				moved = false;
			}
			if (!moved || c.done) { Finish(c); return; }
			object y = c.routine.Current;
			c.waitOn = y;
			c.yieldFrame = frameCount;
			c.child = null;
			WaitForSeconds ws = y as WaitForSeconds;
			if (ws != null) c.resumeAt = time + ws.m_Seconds;
			IEnumerator nested = y as IEnumerator;
			if (nested != null)
			{
				Coroutine sub = new Coroutine { owner = c.owner, routine = nested };
				s_coroutines.Add(sub);
				c.child = sub;
				c.waitOn = sub;
				Step(sub);
			}
		}

		static bool IsReady(Coroutine c, bool endOfFrame)
		{
			object w = c.waitOn;
			if (w is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (w is WaitForSeconds) return frameCount > c.yieldFrame && time + Eps >= c.resumeAt;
			Coroutine other = w as Coroutine;
			if (other != null) return other.done;
			WWW www = w as WWW;
			if (www != null) return www.isDone;
			AsyncOperation op = w as AsyncOperation;
			if (op != null) return op.m_done;
			return frameCount > c.yieldFrame;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			if (s_coroutines.Count == 0) return;
			foreach (Coroutine c in s_coroutines.ToArray())
			{
				if (c.done) continue;
				if (!Object.IsAlive(c.owner)) { Finish(c); continue; }
				if (IsReady(c, endOfFrame)) Step(c);
			}
			s_coroutines.RemoveAll(c => c.done);
		}

		// ---- scenes ----

		internal static AsyncOperation QueueLoad(string name, bool additive)
		{
			if (name == null || !s_scenes.ContainsKey(name))
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return null;
			}
			AsyncOperation op = new AsyncOperation();
			s_loads.Add(new SceneLoad { name = name, additive = additive, op = op });
			return op;
		}

		static void ProcessLoads()
		{
			if (s_loads.Count == 0) return;
			SceneLoad[] loads = s_loads.ToArray();
			s_loads.Clear();
			foreach (SceneLoad load in loads)
			{
				if (!load.additive)
				{
					foreach (GameObject go in s_objects.ToArray())
						if (!go.m_destroyed && !go.m_template && (object)go.m_transform.m_parent == null && !go.m_dontDestroyOnLoad)
							DestroyNow(go);
					loadedLevel = load.name;
				}
				s_deferWake++;
				try
				{
					s_scenes[load.name]();
				}
				catch (Exception e)
				{
					LogException(e, "scene builder '" + load.name + "'");
				}
				finally
				{
					s_deferWake--;
				}
				foreach (GameObject go in SceneObjects())
					foreach (Component c in go.m_components.ToArray())
						SyncComponent(c);
				// An async load finishes within the frame that processes it here. Unity's
				// LoadLevelAsync may take several frames.
				load.op.m_done = true;
			}
		}

		// ---- prefabs ----

		internal static GameObject GetPrefab(string path)
		{
			GameObject go;
			if (s_prefabs.TryGetValue(path, out go)) return go;
			Func<GameObject> build;
			if (!s_prefabBuilders.TryGetValue(path, out build)) return null;
			buildingTemplate++;
			try
			{
				go = build();
			}
			finally
			{
				buildingTemplate--;
			}
			if ((object)go != null)
			{
				// built objects are already hidden templates; make sure the whole hierarchy is
				foreach (GameObject g in Subtree(go)) g.m_template = true;
			}
			s_prefabs[path] = go;
			return go;
		}

		// ---- frame ----

		internal static void RunFrame()
		{
			CompleteRequests();
			deltaTime = FrameStep * timeScale;

			// Only Start, Update and LateUpdate run in this frame loop. Unity also sends
			// FixedUpdate at fixedDeltaTime steps and OnGUI.
			RunStarts();
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
				if (mb.m_started && mb.m_enableNotified && !mb.m_destroyed) CallMessage(mb, "Update");
			RunInvokes();
			RunCoroutines(false);
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
				if (mb.m_started && mb.m_enableNotified && !mb.m_destroyed) CallMessage(mb, "LateUpdate");

			ProcessDestroys();
			RunCoroutines(true);
			ProcessDestroys();
			ProcessLoads();

			time += deltaTime;
			// Real time also moves by the fixed step. Unity's realtimeSinceStartup follows the
			// wall clock.
			realtime += FrameStep;
			frameCount++;
			Input.EndFrame();
		}

		static void RunStarts()
		{
			bool any = true;
			while (any)
			{
				any = false;
				foreach (MonoBehaviour mb in s_behaviours.ToArray())
				{
					if (mb.m_started || !mb.m_enableNotified || mb.m_destroyed) continue;
					mb.m_started = true;
					any = true;
					IEnumerator routine = CallMessage(mb, "Start") as IEnumerator;
					if (routine != null) StartCoroutine(mb, routine, "Start");
				}
			}
		}

		internal static void SendToAll(string message)
		{
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
				if (mb.m_enableNotified && !mb.m_destroyed) CallMessage(mb, message);
		}

		static void CompleteRequests()
		{
			if (s_requests.Count == 0) return;
			s_requests.RemoveAll(w => w.Complete());
		}

		// ---- reset ----

		internal static void Reset(int seed)
		{
			s_loads.Clear();
			s_destroys.Clear();
			s_deferWake = 0;
			// OnDestroy handlers may create objects again: a few passes, then whatever is left goes silently
			for (int pass = 0; pass < 4 && (s_objects.Count > 0 || s_scriptables.Count > 0); pass++)
			{
				foreach (GameObject go in s_objects.ToArray())
					if (!go.m_destroyed && (object)go.m_transform.m_parent == null) DestroyNow(go);
				foreach (GameObject go in s_objects.ToArray())
					if (!go.m_destroyed) DestroyNow(go);
				foreach (ScriptableObject so in s_scriptables.ToArray()) DestroyNow(so);
			}
			foreach (GameObject go in s_objects)
			{
				go.m_destroyed = true;
				foreach (Component c in go.m_components) c.m_destroyed = true;
			}
			foreach (ScriptableObject so in s_scriptables) so.m_destroyed = true;
			s_objects.Clear();
			s_behaviours.Clear();
			s_scriptables.Clear();
			s_coroutines.Clear();
			s_invokes.Clear();
			s_destroys.Clear();
			s_loads.Clear();
			s_requests.Clear();
			s_scenes.Clear();
			s_prefabBuilders.Clear();
			s_prefabs.Clear();
			Resources.ClearCache();
			buildingTemplate = 0;
			time = realtime = 0;
			deltaTime = FrameStep;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
			frameCount = 0;
			loadedLevel = "";
			random = new System.Random(seed);
			quitRequested = false;
			Input.Clear();
		}
	}
}

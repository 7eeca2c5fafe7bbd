// Stand-in for Unity's UnityEngine API: Resources.Load, TextAsset, AssetBundle, ScriptableObject
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public sealed class Resources
	{
		static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		// text file under EngineHost.ResourcesPath (path without extension) -> TextAsset; registered prefab -> its
		// template GameObject; art (textures, materials, shaders, audio) -> blank placeholder; else null
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null) return null;
			Type type = systemTypeInstance ?? typeof(Object);
			path = path.Replace('\\', '/').Trim('/');

			if (type.IsAssignableFrom(typeof(GameObject)))
			{
				GameObject prefab = Engine.GetPrefab(path);
				if ((object)prefab != null) return prefab;
			}

			string key = path + "|" + type.FullName;
			Object cached;
			if (s_cache.TryGetValue(key, out cached)) return cached;

			Object result = null;
			if (type.IsAssignableFrom(typeof(TextAsset)))
			{
				string file = FindFile(path);
				if (file != null) result = new TextAsset(File.ReadAllBytes(file)) { m_name = Path.GetFileNameWithoutExtension(file) };
			}
			// A placeholder is made even when no such asset exists; Unity returns null for a
			// missing asset.
			if (result == null && IsArt(type))
			{
				result = (Object)Activator.CreateInstance(type, true);
				result.m_name = Path.GetFileName(path);
			}
			if (result != null) s_cache[key] = result;
			return result;
		}

		static bool IsArt(Type type)
		{
			return !type.IsAbstract && (typeof(Texture).IsAssignableFrom(type) || type == typeof(Material) || type == typeof(Shader));
		}

		static string FindFile(string path)
		{
			string root = EngineHost.ResourcesPath;
			string dir = Path.Combine(root, Path.GetDirectoryName(path) ?? "");
			string stem = Path.GetFileName(path);
			if (!Directory.Exists(dir)) return null;
			foreach (string file in Directory.GetFiles(dir))
				if (Path.GetFileNameWithoutExtension(file) == stem) return file;
			return null;
		}

		internal static void ClearCache() { s_cache.Clear(); }
	}

	public class TextAsset : Object
	{
		readonly byte[] m_bytes;

		internal TextAsset(byte[] bytes) { m_bytes = bytes ?? new byte[0]; }

		public byte[] bytes { get { return m_bytes; } }

		public string text { get { return new UTF8Encoding(false).GetString(m_bytes).TrimStart('\uFEFF'); } }

		// as Unity: the contents of the text asset
		public override string ToString() { return text; }
	}

	public sealed class AssetBundle : Object
	{
		AssetBundle() { }
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			T so = (T)Activator.CreateInstance(typeof(T), true);
			so.m_name = "";
			Engine.Register(so);
			Engine.CallMessage(so, "Awake");
			Engine.CallMessage(so, "OnEnable");
			return so;
		}
	}
}

// Stand-in for Unity's UnityEngine API: PlayerPrefs (kept in PlayerPrefs.json under persistentDataPath)
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public sealed class PlayerPrefs
	{
		// key -> int, float or string
		static readonly SortedDictionary<string, object> s_values = new SortedDictionary<string, object>(StringComparer.Ordinal);

		static string FilePath { get { return Path.Combine(Engine.dataPath, "PlayerPrefs.json"); } }

		public static bool HasKey(string key) { return s_values.ContainsKey(key); }

		public static void DeleteKey(string key) { s_values.Remove(key); }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			object v;
			return s_values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue)
		{
			object v;
			return s_values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
		}

		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue)
		{
			object v;
			return s_values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}

		public static void SetInt(string key, int value) { s_values[key] = value; }
		public static void SetFloat(string key, float value) { s_values[key] = value; }
		public static void SetString(string key, string value) { s_values[key] = value ?? ""; }

		// {"ints":{...},"floats":{...},"strings":{...}}
		public static void Save()
		{
			var ints = new SortedDictionary<string, int>(StringComparer.Ordinal);
			var floats = new SortedDictionary<string, float>(StringComparer.Ordinal);
			var strings = new SortedDictionary<string, string>(StringComparer.Ordinal);
			foreach (KeyValuePair<string, object> pair in s_values)
			{
				if (pair.Value is int) ints[pair.Key] = (int)pair.Value;
				else if (pair.Value is float) floats[pair.Key] = (float)pair.Value;
				else strings[pair.Key] = (string)pair.Value;
			}
			var all = new SortedDictionary<string, object>(StringComparer.Ordinal) { { "floats", floats }, { "ints", ints }, { "strings", strings } };
			Directory.CreateDirectory(Engine.dataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(all, new JsonSerializerOptions { WriteIndented = true }));
		}

		internal static void Load()
		{
			s_values.Clear();
			if (!File.Exists(FilePath)) return;
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(FilePath)))
				{
					JsonElement section;
					if (doc.RootElement.TryGetProperty("ints", out section))
						foreach (JsonProperty p in section.EnumerateObject()) s_values[p.Name] = p.Value.GetInt32();
					if (doc.RootElement.TryGetProperty("floats", out section))
						foreach (JsonProperty p in section.EnumerateObject()) s_values[p.Name] = p.Value.GetSingle();
					if (doc.RootElement.TryGetProperty("strings", out section))
						foreach (JsonProperty p in section.EnumerateObject()) s_values[p.Name] = p.Value.GetString();
				}
			}
			catch (Exception e)
			{
				Debug.LogWarning("PlayerPrefs.json could not be read: " + e.Message);
			}
		}
	}
}

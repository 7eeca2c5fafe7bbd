using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// The game's saved key/value store, kept in PlayerPrefs under the same keys: strings, ints and
/// floats as PlayerPrefs stores them (so a key may be written here and read through PlayerPrefs,
/// or the other way round), bools as the ints 1/0, doubles as invariant-culture strings, and
/// dictionaries and other objects as JSON strings.
/// Decoded JSON gives Hashtable for objects, List&lt;object&gt; for arrays, int (or long, or double)
/// for numbers, string, bool and null.
/// </summary>
public static class Persistence
{
	public static bool HasKey(string key)
	{
		return PlayerPrefs.HasKey(key);
	}

	public static void DeleteKey(string key)
	{
		PlayerPrefs.DeleteKey(key);
	}

	/// <summary>
	/// Writes everything to disk. Always true.
	/// </summary>
	public static bool Save()
	{
		PlayerPrefs.Save();
		return true;
	}

	/** Strings **/
	public static string GetString(string key)
	{
		return PlayerPrefs.GetString(key);
	}

	public static string GetString(string key, string defaultValue)
	{
		return PlayerPrefs.GetString(key, defaultValue);
	}

	public static void SetString(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
	}

	/** Ints **/
	public static int GetInt(string key)
	{
		return PlayerPrefs.GetInt(key);
	}

	public static int GetInt(string key, int defaultValue)
	{
		return PlayerPrefs.GetInt(key, defaultValue);
	}

	public static void SetInt(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
	}

	/** Floats **/
	public static float GetFloat(string key)
	{
		return PlayerPrefs.GetFloat(key);
	}

	public static float GetFloat(string key, float defaultValue)
	{
		return PlayerPrefs.GetFloat(key, defaultValue);
	}

	public static void SetFloat(string key, float value)
	{
		PlayerPrefs.SetFloat(key, value);
	}

	/** Bools: stored as the ints 1 and 0 **/
	public static bool GetBool(string key)
	{
		return GetBool(key, false);
	}

	public static bool GetBool(string key, bool defaultValue)
	{
		return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
	}

	public static void SetBool(string key, bool value)
	{
		PlayerPrefs.SetInt(key, value ? 1 : 0);
	}

	/** Doubles: stored as round-trip strings **/

	/// <summary>
	/// 0 when the key is missing or does not hold a number.
	/// </summary>
	public static double GetDouble(string key)
	{
		double value;
		if (!PlayerPrefs.HasKey(key))
			return 0;
		if (double.TryParse(PlayerPrefs.GetString(key), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
			return value;
		return 0;
	}

	public static void SetDouble(string key, double value)
	{
		PlayerPrefs.SetString(key, value.ToString("R", CultureInfo.InvariantCulture));
	}

	/** Dictionaries **/

	/// <summary>
	/// Null when the key is missing or its text is not a JSON object.
	/// </summary>
	public static Hashtable GetDictionary(string key)
	{
		return Decode(key) as Hashtable;
	}

	public static void SetDictionary(string key, Hashtable value)
	{
		Serialize(key, value);
	}

	/** Objects **/

	/// <summary>
	/// Stores value as JSON: dictionaries, lists, strings, numbers, bools and null (enums as their
	/// numbers, anything else as its ToString()). False, with nothing stored, if it cannot be
	/// written (e.g. a NaN).
	/// </summary>
	public static bool Serialize(string key, object value)
	{
		string json;
		try
		{
			json = Encode(value);
		}
		catch (Exception e)
		{
			Debug.LogWarning("Persistence: cannot serialize " + key + ": " + e.Message);
			return false;
		}
		PlayerPrefs.SetString(key, json);
		return true;
	}

	/// <summary>
	/// The stored JSON read back as T: the decoded value if it is a T, else a T built from a
	/// decoded dictionary by a constructor taking IDictionary (e.g. Properties). default(T) (null)
	/// when the key is missing or the text cannot be read as T.
	/// </summary>
	public static T Deserialize<T>(string key)
	{
		object value = Decode(key);
		if (value == null)
			return default(T);

		if (value is T)
			return (T)value;

		if (value is IDictionary && typeof(T).GetConstructor(new Type[] { typeof(IDictionary) }) != null)
			return (T)Activator.CreateInstance(typeof(T), value);

		return default(T);
	}

	/** JSON **/
	private static object Decode(string key)
	{
		if (!PlayerPrefs.HasKey(key))
			return null;

		try
		{
			using (JsonDocument document = JsonDocument.Parse(PlayerPrefs.GetString(key)))
			{
				return FromJson(document.RootElement);
			}
		}
		catch (JsonException)
		{
			return null;
		}
	}

	private static object FromJson(JsonElement element)
	{
		switch (element.ValueKind)
		{
		case JsonValueKind.Object:
			Hashtable table = new Hashtable();
			foreach (JsonProperty property in element.EnumerateObject())
			{
				table[property.Name] = FromJson(property.Value);
			}
			return table;

		case JsonValueKind.Array:
			List<object> list = new List<object>();
			foreach (JsonElement item in element.EnumerateArray())
			{
				list.Add(FromJson(item));
			}
			return list;

		case JsonValueKind.String:
			return element.GetString();

		case JsonValueKind.Number:
			int i;
			long l;
			if (element.TryGetInt32(out i))
				return i;
			if (element.TryGetInt64(out l))
				return l;
			return element.GetDouble();

		case JsonValueKind.True:
			return true;

		case JsonValueKind.False:
			return false;

		default:
			return null;
		}
	}

	private static string Encode(object value)
	{
		using (MemoryStream stream = new MemoryStream())
		{
			using (Utf8JsonWriter writer = new Utf8JsonWriter(stream))
			{
				Write(writer, value);
			}
			return Encoding.UTF8.GetString(stream.ToArray());
		}
	}

	private static void Write(Utf8JsonWriter writer, object value)
	{
		if (value == null)
		{
			writer.WriteNullValue();
		}
		else if (value is string)
		{
			writer.WriteStringValue((string)value);
		}
		else if (value is bool)
		{
			writer.WriteBooleanValue((bool)value);
		}
		else if (value is Enum || value is int || value is long || value is short || value is byte
		         || value is sbyte || value is uint || value is ushort)
		{
			writer.WriteNumberValue(Convert.ToInt64(value, CultureInfo.InvariantCulture));
		}
		else if (value is ulong)
		{
			writer.WriteNumberValue((ulong)value);
		}
		else if (value is float || value is double || value is decimal)
		{
			double d = Convert.ToDouble(value, CultureInfo.InvariantCulture);
			if (double.IsNaN(d) || double.IsInfinity(d))
				throw new ArgumentException("not a finite number: " + d);
			writer.WriteNumberValue(d);
		}
		else if (value is IDictionary)
		{
			writer.WriteStartObject();
			foreach (DictionaryEntry entry in (IDictionary)value)
			{
				writer.WritePropertyName(Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
				Write(writer, entry.Value);
			}
			writer.WriteEndObject();
		}
		else if (value is IEnumerable)
		{
			writer.WriteStartArray();
			foreach (object item in (IEnumerable)value)
			{
				Write(writer, item);
			}
			writer.WriteEndArray();
		}
		else
		{
			writer.WriteStringValue(Convert.ToString(value, CultureInfo.InvariantCulture));
		}
	}
}

/*
 * Holds a static table of translated strings, keyed first by message name and then by language
 * code, and filled by read from an XML text asset. Xlat looks a key up in the current Language.
 * That language is stored in PlayerPrefs and, on first use, seeded from the device's system
 * language through langfix.
 */
using System.Collections.Generic;
using System.Xml;
using System.IO;
using Ionic.Zlib;
using UnityEngine;

public class Translations : MonoBehaviour {
	private static Dictionary<string, Dictionary<string, string>> _messages; //!< message translations
	private static Dictionary<string, int> availableLanguages; //!< all available languages

	private static Translations _instance = null;

	public void Awake() {
	}

	/// <summary>
	/// Gets the messages.
	/// </summary>
	/// <value>The messages.</value>
	public static Dictionary<string, Dictionary<string, string>> messages {
		get { return _messages; }
	}

	// Returns a reference to the unique Data instance.
	public static Translations Instance { 
		get {
			Debug.Log("Translations::Instance get");
			if (_instance == null){
				_instance = new Translations();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Maps Unity system language names to the codes that Xlat uses as dictionary keys; any other
	/// language gets "en".
	/// </summary>
	private static string langfix(string lang) {
		switch (lang) {
		case "English":
			return "en";
		case "French":
			return "fr";
		case "Italian":
			return "it";
		case "German":
			return "de";
		case "Spanish":
			return "es";
		case "Japanese":
			return "jp";
		case "Russian":
			return "ru";
		case "Indonesian":
			return "id";
		case "Thai":
			return "th";
		case "Portuguese":
			return "pt";
		case "Korean":
			return "kp";
		case "Chinese":
			return "cn";
		case "Klingon":
			return "kl";
		default:
			return "en";
		}
	}

	/// <summary>
	/// Gets the name of the language.
	/// </summary>
	/// <value>The name of the language.</value>
	public static string LanguageName {
		get {
			// Needs a "langname" message with an entry for the chosen code, otherwise the lookup
			// throws.
			string lang = PlayerPrefs.HasKey("language") ? PlayerPrefs.GetString("language") : langfix(Application.systemLanguage.ToString());
			return _messages["langname"][lang];
		}			
	}

	/// <summary>
	/// Gets or sets the language.
	/// </summary>
	/// <value>The language.</value>
	public static string Language {
		get {
			if (PlayerPrefs.HasKey("language")) {
				return PlayerPrefs.GetString("language");
			} else {
				string lan;
				lan = Application.systemLanguage.ToString ();
				// On first access, saves the system language's code and then reads it back through
				// the getter.
				Language = langfix(lan);
				return Language;
			}
		}

		set {
			PlayerPrefs.SetString("language", value);
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// Translation for the specified key.
	/// </summary>
	/// <param name="key">Key.</param>
	public static string Xlat(string key) {
		// Returns "missing" when nothing is loaded or the key is absent, and falls back to the
		// "en" entry, which must then exist, when the language has no text.
		if (messages != null && messages.ContainsKey(key)) {
			Dictionary<string, string> dict = messages[key];
			if (dict.ContainsKey(Language)) {
				return dict[Language];
			} else {
				// default to english
				return dict["en"];
			}
		} else {
			return "missing";
		}
	}

	/// <summary>
	/// Read the specified fid.
	/// </summary>
	/// <param name="fid">Fid.</param>
	public static Dictionary<string, Dictionary<string, string>> read(ref TextAsset fid) {
		Dictionary<string, Dictionary<string, string>> tmp = new Dictionary<string, Dictionary<string, string>>();
		XmlReader reader;
		
		if (fid == null) {
			return tmp;
		}

		MemoryStream ms = new MemoryStream(fid.bytes);

		reader = XmlReader.Create(ms);

		if (reader == null) {
			return tmp;
		}

		XmlDocument doc = new XmlDocument();
		
		try {
			// An unreadable document returns an empty table and leaves the current _messages as it
			// was.
			doc.Load(reader);
		}
		catch {
			return tmp;
		}

		XmlNodeList list1 = doc.GetElementsByTagName("message");
		
		foreach (XmlNode node in list1) {
			// get named
			string named = node.Attributes["named"].Value;
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			// Attribute 0 is skipped as the name, so "named" must be the first attribute of each
			// message; every other attribute name is a language code and its value the text.
			for (int i=1; i<node.Attributes.Count; i++) {
				// get per-language translations
				string xlat = node.Attributes[i].Value;
				string lang = node.Attributes[i].Name;
				dictionary.Add(lang, xlat);
			}
			try {
				// A duplicate message name throws here and is ignored, so the first definition
				// wins.
				tmp.Add(named, dictionary);
			}
			catch {
			}
			finally {
			}
		}

		// Replaces the whole table only after a successful load.
		_messages = tmp;

		return tmp;
	}
}

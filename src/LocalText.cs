using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Localised strings (from the table Translations reads) and the EZ GUI font used for each
/// language.
/// </summary>
public static class LocalText
{
	private static Dictionary<string, TextAsset> _fontDefinitions = new Dictionary<string, TextAsset>();
	private static Dictionary<string, Material> _fontMaterials = new Dictionary<string, Material>();

	/// <summary>
	/// The text for key in the current language, as Translations.Xlat gives it ("missing" for an
	/// unknown key).
	/// </summary>
	public static string GetLocalizedString(string key)
	{
		return Translations.Xlat(key);
	}

	/// <summary>
	/// Registers the font for a language code ("en", "jp", ...); a later call for the same code
	/// replaces it.
	/// </summary>
	public static void SetOtherFont(string language, TextAsset fontDefinition, Material fontMaterial)
	{
		_fontDefinitions[language] = fontDefinition;
		_fontMaterials[language] = fontMaterial;
	}
}

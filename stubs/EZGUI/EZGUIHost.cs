// Stand-in for the EZ GUI plug-in: the entry points the host uses in place of touch input and screen drawing.
using System.Collections.Generic;
using UnityEngine;

public static class EZGUIHost
{
	// Taps the first control on go, as a finger tap would; false if go has none.
	public static bool Press(GameObject go)
	{
		if (go == null)
			return false;
		AutoSpriteControlBase control = go.GetComponent<AutoSpriteControlBase>();
		if (control != null)
		{
			control.Tap();
			return true;
		}
		ControlBase other = go.GetComponent<ControlBase>();
		if (other != null)
		{
			other.Tap();
			return true;
		}
		return false;
	}

	// Puts text into the text field on go and commits it; on a slider, moves it to the value
	// the text gives (0 to 1) as a touch on it would; false if go has neither.
	public static bool Type(GameObject go, string text)
	{
		if (go == null)
			return false;
		UISlider slider = go.GetComponent<UISlider>();
		if (slider != null)
		{
			slider.Value = float.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
			slider.Tap();
			return true;
		}
		UITextField field = go.GetComponent<UITextField>();
		if (field == null)
			return false;
		field.Commit(text);
		return true;
	}

	// Name of the current panel of the last panel manager in the scene that has one, or null.
	public static string TopPanel()
	{
		string top = null;
		foreach (GameObject go in EngineHost.SceneObjects())
		{
			UIPanelManager mgr = go.GetComponent<UIPanelManager>();
			if (mgr != null && mgr.CurrentPanel != null)
				top = mgr.CurrentPanel.name;
		}
		return top;
	}

	// Sprite texts on active objects that show some text.
	public static IEnumerable<SpriteText> VisibleTexts()
	{
		List<SpriteText> texts = new List<SpriteText>();
		foreach (GameObject go in EngineHost.SceneObjects())
		{
			if (!go.activeInHierarchy)
				continue;
			SpriteText t = go.GetComponent<SpriteText>();
			if (t != null && !string.IsNullOrEmpty(t.Text))
				texts.Add(t);
		}
		return texts;
	}
}

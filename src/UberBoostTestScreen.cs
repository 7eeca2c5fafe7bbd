/*
 * Test screen that toggles three global uber flags, logging and playing a sound when one turns on;
 * show and hide call Rendering only when the visible state changes.
 */
using UnityEngine;

public class UberBoostTestScreen : MonoBehaviour {
	bool showing = true;

	public void show()
	{
		if (!showing)
			Rendering.ShowObject(this.transform);

		showing = true;
	}

	public void hide()
	{
		if (showing)
			Rendering.HideObject(this.transform);

		showing = false;
	}

	/// <summary>
	/// Flips the referenced flag in place, and gives feedback only when the flag turns on.
	/// </summary>
	private void jumangi(ref bool item)
	{
		item = !item;
		if(item)
		{
			Debug.Log("ROBIN WILLIAMS has activated your UBER");
			AudioManager.Play("fruit_explode_max");
		}
	}
	void userHitRainbowChains()
	{	
		jumangi (ref SpectrumGlobalRules.instance.activeRainbowChains);
	}
	void userHitMegaBomb()
	{
		jumangi (ref SpectrumGlobalRules.instance.activeMegaBomb);
	}
	void userHitFireFruit()
	{
		jumangi (ref SpectrumGlobalRules.instance.activeFireFruit);
	}
}

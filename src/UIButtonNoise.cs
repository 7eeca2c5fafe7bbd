/*
 * Gives buttons audio and visual feedback: a hover sound and a 95% squeeze on press, then on click
 * the squeeze released, a click sound and an optional five-particle burst.
 */
using UnityEngine;

public class UIButtonNoise : MonoBehaviour
{
	public bool particlesEffect;

	public bool compressEffect = true;

	public void OnButtonPress()
	{
		AudioManager.Play("ui_hover");
		if (compressEffect)
		{
			transform.localScale = Vector3.one * 0.95f;
		}
	}

	public void OnButtonOut()
	{
		OnButtonOff();
	}

	public void OnButtonOff()
	{
		if (compressEffect)
		{
			transform.localScale = Vector3.one;
		}
	}

	public void OnButtonClick()
	{
		OnButtonOff();
		AudioManager.Play("ui_click");
		if (particlesEffect)
		{
			particleSystem.Emit(5);
		}
	}
}

/*
 * Stretches the first AutoSpriteBase on the object or its children to a multiple of the screen's
 * pixel size divided by Rendering.adjustedScale; e.g. autoWidth 1.1 makes it 10% wider than the
 * screen.
 */
using UnityEngine;

public class UIScreenSize : MonoBehaviour
{
	private AutoSpriteBase sprite;

	public bool stretchWidth = true;

	public float autoWidth = 1.1f;

	public bool stretchHeight = true;

	public float autoHeight = 1.1f;

	private void Awake()
	{
		sprite = GetComponentInChildren(typeof(AutoSpriteBase)) as AutoSpriteBase;
	}

	private void Start()
	{
		if (sprite != null)
		{
			if (stretchWidth)
			{
				sprite.width = autoWidth * Screen.width / Rendering.adjustedScale;
			}
			if (stretchHeight)
			{
				sprite.height = autoHeight * Screen.height / Rendering.adjustedScale;
			}
			sprite.UpdateCamera();
		}
	}
}

using UnityEngine;

/// <summary>
/// The full-screen overlay shown while a pause boost runs. With a ring asset it also sends the
/// slow-motion rings across the screen each time it is shown.
/// </summary>
public class FullScreenBoostEffect : MonoBehaviour
{
	public GameObject ringAsset;

	void Start()
	{
		Rendering.HideObject(transform);
	}

	public void show()
	{
		Rendering.ShowObject(transform);
		if (ringAsset != null)
		{
			SlowTimeFullScreenBoostEffect rings = gameObject.AddComponent<SlowTimeFullScreenBoostEffect>();
			rings.slowTimeAsset = ringAsset;
		}
	}

	public void hide()
	{
		Rendering.HideObject(transform);
	}
}

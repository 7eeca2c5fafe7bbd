/*
 * On Awake, enlarges this camera's orthographic size when the device aspect is narrower than the
 * default, dividing the main camera's starting size by the adjusted ratio.
 */
using UnityEngine;

public class CameraAutoSizer : MonoBehaviour {

	private float defaultSize;

	void Awake()
	{
		defaultSize = Camera.main.orthographicSize;
		Resize();
	}

	public void Resize()
	{
		if( Device.aspectRatio < Rendering.defaultAspectRatio )
		{
			camera.orthographicSize = defaultSize / Rendering.adjustedAspectRatio;
		}
	}
}

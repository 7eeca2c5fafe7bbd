/*
 * At start on the target platform, either hides the object or shifts it by offset; on other
 * platforms it is left unchanged.
 */
using UnityEngine;

public class UIPlatformModifier : MonoBehaviour
{
	public DevicePlatform targetPlatform;

	public bool hide;

	public Vector3 offset = Vector3.zero;

	private DevicePlatform forcePlatform = DevicePlatform.ANDROID;

	private void Start()
	{
		if (Device.platform == targetPlatform)
		{
			if (hide)
			{
				Rendering.HideObject(gameObject);
			}
			else
			{
				transform.localPosition += offset;
			}
		}
	}
}

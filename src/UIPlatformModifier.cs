using UnityEngine;

public class UIPlatformModifier : MonoBehaviour
{
	public DevicePlatform targetPlatform;

	public bool hide;

	public Vector3 offset = Vector3.zero;

	private DevicePlatform forcePlatform = DevicePlatform.ANDROID;

	private void Start()
	{
		// The flag is always false here, so only a matching platform applies the change.
		bool flag = false;
		if (Device.platform == targetPlatform || flag)
		{
			if (hide)
			{
				Rendering.HideObject(base.gameObject);
			}
			else
			{
				base.transform.localPosition += offset;
			}
		}
	}
}

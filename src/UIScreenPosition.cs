using UnityEngine;

/// <summary>
/// Snaps the object to a screen edge or corner at Start, keeping z, then adds the offset; the
/// origin is the screen centre.
/// </summary>
public class UIScreenPosition : MonoBehaviour
{
	public UIScreenPositions position;

	public bool autoY;

	public bool liveUpdate;

	public Vector3 offset = Vector3.zero;

	public float yRatio = 1f;

	private void Start()
	{
		switch (position)
		{
		case UIScreenPositions.LeftCenter:
			base.transform.localPosition = new Vector3(-Rendering.screenWidth / 2f, 0f, base.transform.localPosition.z);
			break;
		case UIScreenPositions.RightCenter:
			base.transform.localPosition = new Vector3(Rendering.screenWidth / 2f, 0f, base.transform.localPosition.z);
			break;
		case UIScreenPositions.TopCenter:
			base.transform.localPosition = new Vector3(0f, Rendering.screenHeight / 2f, base.transform.localPosition.z);
			break;
		case UIScreenPositions.BottomCenter:
			base.transform.localPosition = new Vector3(0f, -Rendering.screenHeight / 2f, base.transform.localPosition.z);
			break;
		case UIScreenPositions.TopLeft:
			base.transform.localPosition = new Vector3(-Rendering.screenWidth / 2f, Rendering.screenHeight / 2f, base.transform.localPosition.z);
			break;
		case UIScreenPositions.TopRight:
			base.transform.localPosition = new Vector3(Rendering.screenWidth / 2f, Rendering.screenHeight / 2f, base.transform.localPosition.z);
			break;
		case UIScreenPositions.BottomLeft:
			base.transform.localPosition = new Vector3(-Rendering.screenWidth / 2f, -Rendering.screenHeight / 2f, base.transform.localPosition.z);
			break;
		case UIScreenPositions.BottomRight:
			base.transform.localPosition = new Vector3(Rendering.screenWidth / 2f, -Rendering.screenHeight / 2f, base.transform.localPosition.z);
			break;
		// Left, Right, Top and Bottom move only one axis and keep the other coordinate as placed.
		case UIScreenPositions.Left:
			base.transform.localPosition = new Vector3(-Rendering.screenWidth / 2f, base.transform.localPosition.y, base.transform.localPosition.z);
			break;
		case UIScreenPositions.Right:
			base.transform.localPosition = new Vector3(Rendering.screenWidth / 2f, base.transform.localPosition.y, base.transform.localPosition.z);
			break;
		case UIScreenPositions.Top:
			base.transform.localPosition = new Vector3(base.transform.localPosition.x, Rendering.screenHeight / 2f, base.transform.localPosition.z);
			break;
		case UIScreenPositions.Bottom:
			base.transform.localPosition = new Vector3(base.transform.localPosition.x, -Rendering.screenHeight / 2f, base.transform.localPosition.z);
			break;
		}
		// On screens narrower than tall, autoY adds yRatio times the extra height ratio; aspect
		// 0.5 gives inverseAspect 2 and adds yRatio to y.
		if (autoY && Rendering.adjustedAspectRatio < 1f)
		{
			float inverseAspect = 1f / Rendering.adjustedAspectRatio;
			base.transform.localPosition += offset + new Vector3(0f, yRatio * (inverseAspect - 1f), 0f);
		}
		else
		{
			base.transform.localPosition += offset;
		}
	}
}

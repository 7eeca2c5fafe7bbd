/*
 * Pins an object to a screen edge, corner or center at start, using Rendering's screen size around
 * a centered origin, then adds an offset. Each placement keeps local z, and any axis the chosen
 * position does not fix keeps its current value. With autoY set on a screen narrower than tall, y
 * is also shifted in proportion to how much taller than wide the screen is.
 */
using UnityEngine;

public class UIScreenPosition : MonoBehaviour
{
	public UIScreenPositions position;

	public bool autoY;

	public bool liveUpdate;

	public Vector3 offset = Vector3.zero;

	public float yRatio = 1f;

	private void Start()
	{
		// Values not listed here leave the position alone, so only the offset below is applied.
		switch (position)
		{
		case UIScreenPositions.LeftCenter:
			transform.localPosition = new Vector3(-Rendering.screenWidth / 2f, 0f, transform.localPosition.z);
			break;
		case UIScreenPositions.RightCenter:
			transform.localPosition = new Vector3(Rendering.screenWidth / 2f, 0f, transform.localPosition.z);
			break;
		case UIScreenPositions.TopCenter:
			transform.localPosition = new Vector3(0f, Rendering.screenHeight / 2f, transform.localPosition.z);
			break;
		case UIScreenPositions.BottomCenter:
			transform.localPosition = new Vector3(0f, -Rendering.screenHeight / 2f, transform.localPosition.z);
			break;
		case UIScreenPositions.TopLeft:
			transform.localPosition = new Vector3(-Rendering.screenWidth / 2f, Rendering.screenHeight / 2f, transform.localPosition.z);
			break;
		case UIScreenPositions.TopRight:
			transform.localPosition = new Vector3(Rendering.screenWidth / 2f, Rendering.screenHeight / 2f, transform.localPosition.z);
			break;
		case UIScreenPositions.BottomLeft:
			transform.localPosition = new Vector3(-Rendering.screenWidth / 2f, -Rendering.screenHeight / 2f, transform.localPosition.z);
			break;
		case UIScreenPositions.BottomRight:
			transform.localPosition = new Vector3(Rendering.screenWidth / 2f, -Rendering.screenHeight / 2f, transform.localPosition.z);
			break;
		case UIScreenPositions.Left:
			transform.localPosition = new Vector3(-Rendering.screenWidth / 2f, transform.localPosition.y, transform.localPosition.z);
			break;
		case UIScreenPositions.Right:
			transform.localPosition = new Vector3(Rendering.screenWidth / 2f, transform.localPosition.y, transform.localPosition.z);
			break;
		case UIScreenPositions.Top:
			transform.localPosition = new Vector3(transform.localPosition.x, Rendering.screenHeight / 2f, transform.localPosition.z);
			break;
		case UIScreenPositions.Bottom:
			transform.localPosition = new Vector3(transform.localPosition.x, -Rendering.screenHeight / 2f, transform.localPosition.z);
			break;
		}
		// On screens narrower than tall, autoY adds yRatio times the extra height ratio; aspect
		// 0.5 gives inverseAspect 2 and adds yRatio to y.
		if (autoY && Rendering.adjustedAspectRatio < 1f)
		{
			float inverseAspect = 1f / Rendering.adjustedAspectRatio;
			// Offset is added in both branches; e.g. aspect 0.75 gives inverseAspect about 1.33
			// and adds a third of yRatio to y.
			transform.localPosition += offset + new Vector3(0f, yRatio * (inverseAspect - 1f), 0f);
		}
		else
		{
			transform.localPosition += offset;
		}
	}
}

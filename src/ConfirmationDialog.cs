/*
 * Shows and hides a dialog by moving it along local z, and on OK calls the yes handlers before
 * hiding.
 */
using UnityEngine;

public class ConfirmationDialog : MonoBehaviour
{
	public float hiddenZ = 100f;

	public float visibleZ = -1f;

	public event System.Action userHitYes;

	private void setZ(float z)
	{
		Vector3 localPosition = transform.localPosition;
		localPosition.z = z;
		transform.localPosition = localPosition;
	}

	public void userPressedOK()
	{
		if (this.userHitYes != null)
		{
			this.userHitYes();
		}
		hide();
	}

	public bool isVisible()
	{
		return transform.localPosition.z == visibleZ;
	}

	public void show()
	{
		setZ(visibleZ);
	}

	public void hide()
	{
		// Hiding clears the yes handlers, so listeners must subscribe again for each showing.
		this.userHitYes = null;
		setZ(hiddenZ);
	}
}

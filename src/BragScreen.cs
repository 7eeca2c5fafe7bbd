/*
 * Connects a screen to a BragSystem that captures the score for sharing. Picking a share target
 * sets the system's state and calls brag. The system's events hide the listed objects and drop in
 * the logo before capture, cheer when it starts, and after it ends wait, flash, play a shutter
 * sound and restore the screen. initialize must run before any select handler, and OnDestroy
 * detaches the handlers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BragScreen : MonoBehaviour
{
	private BragSystem _bragSystem;
	
	public BragPhotoObjectLoader photoLoader;
	public Transform[] screenshotObjectsToHide;
	public Pulses cameraFlash;
	public GameObject logo;
	public float logoTargetY;
	
	public void initialize(int score)
	{
		_bragSystem = new BragSystem(score, photoLoader);
		_bragSystem.beginScreenshot += 		beginScreenshot;
		_bragSystem.endScreenshot += 		endScreenshot;
		_bragSystem.prepareForScreenShot +=	willBeginScreenshot;
		_bragSystem.cancelScreenShot +=		cancelScreenShot;
	}
	
	void OnDestroy()
	{
		if (_bragSystem != null)
		{
			_bragSystem.beginScreenshot -= 		beginScreenshot;
			_bragSystem.endScreenshot -=		endScreenshot;
			_bragSystem.prepareForScreenShot -=	willBeginScreenshot;
			_bragSystem.cancelScreenShot -=		cancelScreenShot;
			_bragSystem = null;
		}
	}

	void brag()
	{
		_bragSystem.brag();
	}
	
	void selectFacebook()
	{
		_bragSystem.setState(eBragState.BRAG_FACEBOOK);
		brag();
	}
	
	void selectTwitter()
	{
		_bragSystem.setState(eBragState.BRAG_TWITTER);
		brag();
	}
	
	void selectSMS()
	{
		_bragSystem.setState(eBragState.BRAG_SMS);
		brag();
	}
	
	void showFlash()
	{
		Vector3 pos = cameraFlash.transform.localPosition;
		// The flash is shown by moving it forward on z and hidden by moving it back.
		pos.z = -550;
		cameraFlash.transform.localPosition = pos;
		cameraFlash.Pulse();
	}
	void hideFlash()
	{
		Vector3 pos = cameraFlash.transform.localPosition;
		pos.z = 100;
		cameraFlash.transform.localPosition = pos;
	}
	
	void willBeginScreenshot()
	{
		Debug.Log("Will Begin Screenshot");
		foreach(Transform t in screenshotObjectsToHide)
		{
			Rendering.HideObject(t);
		}
		
		Vector3 pos = logo.transform.localPosition;
		pos.y = logoTargetY;
		logo.transform.localPosition = pos;
	}
	
	void beginScreenshot()
	{
		Debug.Log("Begin Screenshot");
		AudioManager.Play("fruit_cheer");
	}
	
	void endScreenshot()
	{
		Debug.Log("End Screenshot");
		// Runs as a coroutine so the flash and restore happen over time after this callback
		// returns.
		StartCoroutine("endScreenshotDelay");
	}

	void cancelScreenShot()
	{
		Debug.Log("Cancel Screenshot");
		resetScreen();
	}

	/// <summary>
	/// A cancel restores the screen at once: the hidden objects come back, the logo is parked far
	/// off-screen, and the flash is moved back.
	/// </summary>
	void resetScreen()
	{
		foreach(Transform t in screenshotObjectsToHide)
		{
			Rendering.ShowObject(t);
		}

		Vector3 pos = logo.transform.localPosition;
		pos.y = -100000;
		logo.transform.localPosition = pos;

		hideFlash();
	}
	
	IEnumerator endScreenshotDelay()
	{
		// Waits half a second before the flash, then one more second before restoring the screen.
		yield return new WaitForSeconds(0.5f);
		showFlash();
		AudioManager.Play("camera_shutter");
		
		yield return new WaitForSeconds(1f);
		resetScreen();
	}
}

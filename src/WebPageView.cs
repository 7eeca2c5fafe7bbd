/*
 * Opens a URL in the Android plugin's web view, using a component found in the scene on first
 * access.
 */
using UnityEngine;

public class WebPageView : MonoBehaviour {
	static private WebPageView _instance;

	static public WebPageView instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType(typeof(WebPageView)) as WebPageView;
			}
			
			return _instance;
		}
	}

	public void showWebPage(string url) {
		EtceteraAndroid.showWebView("", url);
	}
}

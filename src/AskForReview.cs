/*
 * Decides whether to show an in-app review prompt and records how the player answered. Start loads
 * translated texts, subscribes to the Android plugin's answer events and picks a remote-config
 * test group. If the prompt is due, it is shown after promptDelay, either at once or once the
 * current panel is one of showOnPanels. Answers arrive either as a messenger alert-button click
 * matched by label or as plugin events, and all go to the accept, later or decline handlers, which
 * log analytics and update the saved state. The saved answer, last prompt time and display count
 * use keys that include the bundle version, so a new version starts with none of them.
 */
using System;
using System.Collections;
using UnityEngine;

public class AskForReview : MonoBehaviour {
	/// <summary>
	/// Set in Awake, so instance returns whichever AskForReview woke most recently.
	/// </summary>
	private static AskForReview _instance;

	public string[] showOnPanels;
	/// <summary>
	/// Minimum gap after an accept or later answer before lastPromptExpired allows another prompt;
	/// 24 means one day after the stored time.
	/// </summary>
	public float hoursBetweenPrompts = 24.0f;
	public bool attemptAskOnStart = true;
	public float promptDelay = 1.0f;
	public string iTunesUrl = "itms-apps://ax.itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&id=APP_STORE_ID";
	public string title;
	public string message;
	public string acceptMsg;
	public string laterMsg;
	public string declineMsg;
	public bool verbose;

	private string androidUrl = "com.rallafen.Aquapop";

	public string testGroup = "default";
	public int playCount = 10;
	/// <summary>
	/// When true, shouldAskForReview returns true without checking connectivity, the saved answer,
	/// the time gap or the play count.
	/// </summary>
	public bool alwaysAsk = true;


	static public AskForReview instance {
		get { return _instance; }
	}

	private string versionNumber {
		get { return iOSBundleHelper.GetBundleVersion(); }
	}

	/// <summary>
	/// True when FlowManager's current panel name equals any entry in showOnPanels; PanelCheckLoop
	/// polls this.
	/// </summary>
	private bool isOnCorrectPanel {
		get {
			foreach (string panelName in showOnPanels) {
				if (panelName == FlowManager.instance.currentPanelName) {
					return true;
				}
			}
			return false;
		}
	}
	
	
	void Awake() {
		_instance = this;
		Messenger<string>.AddListener("EtceteraAlertButtonClicked", OnAlertButtonClicked);
	}

	void Start() {
		// These labels are later compared by exact text in OnAlertButtonClicked, so the button
		// text sent with a click must match these translations.
		title = Translations.Xlat ("getrewardcoins");
		message = Translations.Xlat("ratefruitpop");
		acceptMsg = Translations.Xlat("writereview");
		laterMsg = Translations.Xlat("maybelater");
		declineMsg = Translations.Xlat("noihate");
		
		EtceteraAndroidManager.askForReviewWillOpenMarketEvent += askForReviewWillOpenMarketEvent;
		EtceteraAndroidManager.askForReviewRemindMeLaterEvent += askForReviewRemindMeLaterEvent;
		EtceteraAndroidManager.askForReviewDontAskAgainEvent += askForReviewDontAskAgainEvent;

		// Must run before shouldAskForReview, because it may replace playCount, which
		// hasExceededPlayCount reads.
		LoadTestGroup();

		if (shouldAskForReview) {
			if (attemptAskOnStart) {
				ShowReviewDialog();
			} else {
				// Started by name so that MyOnDestroy can stop it with StopCoroutine(string).
				StartCoroutine("PanelCheckLoop");
			}
		}
	}

	#region Helpers

	/// <summary>
	/// Reading a missing key stores 0 first, so the key exists after the first read;
	/// ShowAlertPrompt increments it through get and then set, saving each time.
	/// </summary>
	private int displayCount {
		get {
			int defaultValue = 0;
			if (Persistence.HasKey(displayCountKey)) {
				return Persistence.GetInt(displayCountKey);
			} else {
				displayCount = defaultValue;
				return defaultValue;
			}
		}
		set {
			Persistence.SetInt(displayCountKey, value);
			Persistence.Save();
		}
	}

	private string displayCountKey {
		get { return "display_count_" + versionNumber; }
	}

	/// <summary>
	/// Keeps a player in the same group across runs. A stored index below count is returned as is.
	/// A missing index, or one at or above count, is replaced by a new random index from 0 to
	/// count-1 and stored; for example, a stored 2 is replaced when the config now lists only 2
	/// groups. Unlike the other keys, this key has no version suffix.
	/// </summary>
	private int getTestGroupId(int count) {
		var selected = UnityEngine.Random.Range(0, count);

		if (Persistence.HasKey(testGroupKey)) {
			selected = Persistence.GetInt(testGroupKey);
			// launching next version..
			if (selected >= count) {
				selected = UnityEngine.Random.Range(0, count);
			} else {
				return selected;
			}
		}

		Persistence.SetInt(testGroupKey, selected);
		return selected;
	}

	private string testGroupKey { get { return "ask_for_review_testgroup"; }}

	// The remote config's "askforreview" list holds the test groups; the player is kept in one
	// (getTestGroupId) whose name and play count apply.
	private void LoadTestGroup() {
		var groups = RemoteConfig.config.GetList<Properties>("askforreview");
		// With no groups in the config, the inspector values of testGroup and playCount stay in
		// force.
		if (groups.Count == 0) {
			return;
		}
		// Missing name or playcount entries fall back to the current field values.
		Properties group = groups[getTestGroupId(groups.Count)];
		testGroup = group.GetString("name", testGroup);
		playCount = group.GetInt("playcount", playCount);
	}

	#endregion // Helpers
	
	#region EtceteraAndroid

	public void ShowReviewDialog() {
		Debug.Log("showreviewdialog");
		// Started by name so that MyOnDestroy can stop a pending prompt.
		StartCoroutine("ShowReviewDialogDelayed");	
	}

	IEnumerator ShowReviewDialogDelayed() {
		yield return new WaitForSeconds(promptDelay);
		ShowAlertPrompt();
	}

	IEnumerator PanelCheckLoop() {
		// Checks every 0.2 seconds of scaled game time and keeps checking while the object lives;
		// once a matching panel shows, promptDelay still applies before the dialog.
		while (isOnCorrectPanel == false) {
			yield return new WaitForSeconds(0.2f);
		}

		ShowReviewDialog();
	}

	public void MyOnDestroy() {
		Messenger<string>.RemoveListener("EtceteraAlertButtonClicked", OnAlertButtonClicked);
		StopCoroutine("ShowReviewDialogDelayed");
		StopCoroutine("PanelCheckLoop");
	}

	void OnDestroy() {
		EtceteraAndroidManager.askForReviewWillOpenMarketEvent -= askForReviewWillOpenMarketEvent;
		EtceteraAndroidManager.askForReviewRemindMeLaterEvent -= askForReviewRemindMeLaterEvent;
		EtceteraAndroidManager.askForReviewDontAskAgainEvent -= askForReviewDontAskAgainEvent;
		Messenger<string>.RemoveListener("EtceteraAlertButtonClicked", OnAlertButtonClicked);
	}

	void OnAlertButtonClicked(string button) {
		// Button text is compared with the translated labels in order, and text matching none of
		// them is ignored.
		if (button == acceptMsg) {
			AcceptReview();
		} else if (button == laterMsg) {
			LaterReview();
		} else if (button == declineMsg) {
			DeclineReview();
		}
	}

	private void AcceptReview() {
		if (AnalyticsManager.instance) {
			AnalyticsManager.category1 = "ask_for_review";
			AnalyticsManager.category2 = testGroup;
			AnalyticsManager.eventValue = displayCount;
			AnalyticsManager.instance.logEvent("accept_review");
		}

		// Accepting turns prompts off for this version and also records the time.
		reviewsEnabled = false;
		lastPromptedAt = nowAsString;
	}

	IEnumerator RewardCoins() {
		yield return new WaitForSeconds(0.2f);
	}
	
	private void LaterReview() {
		if (AnalyticsManager.instance) {
			AnalyticsManager.category1 = "ask_for_review";
			AnalyticsManager.category2 = testGroup;
			AnalyticsManager.eventValue = displayCount;
			AnalyticsManager.instance.logEvent("review_later");
		}

		// Only the time is recorded, so prompting can resume after hoursBetweenPrompts.
		lastPromptedAt = nowAsString;
	}

	private void DeclineReview() {
		if (AnalyticsManager.instance) {
			AnalyticsManager.category1 = "ask_for_review";
			AnalyticsManager.category2 = testGroup;
			AnalyticsManager.eventValue = displayCount;
			AnalyticsManager.instance.logEvent("decline_review");
		}

		// Declining turns prompts off for this version without touching the prompt time.
		reviewsEnabled = false;
	}

	private void DoRedirect(string url) {
		Application.OpenURL(url);
	}

	private string redirectURL {
		get { return androidUrl; }
	}

	#endregion // EtceteraAndroid

	#region Properties

	private bool shouldAskForReview {
		get {
			if (alwaysAsk) { return true; }
			
			// All four checks must pass; the saved answer and the time gap come from
			// version-suffixed keys.
			return Device.isInternetCapable() && 
					reviewsEnabled && lastPromptExpired && 
					hasExceededPlayCount;
		}
	}

	private bool hasExceededPlayCount {
		get {
			return PlayerData.instance.playCount >= playCount;
		}
	}

	private bool lastPromptExpired {
		get {
			// Parses the RFC 1123 text written by nowAsString, or the fixed fallback from
			// lastPromptedAt when nothing is stored.
			var lastPromptDate = System.DateTime.Parse(lastPromptedAt, System.Globalization.CultureInfo.InvariantCulture);
			var current = System.DateTime.Now;
			return current >= lastPromptDate.AddHours(hoursBetweenPrompts);
		}
	}

	private string enabledKey { get { return "AskForReview_reviewsEnabled_" + versionNumber; } }
	private string lastPromptKey { get { return "AskForReview_lastReview" + versionNumber; } }

	private bool reviewsEnabled {

		get {
			// A missing key means the player has not answered yet, so prompts are allowed.
			if (Persistence.HasKey(enabledKey)) {
				return Persistence.GetInt(enabledKey) == 1;
			} else {
				return true;
			}
		}

		set {
			Persistence.SetInt(enabledKey, value ? 1 : 0);
			Persistence.Save();
		}
	}

	private string lastPromptedAt {
		get {
			if (Persistence.HasKey(lastPromptKey)) {
				return Persistence.GetString(lastPromptKey);
			} else {
				return "2000-01-01";
			}
		}
		
		set {
			Persistence.SetString(lastPromptKey, value);
			Persistence.Save();
		}
	}

	private string nowAsString {
		get {
			// The "r" format gives an RFC 1123 string in GMT, which lastPromptExpired parses back.
			return System.DateTime.UtcNow.ToString("r");
		}
	}

	#endregion
	
	#region Debug
	
	void ShowAlertPrompt() {
		// Counted when the dialog is requested, before the player answers; this count becomes the
		// eventValue of the later answer's analytics event.
		displayCount++;
		Debug.Log("showalertprompt");
		EtceteraAndroid.askForReviewNow(title, message, androidUrl, false);
	}

	void askForReviewWillOpenMarketEvent() {
		Debug.Log("inside askForReviewWillOpenMarketEvent");
		AcceptReview();
	}
	
	void askForReviewDontAskAgainEvent() {
		DeclineReview();
	}
	
	void askForReviewRemindMeLaterEvent() {
		LaterReview();
	}

	void Log(string msg) {
		if (verbose == true) {
			Debug.Log("[AskForReview]" + msg);
		}
	}

	#endregion
}

/*
 * Backs the options panel. The audio sliders and the notification and tournament toggles write
 * straight to Persistence or PlayerData as they change. After each panel transition, LoadSettings
 * copies the stored values back into the controls and applies the volumes. The transition delegate
 * is temporary, so it is re-added half a second after each time it fires. Without a valid Facebook
 * session, the Facebook button is pushed back in z and the support button takes its x position.
 * Positions cached in Start restore the layout when a session exists.
 */
using UnityEngine;

public class OptionsManager : MonoBehaviour, GameScreen {

	public UISlider musicSlider;
	public UISlider fxSlider;
	public UIStateToggleBtn tournamentButton;
	public UIStateToggleBtn remindersButton;
	public UIStateToggleBtn soloTournamentUsersButton;
	public UIPanel optionsPanel;
	public GameObject facebookButton;
	public GameObject languageButton;
	public GameObject supportButton;
	
	/// <summary>
	/// Cached in Start and used by updateFaceBook to restore or shift the buttons.
	/// </summary>
	Vector3 cachedFBPos;
	Vector3 cachedLGPos;
	Vector3 cachedSBPos;
    
    /// <summary>
    /// Setting z to 1000 moves the Facebook button behind the rest of the panel. The support button
    /// takes its cached position with the Facebook button's x. The language button is repositioned
    /// only in the branch where a session is valid.
    /// </summary>
    void updateFaceBook() {
		if(!(FacebookFacade.instance.IsSessionValid()))
		{
			Vector3 p = facebookButton.transform.localPosition;
			p.z = 1000f;
			facebookButton.transform.localPosition = p;
			Vector3 sP = cachedSBPos;
			sP.x = p.x;
			
			supportButton.transform.localPosition = sP;
		}else{
			facebookButton.transform.localPosition = cachedFBPos;
			supportButton.transform.localPosition = cachedSBPos;
			languageButton.transform.localPosition = cachedLGPos;
		}
	}
    
    void Start()
    {
		musicSlider.SetInputDelegate(OnMusicSliderInput);
		fxSlider.SetInputDelegate(OnFxSliderInput);
		tournamentButton.SetValueChangedDelegate( this.OnTournamentNotificationsValueChanged );
		
		remindersButton.SetValueChangedDelegate( this.OnReminderNotificationsValueChanged );
		
		soloTournamentUsersButton.SetValueChangedDelegate(OnAlwaysShowSoloTournamentUsersValueChanged);
		
		// refreshTransitionDelegate re-adds this delegate after each transition so it keeps
		// firing.
		optionsPanel.AddTempTransitionDelegate( this.TransitionCompleteDelegate );

		// These positions must be cached before updateFaceBook runs, and it first runs from
		// LoadSettings after a transition.
		cachedFBPos = facebookButton.transform.localPosition;
		cachedSBPos = supportButton.transform.localPosition;
		cachedLGPos = languageButton.transform.localPosition;
    }
    
	void OnDestroy() {
		musicSlider.RemoveInputDelegate(OnMusicSliderInput);
		fxSlider.RemoveInputDelegate(OnFxSliderInput);
		tournamentButton.RemoveValueChangedDelegate( this.OnTournamentNotificationsValueChanged );
		remindersButton.RemoveValueChangedDelegate( this.OnReminderNotificationsValueChanged );
		soloTournamentUsersButton.RemoveValueChangedDelegate(OnAlwaysShowSoloTournamentUsersValueChanged);
	}
	
	void refreshTransitionDelegate() {
		optionsPanel.AddTempTransitionDelegate( this.TransitionCompleteDelegate );
	}
	
	void TransitionCompleteDelegate(UIPanelBase panel, EZTransition transition) {
		LoadSettings();
		// Invoke looks the method up by its name string, so renaming refreshTransitionDelegate
		// without changing this string silently stops settings from reloading.
		this.Invoke("refreshTransitionDelegate", 0.5f);
	}
	
	/// <summary>
	/// A missing key leaves that control as it is. Volumes are always applied from the current
	/// slider values, and the stored reminder setting also enables or disables local notifications.
	/// </summary>
	void LoadSettings() {
		if (Persistence.HasKey("MusicVolume")) {
			musicSlider.Value = Persistence.GetFloat("MusicVolume", 0.9f);
		}
		if (Persistence.HasKey("FxVolume")) {
			fxSlider.Value = Persistence.GetFloat("FxVolume", 0.9f);
		}
		if (Persistence.HasKey("TournamentNotifications")) {
			tournamentButton.SetToggleState( Persistence.GetBool("TournamentNotifications") ? "On" : "Off" );
		}
		if (Persistence.HasKey("ReminderNotifications")) {
			remindersButton.SetToggleState( Persistence.GetBool("ReminderNotifications") ? "On" : "Off" );
			
			if(Persistence.GetBool("ReminderNotifications")) {
				LocalNotifications.enable();
			} else {
				LocalNotifications.disable();
			}
		}
		// Read from PlayerData on every load, with no key check.
		soloTournamentUsersButton.SetToggleState(PlayerData.instance.alwaysShowFakeTournamentUsers ? "On" : "Off");
		
		AudioManager.SetMusicVolume(musicSlider.Value);
		AudioManager.SetFxVolume(fxSlider.Value);
		
		updateFaceBook();
	}
	
	/// <summary>
	/// Writes every control's state at once, the same values the handlers below write one at a
	/// time.
	/// </summary>
	void SavePreferences() {
		Persistence.SetFloat("MusicVolume", musicSlider.Value);
		Persistence.SetFloat("FxVolume", fxSlider.Value);
		Persistence.SetBool("TournamentNotifications", tournamentButton.StateName == "On");
		Persistence.SetBool("ReminderNotifications", remindersButton.StateName == "On");
		PlayerData.instance.alwaysShowFakeTournamentUsers = soloTournamentUsersButton.StateName == "On";
	}
	
	/// <summary>
	/// The toggle's "On" state is stored as true and any other state as false.
	/// </summary>
	void OnTournamentNotificationsValueChanged( IUIObject obj )
	{
		Persistence.SetBool("TournamentNotifications", tournamentButton.StateName == "On");
	}
	
	void OnReminderNotificationsValueChanged( IUIObject obj )
	{
		Persistence.SetBool("ReminderNotifications", remindersButton.StateName == "On");
	}
		
	void OnAlwaysShowSoloTournamentUsersValueChanged(IUIObject obj) {
		PlayerData.instance.alwaysShowFakeTournamentUsers = soloTournamentUsersButton.StateName == "On";
	}
	
	
	void languagePick (IUIObject obj)
	{
		Debug.Log("OptionsManager::languagePick");
	}
	
	/// <summary>
	/// Applies and saves the volume on every slider input event, not only when the drag ends.
	/// </summary>
	void OnMusicSliderInput(ref POINTER_INFO ptr) {
        AudioManager.SetMusicVolume(musicSlider.Value);
		Persistence.SetFloat("MusicVolume", musicSlider.Value);
	}
	
	void OnFxSliderInput(ref POINTER_INFO ptr) {
        AudioManager.SetFxVolume(fxSlider.Value);
		Persistence.SetFloat("FxVolume", fxSlider.Value);
	}
	
	/// <summary>
	/// Clears the current user and switches to the returning-user flow, then re-lays out the
	/// buttons for the invalid session.
	/// </summary>
	void logoutFacebook ()
	{
		Debug.Log("OptionsManager::logoutFacebook");
		FacebookFacade.instance.Logout();
		FacebookHighscores.instance.currentUser = null;
		FlowManager.instance.setFlow(FlowManagerFlows.ReturnUser);
		updateFaceBook();
	}

	/// <summary>
	/// Escape closes the options by popping the panel off the flow manager.
	/// </summary>
	public void userPressedEscape()
	{
		FlowManager.instance.popPanel();
	}
	
	public void appEnteredForeground()
	{
	}
	
	public void servePanel()
	{
	}
	
	public void unservePanel()
	{
	}
}

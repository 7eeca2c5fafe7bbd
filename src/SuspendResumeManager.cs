using System;
using System.Globalization;
using UnityEngine;

/**
 * Handle On Pause and On Start events from Unity.
 */
public class SuspendResumeManager : MonoBehaviour
{
    private const string FBTokenExtendKey = "FBTokenExtend";
    private const double hoursBetweenPrompts = 24.0f;

    public UIPanelManager panelManager;

    private void Awake()
    {
        ExtendFBToken();
    }

    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            #if UNITY_IPHONE || UNITY_ANDROID

			// Make sure we're on Contest Scene, are we display Pause Panel on the board
			if (ApplicationState.currentUserLocationInApplication == userAppLocation.kUserIn_Game 
			    && panelManager != null
			    && Spectrum.instance.mode != SpectrumMode.Tutorial)
			{
		        panelManager.BringInImmediate("Pause Panel");

                Spectrum.instance.OnPausePressed();
			}
            #endif
        }
        else
        {
			if (ApplicationState.currentUserLocationInApplication == userAppLocation.kUserIn_Game && panelManager != null)
			{
                ExtendFBToken();
			}

			if (ApplicationState.currentUserLocationInApplication == userAppLocation.kUserIn_FrontEnd)
				FlowManager.instance.appEnteredForeground();

			if (TimeManager.instance != null)
				TimeManager.instance.appEnteredForeground();
		}

        Persistence.Save();
    }

    private void OnApplicationQuit()
    {
        Persistence.Save();
    }

    private void ExtendFBToken()
    {
        if (FacebookTournament.isFacebookConnected == false) return;

        String lastExtendTime = "2000-01-01";
        if (Persistence.HasKey(FBTokenExtendKey))
        {
            lastExtendTime = Persistence.GetString(FBTokenExtendKey);
        }

        DateTime lastExtendDateTime = DateTime.Parse(lastExtendTime, CultureInfo.InvariantCulture);
        DateTime currentDateTime = DateTime.Now;

        if (lastExtendDateTime.AddHours(hoursBetweenPrompts) < currentDateTime)
        {
            FacebookFacade.instance.ExtendAccessToken();
            string currentDateString = DateTime.UtcNow.ToString("r");
            Persistence.SetString(FBTokenExtendKey, currentDateString);
            Persistence.Save();
        }
        else
        {
            // Too soon to refresh the token, since we might spam the Facebook SDK with calls to their servers.
        }
    }
}

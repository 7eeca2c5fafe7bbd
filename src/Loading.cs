/*
 * Starts the social SDKs, reaches the achievement singleton and marks the user as in the front
 * end. It then pings the reward manager and loads the main menu scene asynchronously.
 */
using UnityEngine;


public class Loading : MonoBehaviour
{
    // Use this for initialization
    private void Start()
    {
        FacebookFacade.instance.init("YOUR_FACEBOOK_APP_ID");
        TwitterAndroid.init("YOUR_TWITTER_CONSUMER_KEY", "YOUR_TWITTER_CONSUMER_SECRET");

        AchievementSystem system = AchievementSystem.instance;
        // Only reads the instance, so the singleton is reached during loading.
        system.ToString();

        ApplicationState.currentUserLocationInApplication = userAppLocation.kUserIn_FrontEnd;

		VirtualRewardManager.instance.ping();

		Application.LoadLevelAsync("Main Menu");
	}
}

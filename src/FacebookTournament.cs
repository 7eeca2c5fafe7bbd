/*
 * Runs a tournament leaderboard screen that fills a scroll list either with Facebook friends'
 * scores or, with no Facebook session, with the builder's preset users plus the local player. With
 * a session, begin first ensures publish permissions and, if no current user is loaded, requests
 * the user and then the scores. OnScoreResponse merges the local weekly high score into the
 * response, builds a sorted list that may include fake users, loads avatars in coroutines and
 * reports friend-count analytics. The loading flag, the z depth of the buttons and
 * currentUserIndex are shared state: the list builders set currentUserIndex, and Update scrolls to
 * that row once loading ends. A coroutine refreshes the countdown to the next weekly reset every
 * second, and PlayerPrefs keys hold the reset date, the analytics baselines and a
 * once-per-24-hours nudge limit for each friend.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using P31RestKit;

using UnityEngine;

/// <summary>
/// handles the facebok tournament screen
/// </summary>
public class FacebookTournament : MonoBehaviour, GameScreen

{
	/// <summary>
	/// Gates only the messages sent through Log; the direct Debug.Log calls in the analytics code
	/// always print.
	/// </summary>
	public	bool verbose = true;

	public	SinglePlayerTournamentListBuilder singleTournamentBuilder;
	public	GameObject soloFBTournamentPrefab;

	public	UIScrollList fbTournamentScrollList;

	public	UIPanel fbScreenPanel;
    public	UIButton soloFBConnectButton;
    public	UIButton challengeFBButton;
    public	SpriteText countdownText;
	public	GameObject fbButtonContainer;
	public	SpriteText loadingText;

	/// <summary>
	/// Set from the size of the score response in OnScoreResponse, then read by findFriendRange and
	/// sendFBanalyticsPWF.
	/// </summary>
	int FBfriendCount;
	/// <summary>
	/// Segments of the analytics event paths sent in sendFBanalyticsPWF.
	/// </summary>
	string fbConnect = "FB_Connect";
	string fbFriends = "Friends_Connected";
	string fbDAUupdate = "DAU_Update";
	string fbOnConnect = "On_Connection";
	string fbSocialGraph = "Social_Graph_Growth";
	/// <summary>
	/// PlayerPrefs keys: only the presence of fbFriendTime is checked, fbFriendLast holds the time
	/// of the last report, and fbFriendOrig and fbFriendNow hold the first and the last reported
	/// friend counts.
	/// </summary>
	string fbFriendTime = "FBfriendTime";
	string fbFriendLast = "FBfriendLast";
	string fbFriendOrig = "FBfriendOrig";
	string fbFriendNow = "FBfriendNow";

	/// <summary>
	/// False when no facade instance exists; otherwise both internet capability and a valid session
	/// are required.
	/// </summary>
	public static bool isFacebookConnected
	{
		get
		{
			if (FacebookFacade.instance == null)
				return false;
			return Device.isInternetCapable() && FacebookFacade.instance.IsSessionValid();
		}
	}

	/// <summary>
	/// Assigned in Awake, so it stays null until this component has awoken.
	/// </summary>
	private static FacebookTournament _instance;

	public static FacebookTournament instance
	{
		get
		{
			return _instance;
		}
	}

	void Awake()
	{
        // Uses the property setter, so the loading text shows and the button container moves back
        // before any data arrives.
        loading = true;
		_instance = this;
		fbScreenPanel.AddTempTransitionDelegate(TransitionCompleteDelegate);
	}

	void TransitionCompleteDelegate(UIPanelBase panel, EZTransition transition)
	{
	}

	void refreshTransitionDelegate()
	{
		fbScreenPanel.AddTempTransitionDelegate(TransitionCompleteDelegate);
	}

	public void begin()
	{
		if (isFacebookConnected)
		{
            // begin is handed over as the callback; when this returns false, this call stops here
            // and the countdown is not started on this pass.
            if(!FacebookFacade.instance.ReauthorizeWithPublishPermissions(begin))
                return;
			
			// Both branches end in OnScoreResponse, either directly or through
			// OnCurrentUserLoaded, which loads the user first. loading stays true until then.
			if (FacebookHighscores.instance.currentUser == null)
			{
				Log("0) User is null");
				FacebookHighscores.instance.requestCurrentUserInfo(OnCurrentUserLoaded);
			}
			else
			{
				Log("Requesting scores...");
				FacebookHighscores.instance.requestScores(OnScoreResponse);
			}

			// The z offset works as this screen's show/hide switch: 1000 pushes a button back and
			// -50 brings it forward.
			Vector3 pos = soloFBConnectButton.transform.localPosition;
			pos.z = 1000f;
			soloFBConnectButton.transform.localPosition = pos;
		}
		else
		{
			// begin never clears the list itself, so a second offline call without reStart appends
			// a second set of rows.
			fillWithSoloTourneyData();

			loading = false;

			Vector3 pos = soloFBConnectButton.transform.localPosition;
			pos.z = -50;
				
            soloFBConnectButton.transform.localPosition = pos;
			
			pos = challengeFBButton.transform.localPosition;
			pos.z = 1000;
			
            challengeFBButton.transform.localPosition = pos;
		}
		
		// A countdown left from an earlier begin is stopped, so only one runs.
		StopCoroutine("UpdateCountdownText");
		// Stopping by string only affects coroutines that were started by string, which is why
		// this call also passes the name.
		StartCoroutine("UpdateCountdownText");
	}

	bool _loading = true;
	/// <summary>
	/// When true, shows the loading text and pushes the button container to z 10000; when false,
	/// hides the text and brings the container forward to z -1.
	/// </summary>
	bool loading
	{
		get
		{
			return _loading;
		}
		set
		{
			_loading = value;
			loadingText.gameObject.SetActive(value);
			if (_loading)
			{
				Vector3 position = fbButtonContainer.transform.localPosition;
				position.z = 10000;
				fbButtonContainer.transform.localPosition = position;
			}
			else
			{
				Vector3 position = fbButtonContainer.transform.localPosition;
				position.z = -1;
				fbButtonContainer.transform.localPosition = position;
			}
		}
	}

	/// <summary>
	/// Increments position before using it, so ranks are 1-based. Ranks 1 to 3 get an empty number
	/// text and rely on the badge, while ranks from 4 upward show the number.
	/// </summary>
	void addLocalPlayer(SoloTournamentListItem self, GameObject playerObject, ref int position)
	{
		position++;
		
		UIListItemContainer playerListItem = playerObject.GetComponent<UIListItemContainer>();		
		fbTournamentScrollList.AddItem(playerListItem);
		
		self.SetBadge(singleTournamentBuilder.GetBadgeForPosition(position));
		self.position.Text = (position > 3) ? position.ToString() :  string.Empty;
	}
	
	/// <summary>
	/// Inserts the local player just before the first preset user with a strictly lower score. With
	/// scores 500, 300 and 100 and a weekly high of 300, the ranks are 500 first, 300 second, the
	/// local player third and 100 fourth, and currentUserIndex ends at 2. This gives a true ranking
	/// only if the builder's users come in descending score order.
	/// </summary>
	void fillWithSoloTourneyData()
	{
		GameObject playerObject = Instantiate(soloFBTournamentPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		
		SoloTournamentListItem self = playerObject.GetComponent<SoloTournamentListItem>();
		
		int thisScore = FacebookHighscores.thisWeekHighScore;
		self.scoreText.Text = thisScore.ToString("n0");
		self.userName.Text = "YOU";
		self.icon.renderer.material.mainTexture = singleTournamentBuilder.face_player;
		// Orange marks the local player's row, the same colour used in the Facebook list.
		self.backgroundButton.Color = new Color(1.0f, 0.3f, 0.0f, 1.0f);

		self.tournament = this;
		
		bool selfHasBeenDetermined = false;
		
		List<SinglePlayerTournamentUser> testUsers = singleTournamentBuilder.users;
		
		// Counts the rows placed above the local player, giving the zero-based row that Update
		// scrolls to. If no user scores lower, it equals the number of users and the local player
		// is appended last.
		currentUserIndex = 0;
		
		int position = 0;
		foreach (SinglePlayerTournamentUser user in testUsers)
		{
			GameObject anotherObject = Instantiate(soloFBTournamentPrefab, Vector3.zero, Quaternion.identity) as GameObject;

			SoloTournamentListItem itemData = anotherObject.GetComponent<SoloTournamentListItem>();
			UIListItemContainer listItem = anotherObject.GetComponent<UIListItemContainer>();
			
			itemData.InitializeWithUser(user);

			if (user.score < thisScore && !selfHasBeenDetermined)
			{
				// self should be added first...
				selfHasBeenDetermined = true;

				addLocalPlayer(self, playerObject, ref position);
			}
			else if (!selfHasBeenDetermined)
			{
				currentUserIndex++;
			}
			
			position++;				
			
			fbTournamentScrollList.AddItem(listItem);

			itemData.SetBadge(singleTournamentBuilder.GetBadgeForPosition(position));
			itemData.position.Text = (position > 3) ? position.ToString() :  string.Empty;
			
			itemData.tournament = this;
		}
		
		// Every preset user scored at least as much as the local player, so the local player goes
		// last.
		if (!selfHasBeenDetermined)
		{
			addLocalPlayer(self, playerObject, ref position);
		}
	}
	
	IEnumerator UpdateCountdownText()
	{
		while (true)
		{
			// The implicit bool check on the Unity object skips a missing or destroyed label, and
			// the text is only assigned when it changes.
			if (countdownText && countdownText.Text != timeUntilResetText)
			{
				countdownText.Text = timeUntilResetText;
			}
			
			yield return new WaitForSeconds(1);
		}
	}
	
	public void reStart()
	{
        // Shows the loading state and removes the old rows before begin adds new ones.
        loading = true;

        fbTournamentScrollList.ClearList(true);

        begin();
	}
	/// <summary>
	/// Supplies the plural suffix argument for the "days" format: "s" for any count other than 1 in
	/// the five listed languages, and nothing in any other language.
	/// </summary>
	string pluraldays(int days)
	{
		switch (Translations.Language){
		case "en":
		case "de":
		case "fr":
		case "it":
		case "es":
			return (days == 1) ? string.Empty : "s";
		default:
			return string.Empty;
		}
	}

	public string timeUntilResetText
	{
		get
		{
			TimeSpan reset = timeUntilReset;
			
			// Takes whole units by subtracting the larger parts. For 1 day 12 h 30 min 15 s: days
			// 1, hours (int)(36.504 - 24) = 12, minutes (int)(2190.25 - 720 - 1440) = 30, seconds
			// (int)(131415 - 1800 - 43200 - 86400) = 15.
			int days = (int)reset.TotalDays;
			int hours = (int)(reset.TotalHours - (days * 24));
			int minutes = (int)((reset.TotalMinutes - (hours * 60)) - (days * 24 * 60));
			int seconds = (int)((reset.TotalSeconds - (minutes * 60)) - (60 * 60 * hours) - (60 * 60 * 24 * days));

			// The translated "days" string takes five arguments in this order: days, plural
			// suffix, hours, minutes and seconds.
			return string.Format(Translations.Xlat("days"),days,pluraldays(days),hours,minutes,seconds);
		}
	}
	
	public TimeSpan timeUntilReset
	{
		get
		{
			// The stored reset is parsed from a long date string, so it falls at midnight local
			// time.
			return new TimeSpan(nextTournamentReset.Ticks - DateTime.Now.Ticks);
		}
	}
	
	/// <summary>
	/// The cached value is refreshed whenever it is no longer after the current time.
	/// </summary>
	DateTime _cachedResetTime;
	bool _timeCached = false;
	public DateTime nextTournamentReset
	{
		get
		{
			// The result is cached until that reset passes; changes to the stored key before then
			// are not seen.
			if (!_timeCached || _cachedResetTime <= DateTime.Now)
			{
				// The key is written here only once. A stored reset date that has passed is left for
				// FacebookHighscores.thisWeekHighScore to move on (with the weekly reset), and the
				// next Monday at midnight is shown meanwhile.
				if (!PlayerPrefs.HasKey("NextTournamentReset"))
				{
					// first time, just grab the datetime and format to a string for Monday 
					DateTime nextReset = FacebookHighscores.NextDay(DateTime.Now, DayOfWeek.Monday);
					// Written with the invariant culture so the invariant-culture parse below
					// reads it back the same way whatever the device locale.
					PlayerPrefs.SetString("NextTournamentReset", nextReset.ToString("D", System.Globalization.CultureInfo.InvariantCulture));
				}
				
				// we have a key, just set the appropriate date time string
				_cachedResetTime = DateTime.Parse(PlayerPrefs.GetString("NextTournamentReset"), System.Globalization.CultureInfo.InvariantCulture);
				// The fallback is truncated to the date, so it also lands at midnight.
				if (_cachedResetTime <= DateTime.Now)
					_cachedResetTime = FacebookHighscores.NextDay(DateTime.Now, DayOfWeek.Monday).Date;
				_timeCached = true;
			}
			
			return _cachedResetTime;
		}
	}

	/// <summary>
	/// Raises the current user loaded event.
	/// </summary>
	/// <param name="obj">Object.</param>
	void OnCurrentUserLoaded(object obj)
	{
        // The stats screen gets the same user data when it exists. Scores are requested only after
        // the user has loaded, so OnScoreResponse has a current user ID to compare against.
        if(PlayerStatsScreen.instance)
        {
            PlayerStatsScreen.instance.OnCurrentUserLoaded(obj);
        }

		FacebookHighscores.instance.requestScores(OnScoreResponse);
	}

	/// <summary>
	/// Maps the friend count to an analytics bucket; for example, 7 gives "6-10". Only a negative
	/// count reaches the final return, and OnScoreResponse clamps the count at 0.
	/// </summary>
	string findFriendRange()
	{
		if (FBfriendCount == 0)
			return "0";
		if (FBfriendCount == 1)
			return "1";
		if (FBfriendCount == 2)
			return "2";
		if (FBfriendCount >= 3 && FBfriendCount <= 5)
			return "3-5";
		if (FBfriendCount >= 6 && FBfriendCount <= 10)
			return "6-10";
		if (FBfriendCount >= 11 && FBfriendCount <= 20)
			return "11-20";
		if (FBfriendCount >= 21 && FBfriendCount <= 30)
			return "21-30";
		if (FBfriendCount >= 31 && FBfriendCount <= 50)
			return "31-50";
		if (FBfriendCount >= 51 && FBfriendCount <= 100)
			return "51-100";
		if (FBfriendCount >= 101)
			return "101+";

		return "wtf";
	}

	/// <summary>
	/// The first call stores a baseline and sends On_Connection. Later calls report at most once
	/// per 24 hours after fbFriendLast, sending the count, total growth since the baseline, change
	/// since the last report and whole days since the last report. If AnalyticsManager is absent on
	/// a later call, nothing is stored either, so the next call tries again.
	/// </summary>
	void sendFBanalyticsPWF()
	{
		// check to see if we have a time in the playerprefs for FBfriendTime
		DateTime now_time = DateTime.Now;
		if (PlayerPrefs.HasKey(fbFriendTime))
		{
			Debug.Log("haskey FBfriendTime");
			// Parsed with the invariant culture, matching how fbFriendLast is always written.
			DateTime then_time = DateTime.Parse(Persistence.GetString(fbFriendLast), System.Globalization.CultureInfo.InvariantCulture);
			// The hours past a day since the last report, in total; above zero once more than a day
			// has passed.
			double test_hours = (now_time - then_time.AddHours(24)).TotalHours;
			Debug.Log("Now time=" +  now_time.ToString() + " Then time=" + then_time.ToString() + " Then+=" + then_time.AddHours(24).ToString());
			if (test_hours > 0)
			{
				if (AnalyticsManager.instance)
				{
					// With a baseline of 10 friends, 12 at the last report and 14 now, total
					// growth is 4 and daily growth is 2.
					int totalgrowth = FBfriendCount - PlayerPrefs.GetInt(fbFriendOrig);
					int daily = FBfriendCount - PlayerPrefs.GetInt(fbFriendNow); 
					TimeSpan ts = now_time - then_time;
					// Measured from the last report, not from the first connection; a report 30
					// hours ago gives 1.
					int days_since_connect = ts.Days;

					Debug.Log("repeat FBfriendCount=" + FBfriendCount.ToString() + " hours=" + test_hours + " totalgrowth=" + totalgrowth.ToString() + " daily=" + daily.ToString() + " days_since_connect=" + days_since_connect);
					PlayerPrefs.SetInt(fbFriendNow, FBfriendCount);
					PlayerPrefs.SetString(fbFriendLast, now_time.ToString(System.Globalization.CultureInfo.InvariantCulture));
					// FB_Connect:Friends_Connected:DAU_Update:<number_of_friends>:<friend_ranges>
					AnalyticsManager.instance.send(fbConnect, fbFriends, fbDAUupdate, FBfriendCount, findFriendRange());
					// FB_Connect:Friends_Connected:Social_Graph_Growth:<number>:total_growth 
					AnalyticsManager.instance.send(fbConnect, fbFriends, fbSocialGraph, totalgrowth, "total_growth");
					// FB_Connect:Friends_Connected:Social_Graph_Growth:<number>:daily_growth 
					AnalyticsManager.instance.send(fbConnect, fbFriends, fbSocialGraph, daily, "daily_growth");
					// FB_Connect:Friends_Connected:Social_Graph_Growth:<number>:days_since_connection 
					AnalyticsManager.instance.send(fbConnect, fbFriends, fbSocialGraph, days_since_connect, "days_since_connection");
				}
			}
			else
			{
				Debug.Log("NOT repeat FBfriendCount=" + FBfriendCount.ToString() + " hours=" + test_hours);
			}
		}
		else
		{
			// key doesn't exist, save time
			Debug.Log("first time FBfriendTime= " + FBfriendCount.ToString());
			// Only the existence of this key is checked later, so its format does not matter.
			PlayerPrefs.SetString(fbFriendTime, now_time.ToString());
			PlayerPrefs.SetString(fbFriendLast, now_time.ToString(System.Globalization.CultureInfo.InvariantCulture));
			PlayerPrefs.SetInt(fbFriendOrig, FBfriendCount);
			PlayerPrefs.SetInt(fbFriendNow, FBfriendCount);
			if (AnalyticsManager.instance)
			{
				//FB_Connect:Friends_Connected:On_Connection:<number_of_friends>:<friend_ranges>
				AnalyticsManager.instance.send(fbConnect, fbFriends, fbOnConnect, FBfriendCount, findFriendRange());
			}
		}
	}

	/// This is the default response. It handles the template for loading scores in most games.
	void OnScoreResponse(object obj)
	{
		Log("FacebookTournament::OnScoreResponse");
		// Clears loading first, then resets the friend count, the rows and the button depths, so
		// every response starts from an empty list.
		loading = false;

        FBfriendCount = 0;

		fbTournamentScrollList.ClearList(true);
		
		Vector3 pos = soloFBConnectButton.transform.localPosition;
		pos.z = 1000f;
		soloFBConnectButton.transform.localPosition = pos;
		
		pos = challengeFBButton.transform.localPosition;
		pos.z = -50;
		
		challengeFBButton.transform.localPosition = pos;

		Dictionary<string, object> response = obj as Dictionary<string, object>;

		// Expects a "data" list of entries, each with a "user" dictionary holding "id" and
		// optionally a "score"; anything else goes to the error branch.
		if (response != null && response.ContainsKey("data"))
		{
			List<object> dataObjects = response["data"] as List<object>;
			
			// Widened to long so the value stored back into the entry is a boxed long, like the
			// scores from the response.
			long thisScore = FacebookHighscores.thisWeekHighScore;

			Log("current user id: " + FacebookHighscores.instance.currentUserID);

			foreach (object dataObj in dataObjects)
			{
				Dictionary<string, object> dataEntry = dataObj as Dictionary<string, object>;
				
				if (dataEntry != null && dataEntry.ContainsKey("user"))
				{
					Dictionary<string, object> userEntry = dataEntry["user"] as Dictionary<string, object>;

					if (userEntry != null && userEntry.ContainsKey("id"))
					{
						Log("list user id: " + (string)userEntry["id"]);
						
						if(dataEntry.ContainsKey("score")){
							// An unboxing cast only works if the stored object is exactly a long.
							long entryScore = (long)dataEntry["score"];
							
							// overwrite all entries with current data where present
							Log("score for user[" + (string)userEntry["id"] + "]: " + entryScore);
							
							// The entry is replaced only for the current user, only when the local
							// weekly score is nonzero and higher than the server's, and only when
							// the multiplayer local player and its properties exist.
							if( MultiplayerManager.instance != null
								&& MultiplayerManager.instance.localPlayer != null
								&& MultiplayerManager.instance.localPlayer.properties != null
								&& FacebookHighscores.instance != null
								&& (string)userEntry["id"] == FacebookHighscores.instance.currentUserID
								&& thisScore > entryScore
								&& thisScore != 0 )
							{
								dataEntry["score"] = thisScore;
								Log("1) lastScore:" + thisScore);
							}
							else
							{
								dataEntry["score"] = entryScore;
								Log("2) entryScore:" + entryScore);
							}
						}
						else
						{
							Log("3) no score exists from FB, creating default score of 0");
							// Declared as long so the later (long) unboxing in
							// generateCombinedMultiplayerTournamentList accepts it; after this
							// loop, every entry with a user id has a score.
							long defaultScore = 0;
							dataEntry.Add("score",defaultScore);
						}
					}
				}
			}

			// create our combined entry list
			generateCombinedMultiplayerTournamentList(dataObjects);
            // Subtracts one on the assumption that the score list includes the current user, so a
            // response with three entries counts as two friends. An empty "data" list gives 0.
            FBfriendCount = Math.Max(dataObjects.Count - 1, 0);
			// Called after FBfriendCount is set, because the analytics read it.
			sendFBanalyticsPWF();
		}
		else
		{
			if (AnalyticsManager.instance)
			{
				// The failed response, or "null", is logged under errors/facebookconnect.
				AnalyticsManager.category1 = "errors";
				AnalyticsManager.category2 = "facebookconnect";
				AnalyticsManager.instance.logEvent(obj != null ? obj.ToString() : "null");
			}
			loadingText.Text = Translations.Xlat ("sharepop"); // this will usher people to play more and we'll communicate to them the Leagues and incentives
		}
	}

	/// <summary>
	/// -1 means there is nothing to scroll to. The list builders set a zero-based row index, and
	/// Update uses it once and then resets it.
	/// </summary>
	int currentUserIndex = -1;
	void Update()
	{
		// Scrolls only after loading has ended and while the tournament panel is the current one,
		// so a list built while another panel is shown is scrolled when the player arrives.
		if (!loading && 
			FlowManager.instance.currentPanelName == "Tournament Screen" &&
			currentUserIndex != -1)
		{
			Log("Scrolling to my score!");
			
			fbTournamentScrollList.ScrollToItem(currentUserIndex, 1.5f, EZAnimation.EASING_TYPE.Cubic_EaseInOut);
			currentUserIndex = -1;
		}
	}

	void assignTexture(SoloTournamentListItem item, Texture2D tex)
	{
		item.icon.renderer.material.mainTexture = tex;
	}

	/// <summary>
	/// Polls every 0.1 s for at most 10 s of Time.time. A timeout and a download error both take
	/// the else branch, and the icon keeps its current texture.
	/// </summary>
	IEnumerator loadImage(SoloTournamentListItem item, string url)
	{
		WWW www = new WWW(url);
		
		float stop = Time.time + 10.0f;
		while (!www.isDone && (stop > Time.time))
		{
			yield return new WaitForSeconds(0.1f); // waits in place here until file loads... this is a feature of Unity.
		}
		
		if (www != null && www.isDone && www.error == null)
		{
			// 50x50 is just a starting size; LoadImageIntoTexture replaces the contents with the
			// downloaded image. Clamp stops the edges from wrapping.
			Texture2D tex = new Texture2D(50, 50, TextureFormat.ARGB32, false);
            tex.wrapMode = TextureWrapMode.Clamp;

			www.LoadImageIntoTexture(tex);	
			assignTexture(item, tex);
			www.Dispose();
		}
		else
		{	// we timed out
			Debug.LogWarning("timeout when trying to load texture from url: " + url);
			
			www.Dispose();
		}
	}

	/// <summary>
	/// Keeps the first word and the first letter of the last word: "First Middle Last" becomes
	/// "First L.". A single word is returned unchanged. The split is on single space characters.
	/// </summary>
	string abbreviateLastInitialOfFacebookName(string name)
	{
		string[] nameSplit = name.Split(" "[0]);
		
		string shortenedName = nameSplit[0];
		
		string lastName = string.Empty;
		if (nameSplit.Length > 1)
		{
			lastName = nameSplit[nameSplit.Length-1];
			lastName = " " + lastName.Substring(0, 1) + ".";
		}

		return shortenedName + lastName;
	}
	
	/// <summary>
	/// Converts each response entry into a user, optionally adds the builder's fake users, sorts by
	/// descending score and instantiates one row for each. currentUserIndex starts at 0, so if the
	/// current user is absent, Update scrolls to the top row.
	/// </summary>
	void generateCombinedMultiplayerTournamentList(List<object> data)
	{
		currentUserIndex = 0;
		
		int position = 0;
		
		List<SinglePlayerTournamentUser> theCombinedTournamentList = new List<SinglePlayerTournamentUser>();
		
		foreach (object dataObj in data)
		{
			SinglePlayerTournamentUser friendUser = new SinglePlayerTournamentUser();
			
			Dictionary<string, object> dataEntry = dataObj as Dictionary<string,object>;
			
			Dictionary<string, object> userData = dataEntry["user"] as Dictionary<string, object>;
			if (userData.ContainsKey("name"))
			{
				string fullName = userData["name"] as string;
				friendUser.name = abbreviateLastInitialOfFacebookName(fullName); 
			}
			
			// only want one entry for self, so it has to be set here.
			if (FacebookHighscores.instance != null && (string)userData["id"] == FacebookHighscores.instance.currentUserID)
			{
				friendUser.fbUserType = USER_TYPE.kFB_USER_LOCAL;
				friendUser.score = FacebookHighscores.thisWeekHighScore;
			}
			else
			{
				friendUser.fbUserType = USER_TYPE.kFB_USER_REMOTE;
				
				if (dataEntry.ContainsKey("score"))
				{
					friendUser.score = (int)(long)dataEntry["score"];
				}
				
			}

            string id = (string)userData["id"];

            // The larger "normal" picture is only requested when the connection is known and fast.
            friendUser.texturePath = Device.isInternetDetermined() && Device.isInternetFast() ? 
				"http://graph.facebook.com/" + id + "/picture?type=normal" : "http://graph.facebook.com/" + id + "/picture";
			
			friendUser.userId = id;
			
			// OnScoreResponse gives every entry a score, so this replaces the value set above, the
			// local user's included. The value is narrowed from long to int.
			if (dataEntry.ContainsKey("score"))
			{
				friendUser.score = (int)(long)dataEntry["score"];
			}
			
			theCombinedTournamentList.Add(friendUser);
		}
		
		// this is controlled by the setting in playerdata
		if (PlayerData.instance.alwaysShowFakeTournamentUsers == true)
		{
			theCombinedTournamentList.AddRange(singleTournamentBuilder.users);
		}
		// Sorts by descending score, so rank order comes from the sort and not from the response
		// order.
		theCombinedTournamentList.Sort(new TournamentCellSorter());
		
		// Now we generate the list from the combination of fake users and REAL friends
		foreach (SinglePlayerTournamentUser user in theCombinedTournamentList)
		{		
			// Instantiating here. 
			// destroys the child when the scrollListItem is destroyed
			GameObject playerObject = Instantiate(soloFBTournamentPrefab, Vector3.zero, Quaternion.identity) as GameObject;
			
			SoloTournamentListItem itemData = playerObject.GetComponent<SoloTournamentListItem>();
			UIListItemContainer playerListItem = playerObject.GetComponent<UIListItemContainer>();
			
			itemData.InitializeWithUser(user);
			
			fbTournamentScrollList.AddItem(playerListItem);
			
			// Tints every second row, the 2nd, 4th and so on. The local row's orange, set later,
			// overrides it.
			if (position % 2 != 0)
			{
				itemData.backgroundButton.Color = new Color(0.38f, 0.84f, 0.985f, 1.0f);
			}
			
			// with this loading method, the current user is going to have an id key that matches the current user's id
			position++;
			
			itemData.SetBadge(singleTournamentBuilder.GetBadgeForPosition(position));
			itemData.position.Text = (position > 3) ? position.ToString() :  string.Empty;
			
			itemData.tournament = this;
			
			// CPU users carry their own texture; every other user's avatar is downloaded from
			// texturePath.
			if (user.fbUserType == USER_TYPE.kRANDOM_USER_CPU)
			{
				itemData.icon.renderer.material.mainTexture = user.texture;
			}
			else
			{
				StartCoroutine(loadImage(itemData, user.texturePath));
				
				if (user.fbUserType == USER_TYPE.kFB_USER_LOCAL)
				{
					// position has already been incremented, so subtracting 1 gives the zero-based
					// row for ScrollToItem.
					currentUserIndex = position-1;
					itemData.backgroundButton.Color = new Color(1.0f, 0.3f, 0.0f, 1.0f);
				}
				else if (LivesMessageManager.instance.CanRequestLifeFromUser(user.userId))
				{
					itemData.ShowRequestLifeButton();
				}
			}
		}
	}
	
	/// <summary>
	/// Used by the sort in generateCombinedMultiplayerTournamentList.
	/// </summary>
	public struct TournamentCellSorter : IComparer<SinglePlayerTournamentUser>
	{
		public int Compare(SinglePlayerTournamentUser x, SinglePlayerTournamentUser y)
		{
			// Higher scores sort first; equal scores compare as 0, so the comparer stays consistent
			// for List.Sort (the order of tied scores after it is not fixed).
			return y.score.CompareTo(x.score);
		}
	}
	
	public void showStatsScreenWithRemoteUserId(string id)
	{
		// Brings in the stats panel and then pushes it onto the flow manager's panel stack.
		FlowManager.instance.statsScreenPanel.BringIn();
		FlowManager.instance.pushPanel(FlowManagerPanels.StatsScreen);
	}
	
	/// <summary>
	/// Returns false for the player's own ID, and for an ID nudged within the past 24 hours with a
	/// stored time not in the future; in every other case, a null ID included, it returns true. A
	/// friend nudged 23 hours ago gives false, one nudged 25 hours ago gives true.
	/// </summary>
	public bool CanNudge(string playerID)
	{
		if(playerID != null && FacebookHighscores.instance.currentUser !=null && 
           FacebookHighscores.instance.currentUser.ContainsKey("id") &&
           (string)FacebookHighscores.instance.currentUser["id"] == playerID)
        {
			return false;
        }

		if (playerID != null && PlayerPrefs.HasKey("LastNudge-" + playerID))
		{
			// Read with the invariant culture, which parses the "r" pattern that NudgePlayer
			// writes.
			DateTime lastNudge = DateTime.Parse(PlayerPrefs.GetString("LastNudge-" + playerID), System.Globalization.CultureInfo.InvariantCulture);
			DateTime now = DateTime.Now;
			
			if (lastNudge > now.AddHours(-24) && lastNudge <= now)
			{
				return false;
			}
			
			return true;
		}
		
		return true;
	}
	
	void NudgePlayer(SoloTournamentListItem item)
	{
		string id = item.playerID;
		
		// The time is recorded before anything is sent, so CanNudge reports false for this friend
		// from now on even if sending fails.
		PlayerPrefs.SetString("LastNudge-" + id, DateTime.UtcNow.ToString("r"));
		
		if (AnalyticsManager.instance)
		{
			Dictionary<string, string> iMap = new Dictionary<string, string>();
			iMap.Add("TargetPlayerID", id);
			
			if(FacebookHighscores.instance.currentUser !=null && FacebookHighscores.instance.currentUser.ContainsKey("id")){
				iMap.Add("SourcePlayerID", (string)FacebookHighscores.instance.currentUser["id"]);
			}

			AnalyticsManager.category1 = "social";
			AnalyticsManager.category2 = "tournament";
			// An item with a score equal to the player's counts as "higher".
			AnalyticsManager.category3 = (FacebookHighscores.thisWeekHighScore > item.score) ? "lower" : "higher";
			
			AnalyticsManager.instance.logEventWithParameters("click_nudge", iMap); //social:fb:tournament:<nudged_lower_than_you/ nudged_higher_than_you>:123
		}
		
		// The score message is used only when both the weekly and the all-time highs are nonzero;
		// otherwise a generic invitation is sent.
		if (FacebookHighscores.thisWeekHighScore != 0 && FacebookHighscores.allTimeHighScore != 0)
		{
			TellAFriendMessage message = new TellAFriendMessage();
			
			message.to = id;
			
			string res = Translations.Xlat("iscoredtournament");
			// The translated text carries the placeholders {high} and {highest}, filled with the
			// weekly and all-time highs in grouped-number format.
			res = res.Replace("{high}", FacebookHighscores.thisWeekHighScore.ToString("n0"));
			message.body = res.Replace("{highest}", FacebookHighscores.allTimeHighScore.ToString("n0"));
			message.frictionless = true;
			
			TellAFriend.sendMessage(TellAFriendMethods.FacebookMessage, message);
		}
		else
		{
			TellAFriendMessage message = new TellAFriendMessage();
			
			message.to = id;
			message.body = Translations.Xlat("implayingtournament");
			message.frictionless = true;
			
			TellAFriend.sendMessage(TellAFriendMethods.FacebookMessage, message);
		}
	}
	
	public void attemptToTauntUserWithRemoteUserId(SoloTournamentListItem item)
	{
		// CanNudge is not checked here, so the 24-hour limit is only enforced where callers check
		// it.
		NudgePlayer(item);
	}
	
	public void userPressedEscape()
	{
		// Escape always returns to the play screen.
		FlowManager.instance.resetWithPlayScreen();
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

	private void Log(string msg)
	{
		// Prints only when verbose is set.
		if (verbose) Debug.Log(msg);
	}
}

/*
 * Runs full launches from the Preloader and checks what analytics, ads, daily coins, reminders,
 * the push token and menu helpers print or change. A later launch on the same DataPath goes
 * through Launch, which saves prefs after building the host and before the first scene, so a test
 * can put dates, streaks or counts in place. Results are read as text from the host's writer or
 * from PlayerPrefs, PlayerData and scene objects.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class RestTests
{
	// A launch on a data folder, after the prefs it is given are saved there.
	sealed class Launch
	{
		readonly StringWriter _out = new StringWriter();
		readonly GameHost _host;

		public Launch(string dataPath, Action prefs = null)
		{
			// The host is built before the prefs are set. They are then saved to disk before Start
			// runs any scene.
			_host = new GameHost(dataPath, 1, _out);
			if (prefs != null)
			{
				prefs();
				PlayerPrefs.Save();
			}
			_host.Start(null);
		}

		public string Output { get { return _out.ToString(); } }

		public string Run(params string[] commands)
		{
			// Run returns only what these commands printed. If 120 characters were already
			// written, start is 120 and Substring drops them.
			int start = _out.GetStringBuilder().Length;
			foreach (string command in commands)
				_host.Execute(command);
			return _out.ToString().Substring(start);
		}
	}

	[Fact]
	public void AnalyticsPrintsStartClickSurveySessionEndAndDeviceIds()
	{
		using (var game = new TestGame("Preloader"))
		{
			string output = game.Run("wait 2", "press Help Button", "press Endless Survey Button", "press Survey Close Button", "pause");
			Assert.Contains("Analytics event: main_menu [FTUE_Funnel/Play1/] value=1", output);
			Assert.Contains("Analytics event: help [ui/main_menu/] value=1", output);
			Assert.Contains("Analytics event: close [ui/endless_survey/endless_mode] value=0", output);
			// The session-end send is expected in the output after "pause".
			Assert.Contains("Analytics send: SessionEnd/Bucket0/OnExitInfo value=0 label=Ad_was_up", output);
			output = game.Run("resume", "press Play Button", "press Boosts Play Button");
			// The bundled boost purchase reports a cost of 0, tagged with this device's unique id.
			Assert.Contains("Analytics event: total_cost [spend/boosts/bundled] value=0 {UGDID=" + SystemInfo.deviceUniqueIdentifier + "}", output);
			game.Run("quit");

			// The second launch gives the "Play2" funnel event instead of the first-launch one.
			var again = new Launch(game.DataPath);
			output = again.Run("wait 2");
			Assert.Contains("main_menu [FTUE_Funnel/Play2/]", output);
			Assert.DoesNotContain("Play1", output);
		}
	}

	[Fact]
	public void AdsAreAskedForAfterTheCoolDownAndAnswerNoAd()
	{
		using (var game = new TestGame("Preloader"))
		{
			// A new user's first visit restarts the cool-down, so "More Games" shows nothing.
			Assert.Contains("AdController: interstitial skipped, cool-down running", game.Run("wait 2", "press More Games Button"));
			game.Run("quit");

			// A last-ad time long past puts the cool-down well behind, so this launch asks for
			// ads.
			var again = new Launch(game.DataPath, () => PlayerPrefs.SetString("AdQueue-LastAd", "Sat, 01 Jan 2000 00:00:00 GMT"));
			string output = again.Run("wait 2", "press More Games Button");
			Assert.Contains("AdController: Iddiction not initialized: not available", output);
			// The unavailable-interstitial message appears exactly twice in this launch's output.
			Assert.Equal(2, Regex.Matches(output, "AdController: no Iddiction interstitial available").Count);
			Assert.False(AdQueue.instance.isAdShowing());

			// The rewarded-video panel's button puts the upsell away.
			again.Run("press Video Ad Button");
			// The upsell screen's x becomes -500 after the video button.
			Assert.Equal(-500f, GameObject.Find("Suggest IAP Screen").transform.localPosition.x);
		}
	}

	[Fact]
	public void DailyCoinsPayOncePerDayByStreakAndAMissedDayRestartsIt()
	{
		using (var game = new TestGame())
		{
			// Today is taken once at the start and compared with the stored last day at the end.
			string today = DateTime.Now.Date.ToString("yyyy-MM-dd");
			// PlayCount 2 is written before this launch, which then pays day 1.
			var run = new Launch(game.DataPath, () => PlayerPrefs.SetInt("PlayCount", 2));
			Assert.Contains("text Daily Coins Reward: Day 1: 500 coins", run.Run("wait 1", "show"));
			// 20,500 is 500 above the 20,000 the player has before the reward.
			Assert.Equal(20500, PlayerData.instance.coins);
			run.Run("press Daily Coins Close Button");
			// The close button moves the popup to y 2000.
			Assert.Equal(new Vector3(0f, 2000f, 0f), GameObject.Find("Daily Coins Popup").transform.localPosition);
			run.Run("quit");

			// Same day: nothing more.
			run = new Launch(game.DataPath);
			run.Run("wait 1", "quit");
			// A launch on the same day leaves coins at 20,500.
			Assert.Equal(20500, PlayerData.instance.coins);

			// Yesterday on day 5 of the streak: day 6, beyond the list, pays its last entry.
			run = new Launch(game.DataPath, () => { PlayerPrefs.SetString("DailyCoinRewards-LastDay", DateTime.Now.Date.AddDays(-1).ToString("yyyy-MM-dd")); PlayerPrefs.SetInt("DailyCoinRewards-Streak", 5); });
			Assert.Contains("Day 6: 3000 coins", run.Run("wait 1", "show", "quit"));
			// Day 6 adds 3,000: 20,500 + 3,000 = 23,500.
			Assert.Equal(23500, PlayerData.instance.coins);

			// A missed day starts again at day 1.
			run = new Launch(game.DataPath, () => PlayerPrefs.SetString("DailyCoinRewards-LastDay", DateTime.Now.Date.AddDays(-2).ToString("yyyy-MM-dd")));
			Assert.Contains("Day 1: 500 coins", run.Run("wait 1", "show"));
			Assert.Equal(1, PlayerPrefs.GetInt("DailyCoinRewards-Streak"));
			// The streak is 1 again and the last day is today.
			Assert.Equal(today, PlayerPrefs.GetString("DailyCoinRewards-LastDay"));
		}
	}

	[Fact]
	public void RemindersToggleSchedulesEnabledSlotsAndCancels()
	{
		using (var game = new TestGame("Preloader"))
		{
			// Settings load again as the options panel leaves: the toggle now off cancels, then on schedules.
			string output = game.Run("wait 2", "press Options Button", "wait 1", "press Reminders Toggle", "key escape", "wait 1");
			// The first pass turns reminders off, so there is a cancel call and no scheduling.
			Assert.Contains("EtceteraAndroid.cancelAllNotifications()", output);
			Assert.DoesNotContain("scheduleNotification", output);

			output = game.Run("press Options Button", "wait 1", "press Reminders Toggle", "key escape", "wait 1");
			Assert.Contains("EtceteraAndroid.cancelAllNotifications()", output);
			// The 12-hours slot is due 43,200 seconds later, which is 12 × 3,600.
			Assert.Contains("EtceteraAndroid.scheduleNotification(43200, Play, Your fruit misses you! Come back and play., Your fruit misses you! Come back and play., 12-hours)", output);
			// Three slots are scheduled after the cancel, and there is no 2-days slot among them.
			Assert.Equal(3, Regex.Matches(output, "scheduleNotification").Count);
			Assert.DoesNotContain("2-days", output);
		}
	}

	[Fact]
	public void PushTokenIsKeptAndSentWithTheSessionPing()
	{
		using (var game = new TestGame("Preloader"))
		{
			// The expected token is "gcm-" plus the device id.
			string token = "gcm-" + SystemInfo.deviceUniqueIdentifier;
			string output = game.Run("wait 2");
			Assert.Equal(token, PlayerPrefs.GetString("GCMToken"));
			// The session ping's request, as the server stand-in logs it (from its own thread).
			for (int i = 0; i < 250 && !output.Contains("action=init"); i++)
			{
				System.Threading.Thread.Sleep(20);
				output += game.Run("wait 0.1");
			}
			// An "&" is appended to the line so "gcm_token=X&" matches whether the token ends the
			// line or more fields follow.
			Assert.Contains("gcm_token=" + token + "&", output.Split('\n').First(line => line.Contains("action=init")) + "&");
		}
	}

	[Fact]
	public void HelpersRunOnTheMenuAndMatchObjects()
	{
		using (var game = new TestGame("Preloader"))
		{
			// The fresh profile shows 0 games played on the menu.
			Assert.Contains("text Games Played: 0", game.Run("wait 2", "show"));
			Assert.Equal(new Vector3(-160f, 240f, 0f), GameObject.Find("Lives Display").transform.localPosition);
			Assert.Equal(-5000f, GameObject.Find("GameCenterButton").transform.localPosition.x);
			Assert.True(GameObject.Find("Advanced Tutorial Button").transform.position.x <= -5000f);
			// The Rainbow's rotation is no longer identity after two seconds.
			Assert.NotEqual(Quaternion.identity, GameObject.Find("Rainbow").transform.rotation);
			Assert.NotEqual(Color.white, GameObject.Find("Lives Text").GetComponent<SpriteText>().Color);
			// a pulse clamped at its end goes back to the colour it started from
			SpriteText played = GameObject.Find("Games Played").GetComponent<SpriteText>();
			Color colour = played.Color;
			// A Pulses component is added at run time, with empty child arrays, so it only
			// recolours this text.
			Pulses pulse = played.gameObject.AddComponent<Pulses>();
			pulse.pulseOnStart = pulse.clampAtEnd = true;
			pulse.colors = new[] { Color.red, Color.blue };
			pulse.childrenSprites = new SpriteRoot[0];
			pulse.childrenText = new SpriteText[0];
			// 1.5 seconds let the pulse reach its end and clamp.
			game.Run("wait 1.5");
			Assert.Equal(colour, played.Color);
			// The sound test button plays the ui_click clip.
			Assert.Contains("AudioController.Play ui_click", game.Run("press Options Button", "wait 1", "press Sound Test Button"));
			Assert.Contains("== panel: Play Screen", game.Run("press Options Close Button", "wait 1", "show"));

		}
		using (var game = new TestGame("Match"))
		{
			// A second game opens the Match scene directly.
			string output = game.Run("wait 1", "press Mega Bomb Test Button");
			Assert.Contains("ROBIN WILLIAMS has activated your UBER", output);
			Assert.True(SpectrumGlobalRules.instance.activeMegaBomb);
			// The first shared material of the time-low glow becomes this red tint.
			Assert.Equal(new Color(1f, 0.3f, 0.3f, 1f), GameObject.Find("Time Low Glow").renderer.sharedMaterials[0].color);
		}
	}
}

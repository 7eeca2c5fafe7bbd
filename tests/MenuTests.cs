/*
 * Drives the game's menus through TestGame and GameHost commands ("wait", "press", "key escape",
 * "type", "show") and checks the loaded scene, the top panel, translations, coins and saved
 * settings. Most tests start at the "Preloader" scene and wait a second so the main menu is up
 * before any button is pressed. A second GameHost built on the same DataPath stands for a later
 * launch and reads what the first run saved. ReturnFromRound skips a real round: it sets the prefs
 * the completion panel reads and reloads the main menu.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// The name of the panel FlowManager shows on top; tests compare it after each press or escape
	/// to follow the panel stack.
	/// </summary>
	static string Top { get { return FlowManager.instance.activePanel().name; } }

	[Fact]
	public void BootGrantsCoinsOnceAndPicksTheFlowByFirstOrLaterRun()
	{
		using (var game = new TestGame("Preloader"))
		{
			game.Run("wait 1");
			// The asserts below depend on the preloader having handed over to Main Menu within
			// that second of frames.
			Assert.Equal("Main Menu", EngineHost.LoadedScene);
			Assert.Equal("OK", Translations.Xlat("okay"));
			Assert.Equal(20000, PlayerData.instance.coins);
			Assert.Equal(FlowManagerFlows.NewUser, FlowManager.instance.currentFlow);
			Assert.NotNull(GameObject.Find("New User Flow"));
			Assert.Null(GameObject.Find("Return User Flow"));
			game.Run("quit");

			// A new host over the same data directory acts as a second launch. The coin grant is
			// not repeated, so coins stay at 20000, and the return-user flow replaces the new-user
			// one.
			var again = new GameHost(game.DataPath, 1, new StringWriter());
			again.Start(null);
			again.RunFrames(30);
			Assert.Equal(20000, PlayerData.instance.coins);
			Assert.Equal(FlowManagerFlows.ReturnUser, FlowManager.instance.currentFlow);
			Assert.NotNull(GameObject.Find("Return User Flow"));
			Assert.Null(GameObject.Find("New User Flow"));
		}
	}

	[Fact]
	public void DatesStoredInOneRegionAreReadBackInAnother()
	{
		// The body sets CultureInfo.CurrentCulture, so it runs inside TestGame.KeepingCulture.
		TestGame.KeepingCulture(() =>
		{
			using (var game = new TestGame())
			{
				CultureInfo.CurrentCulture = new CultureInfo("ko-KR");
				game.Host.Start("Preloader");
				game.Run("wait 1");
				// The review date is written as RFC 1123 ("r") text while ko-KR is the current
				// culture, under a key that ends with the bundle version.
				Persistence.SetString("AskForReview_lastReview" + iOSBundleHelper.GetBundleVersion(), DateTime.UtcNow.ToString("r"));
				game.Run("quit");

				CultureInfo.CurrentCulture = new CultureInfo("th-TH");
				var output = new StringWriter();
				var again = new GameHost(game.DataPath, 1, output);
				again.Start(null);
				// A pass means the second launch under th-TH logs nothing tagged with these two
				// methods and still picks the return-user flow.
				again.RunFrames(30);
				// th-TH reads neither ko-KR's "G" text nor the review prompt's "r" text
				Assert.DoesNotContain("(in MainMenuManager.Awake)", output.ToString());
				Assert.DoesNotContain("(in AskForReview.Start)", output.ToString());
				Assert.Equal(FlowManagerFlows.ReturnUser, FlowManager.instance.currentFlow);
			}
		});
	}

	[Fact]
	public void ButtonsPushPanelsAndEscapePopsThemThenQuits()
	{
		using (var game = new TestGame("Preloader"))
		{
			game.Run("wait 1", "press Options Button", "press Language Button");
			Assert.Equal("Language Screen", Top);
			game.Run("key escape");
			Assert.Equal("Options Screen", Top);
			game.Run("press Support Button", "key escape", "key escape");
			Assert.Equal("Play Screen", Top);
			foreach (string button in new[] { "Boosts Button", "Missions Button", "Store Button", "Tournament Button", "Lives Button" })
			{
				game.Run("press " + button);
				Assert.NotEqual("Play Screen", Top);
				game.Run("key escape");
				Assert.Equal("Play Screen", Top);
			}
			// The stats screen is opened by a direct call with a null user id, not through a
			// button.
			FacebookTournament.instance.showStatsScreenWithRemoteUserId(null);
			Assert.Equal("Stats Screen", Top);
			Assert.Contains("== panel: Stats Screen", game.Run("show"));
			// Resetting to the Play Screen empties the stack, so the single escape that follows
			// quits and sets Host.Finished.
			FlowManager.instance.resetWithPlayScreen();
			game.Run("key escape");
			Assert.True(game.Host.Finished);
		}
	}

	[Fact]
	public void PlayStartsARoundThatEndsOnTheCompletionPanel()
	{
		using (var game = new TestGame("Preloader"))
		{
			game.Run("wait 1", "press Play Button", "press Boosts Play Button", "wait 2");
			Assert.Equal("Match", EngineHost.LoadedScene);
			Assert.Equal(SpectrumMode.Arcade, PlayerData.instance.GetGameMode());
			Assert.Equal(1, PlayerData.instance.playCount);
			// 150 seconds lets the round's clock run out; the menu then reopens on the Completion
			// Screen.
			game.Run("wait 150");
			Assert.Equal("Main Menu", EngineHost.LoadedScene);
			Assert.Equal("Completion Screen", Top);
		}
	}

	// The completion panel as a round leaves it, with the given score.
	internal static void ReturnFromRound(TestGame game, int score)
	{
		game.Run("wait 1");
		PlayerPrefs.SetInt("LastScore", score);
		// The completion panel is chosen through this pref, so loading Main Menu opens on it
		// without a round.
		PlayerPrefs.SetString("FlowManager-DefaultPanel", "Completion Screen");
		Application.LoadLevel("Main Menu");
		// Five seconds gives the score time to count up to its final value before the caller
		// inspects the panel.
		game.Run("wait 5");
	}

	[Fact]
	public void CompletionCountsUpOffersCoconutsByScoreAndOpensThem()
	{
		using (var game = new TestGame("Preloader"))
		{
			// A score of 600000 offers exactly two coconuts. The Continue button stays hidden
			// while any offered coconut is unopened.
			ReturnFromRound(game, 600000);
			Assert.Contains("text Completion Score: 600,000", game.Run("show"));
			Assert.NotNull(GameObject.Find("Coconut 2"));
			Assert.Null(GameObject.Find("Coconut 3"));
			Assert.Null(GameObject.Find("Continue Button"));
			int coins = PlayerData.instance.coins;
			// The coconut is pressed twice, but the coin gain across both presses must stay
			// between 375 and 625.
			game.Run("press Coconut 1", "press Coconut 1");
			Assert.InRange(PlayerData.instance.coins - coins, 375, 625);
			Assert.Null(GameObject.Find("Continue Button"));
			game.Run("press Coconut 2");
			// Once the last coconut is opened, the coin total has been written to the "Coins"
			// pref.
			Assert.Equal(PlayerData.instance.coins, PlayerPrefs.GetInt("Coins"));
			Assert.Contains("text Coins Prize Text", game.Run("wait 1", "show"));
			Assert.True(GameObject.Find("Coins Prize").transform.position.x > -5000);
			Assert.NotNull(GameObject.Find("Coins Prize(Clone)"));
			game.Run("press Continue Button", "wait 1.5");
			// An x of -5000 or less means the prize panel was moved off screen after Continue.
			Assert.True(GameObject.Find("Coins Prize").transform.position.x <= -5000);
			// the prize's clones behind the other coconuts are destroyed with their objects
			Assert.Null(GameObject.Find("Coins Prize(Clone)"));
			game.Run("press Replay Button", "wait 1");
			Assert.Equal("Match", EngineHost.LoadedScene);
		}
	}

	[Fact]
	public void AScoreBelowTheFirstThresholdOffersNoCoconutAndOneAtItOffersOne()
	{
		using (var game = new TestGame("Preloader"))
		{
			// The pair of scores pins the first threshold at 50000 inclusive: 49999 offers no
			// coconut and shows Continue, while 50000 offers exactly one.
			ReturnFromRound(game, 49999);
			Assert.Null(GameObject.Find("Coconut 1"));
			Assert.NotNull(GameObject.Find("Continue Button"));
			ReturnFromRound(game, 50000);
			Assert.NotNull(GameObject.Find("Coconut 1"));
			Assert.Null(GameObject.Find("Coconut 2"));
		}
	}

	[Fact]
	public void OptionsKeepTheVolumesAndTogglesAndRereadThemWhenServed()
	{
		using (var game = new TestGame("Preloader"))
		{
			game.Run("wait 1", "press Options Button", "type Music Slider 0.25", "press Tournament Toggle");
			Assert.Equal(0.25f, AudioManager.GetMusicVolume(), 3);
			Assert.Equal(0.25f, Persistence.GetFloat("MusicVolume", 0f), 3);
			Assert.False(Persistence.GetBool("TournamentNotifications"));
			// FxVolume is changed behind the screen's back. The slider showing 0.5 after reopening
			// proves the options screen rereads Persistence on each opening.
			Persistence.SetFloat("FxVolume", 0.5f);
			game.Run("key escape", "wait 1", "press Options Button");
			Assert.Equal(0.5f, GameObject.Find("Effects Slider").GetComponent<UISlider>().Value, 3);
			Assert.Equal("Off", GameObject.Find("Tournament Toggle").GetComponent<UIStateToggleBtn>().StateName);
		}
	}

	[Fact]
	public void ALanguageButtonReloadsTheMenuInThatLanguage()
	{
		using (var game = new TestGame("Preloader"))
		{
			game.Run("wait 1", "press Options Button", "press Language Button", "press French Button", "wait 1.5");
			Assert.Equal("fr", Translations.Language);
			Assert.Equal("Erreur", Translations.Xlat("error"));
			Assert.Equal("Play Screen", Top);
			// After switching to Korean, the lookup gives "Error", not the French "Erreur", so the
			// French table is no longer in use.
			game.Run("press Options Button", "press Language Button", "press Korean Button", "wait 1.5");
			Assert.Equal("Error", Translations.Xlat("error"));
		}
	}

	[Fact]
	public void SupportShowsTokenAndVersionAsksOnceForAConfigAndOpensHelp()
	{
		using (var game = new TestGame("Preloader"))
		{
			game.Run("wait 1");
			// Support is opened twice, but only one "Starting download" may appear, so the config
			// is fetched once per run.
			string shown = game.Run("press Options Button", "press Support Button", "wait 0.5", "show", "key escape", "press Support Button", "wait 0.5");
			Assert.Contains("text Support Token: token: 01234567", shown);
			Assert.Contains("text Support Version: version: development-1", shown);
			Assert.Single(Regex.Matches(shown, "Starting download"));
			string help = game.Run("press Web Support Button", "press Email Support Button");
			Assert.Contains("http://support.example.com/", help);
			Assert.Contains("support@example.com", help);
		}
	}

	[Fact]
	public void StatsShowTotalsThenBoostUse()
	{
		using (var game = new TestGame())
		{
			// Three scores, 100, 600 and 200, give 3 games, a high score of 600 and an average of
			// 900 / 3 = 300. ACTIVE_PAUSE appears as "Freeze Time, used 2 times".
			PlayerPrefs.SetString("playerstats", "{\"boosts\":{\"ACTIVE_PAUSE\":2},\"tiles\":{},\"scores\":[100,600,200]}");
			game.Host.Start("Preloader");
			game.Run("wait 1");
			FacebookTournament.instance.showStatsScreenWithRemoteUserId(null);
			string page = game.Run("show");
			// Carriage returns are stripped so the value line and its label line match whatever
			// line ending "show" writes.
			Assert.Contains("text Stat Value: 3\ntext Stat Label: total games", page.Replace("\r", ""));
			Assert.Contains("text Stat Value: 600\ntext Stat Label: high score", page.Replace("\r", ""));
			Assert.Contains("text Stat Value: 300\ntext Stat Label: average", page.Replace("\r", ""));
			page = game.Run("press Next Stats Button", "wait 0.1", "show");
			Assert.Contains("text Boost Stat Title: Freeze Time", page);
			Assert.Contains("text Boost Stat Text: used 2 times", page);
		}
	}

	[Fact]
	public void TutorialButtonsLoadTheMatchInTheirMode()
	{
		using (var game = new TestGame("Preloader"))
		{
			game.Run("wait 1", "press Tutorial Button", "wait 1.5");
			Assert.Equal("Match", EngineHost.LoadedScene);
			Assert.Equal(SpectrumMode.Tutorial, PlayerData.instance.GetGameMode());
			// the first step's row of three reds, chained, hands on to the frenzy step
			Assert.Contains("text Tutorial Text: Make five chains in a row!", game.Run("wait 3", "drag 54 98 130 98 206 98", "wait 3", "show"));
		}
	}

	[Fact]
	public void PlayFromTheEquipScreenStartsAnArcadeRoundAfterAQuitTutorial()
	{
		using (var game = new TestGame("Preloader"))
		{
			// The tutorial is left through the pause panel's Quit and confirmed with Yes. The next
			// Play must start an Arcade round rather than keep the tutorial mode.
			game.Run("wait 1", "press Tutorial Button", "wait 1.5", "key escape", "press Quit", "press Yes", "wait 1");
			game.Run("press Play Button", "press Boosts Play Button", "wait 2");
			Assert.Equal(SpectrumMode.Arcade, PlayerData.instance.GetGameMode());
			Assert.Contains("== panel: Pause Panel", game.Run("press Pause", "show"));
		}
	}
}

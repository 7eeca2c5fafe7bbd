/*
 * Tests the mission system through a TestGame that is driven by text commands and read through
 * what it prints. The tests cover loading the config in the Preloader, progress from chains
 * dragged in a Match round, and saving to and restoring from the persisted "achievementsdata"
 * dictionary. They also cover the missions screen and badge, and collecting a reward. Some tests
 * call AchievementSystem and family objects directly. SaveUnclaimedChain4 writes saved state that
 * Host.Start then reads, so it has to run before the host starts.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>Missions: built from the config, advanced in rounds, saved, shown and claimed.</summary>
public class MissionsTests
{
	/// <summary>
	/// Reduces missions to their reference names, so assertions compare ordered name lists.
	/// </summary>
	static List<string> Names(IEnumerable<AchievementObject> missions)
	{
		return missions.Select(m => m.getReferenceName()).ToList();
	}

	// Drags the first chain of `length` fruit of one colour that `show` prints (after `before`).
	static string ChainOf(TestGame game, int length, string before = "wait 0")
	{
		// Parses the printed board, drags the first chain it finds, and waits 0.2 seconds before
		// showing again. Only the output of that second batch is returned.
		var board = new MatchTests.Board(game.Run(before, "show"));
		return game.Run(board.Drag(board.Chain(length)), "wait 0.2", "show");
	}

	// From the first scene through Play into a round that reports missions (not the first play).
	static TestGame Round()
	{
		var game = new TestGame();
		// Must be set before Host.Start. A count of 2 keeps the round from counting as the first
		// play.
		PlayerData.instance.playCount = 2;
		game.Host.Start(null);
		game.Run("wait 1", "press Play Button", "press Boosts Play Button", "wait 3");
		Assert.Equal("Match", EngineHost.LoadedScene);
		return game;
	}

	static void SaveUnclaimedChain4()
	{
		// The saved JSON has chain4 completed and unclaimed, an order of four missions, and 2
		// rounds attempted on tiles30.
		Persistence.SetString("achievementsdata", "{\"completed\":[\"chain4\"],\"unclaimed\":[\"chain4\"],\"ordered\":[\"chain4\",\"tiles30\",\"score2000\",\"chain6\"],\"rounds_tiles30\":2}");
	}

	[Fact]
	public void TheConfigGivesFamiliesWithLevelsThreeReadyAndTheRestInOrder()
	{
		using (var game = new TestGame("Preloader"))
		{
			game.Run("wait 1");
			List<AchievementObject> ready = AchievementSystem.instance.getReadyAchievements();
			// Three missions are ready and 18 are locked, and the locked list is already sorted by
			// order().
			Assert.Equal(new[] { "chain4", "tiles30", "score2000" }, Names(ready));
			List<AchievementObject> locked = AchievementSystem.instance.getLockedAchievements();
			Assert.Equal(18, locked.Count);
			Assert.Equal(locked.OrderBy(m => m.order()).ToList(), locked);
			// chain6 and chain9 are the later levels of the long-chain family
			Assert.Equal(new[] { "chain4", "chain6", "chain9" }, Names(ready[0].achievementFamily.getAchievements()));
			Assert.Equal("Long chains 4", locked[0].title());
			Assert.Equal(6f, locked[0].getNumericalValue());

			string screen = game.Run("press Missions Button", "show");
			Assert.Contains("== panel: Mission Screen", screen);
			Assert.Contains("text Mission Text: Make a chain of 4 fruit\ntext Mission Coins: 100\n", screen);
			// Nothing is unclaimed yet, so the badge is not printed.
			Assert.DoesNotContain("Missions Badge", screen);
		}
	}

	[Fact]
	public void ARoundAdvancesMissionsAndShowsACompletionInTheTimer()
	{
		using (var game = Round())
		{
			// A single chain of 4 completes chain4 at once and replaces the clock with the
			// completion message.
			string screen = ChainOf(game, 4);
			Assert.Contains("text Timer: Mission complete! Long chains", screen);
			Assert.Contains("Analytics event: Long chains 1 [missions/completed/]", screen);
			Assert.Equal(new[] { "chain4" }, Names(AchievementSystem.instance.getUnclaimedAchievements()));
			// after two seconds the clock is back
			Assert.Matches(@"text Timer: \d:\d\d", game.Run("wait 2.5", "show"));
			// the popped fruit add up through the round: 4 + 8 * 3 short of 30, one chain more over it
			for (int i = 0; i < 8; i++)
				ChainOf(game, 3, "wait 2");
			// 4 + 8 × 3 = 28 fruit, still under 30, so only chain4 is unclaimed.
			Assert.Single(AchievementSystem.instance.getUnclaimedAchievements());
			// One more chain of 3 brings the total to 31, which completes tiles30.
			ChainOf(game, 3, "wait 2");
			Assert.Equal(new[] { "chain4", "tiles30" }, Names(AchievementSystem.instance.getUnclaimedAchievements()));

			// the paused round opens the missions screen: the completed ones first
			screen = game.Run("key escape", "press Missions", "show");
			// Completed missions come first, each followed by its coins and then the next header.
			Assert.Contains("text Mission Text: Make a chain of 4 fruit\ntext Mission Coins: 100\ntext Mission Header: Fruit popper\ntext Mission Text: Pop 30 fruit in a round\ntext Mission Coins: 100\ntext Mission Header: High scorer", screen);
			Assert.Contains("text Missions Badge: !", screen);
			Assert.DoesNotContain("Mission Text", game.Run("press Close Missions", "show"));
		}
	}

	[Fact]
	public void TheEndOfARoundSavesAndEveryResetRestores()
	{
		using (var game = Round())
		{
			ChainOf(game, 4);
			// Waits past the remaining match time so the round ends. The invariant culture keeps a
			// '.' decimal point in the command whatever the thread culture is.
			game.Run("wait " + (Spectrum.instance.matchTimeRemaining + 5f).ToString(CultureInfo.InvariantCulture));
			Assert.Equal("Main Menu", EngineHost.LoadedScene);
			Hashtable saved = Persistence.GetDictionary("achievementsdata");
			Assert.Equal(new object[] { "chain4" }, (List<object>)saved["unclaimed"]);
			// tiles30 was not completed, so the round is saved only as an attempt.
			Assert.Equal(1, saved["rounds_tiles30"]);

			// the main menu's reset restored it; a language change resets again
			Assert.Equal(new[] { "chain4" }, Names(AchievementSystem.instance.getUnclaimedAchievements()));
			// Two escapes reach the main menu, and choosing French triggers another reset.
			game.Run("key escape", "key escape", "press Options Button", "press Language Button", "press French Button");
			Assert.Equal(new[] { "chain4" }, Names(AchievementSystem.instance.getUnclaimedAchievements()));
			List<AchievementObject> ready = AchievementSystem.instance.getReadyAchievements();
			Assert.Equal("Fais une chaîne de 4 fruits", ready[0].getDescription());
			// ready[1] is tiles30, and its attempt count survives the reset.
			Assert.Equal(1, ready[1].roundsAttempted);
		}
	}

	[Fact]
	public void OnlySingleColourTurnsMakeASameColourStreak()
	{
		using (var game = new TestGame("Preloader"))
		{
			game.Run("wait 1");
			AchievementFamilyObject family = AchievementSystem.instance.getLockedAchievements().First(m => m.getReferenceName() == "samecolor3").achievementFamily;
			var mixed = new EndOfTurnDestroyedTilesData();
			var red = new EndOfTurnDestroyedTilesData();
			foreach (TileType type in new[] { TileType.Red, TileType.Red, TileType.Blue })
				mixed.recordTileType(type);
			red.recordTileType(TileType.Red);
			// a turn of two colours starts no streak: three red turns after it make one
			family.reportProgress(mixed);
			family.reportProgress(red);
			Assert.Empty(family.reportProgress(red));
			Assert.Equal(new[] { "samecolor3" }, Names(family.reportProgress(red)));
		}
	}

	[Fact]
	public void CollectPaysMovesTheNextUpAndSaves()
	{
		using (var game = new TestGame())
		{
			SaveUnclaimedChain4();
			game.Host.Start(null);
			Assert.Contains("text Missions Badge: !", game.Run("wait 1", "show"));
			int coins = PlayerData.instance.coins;

			// a mission not completed has nothing to collect
			game.Run("press Missions Button", "press Mission 2/Collect");
			Assert.Equal(coins, PlayerData.instance.coins);

			// Collecting chain4 pays its 100 coins and moves chain6 up behind the two remaining
			// ready missions.
			string screen = game.Run("press Mission 1/Collect", "show");
			Assert.Equal(coins + 100, PlayerData.instance.coins);
			Assert.Equal(new[] { "tiles30", "score2000", "chain6" }, Names(AchievementSystem.instance.getReadyAchievements()));
			Assert.Contains("text Mission Text: Make a chain of 6 fruit", screen);
			Assert.DoesNotContain("Missions Badge", screen);
			Hashtable saved = Persistence.GetDictionary("achievementsdata");
			// The save drops chain4 from both unclaimed and ordered but keeps rounds_tiles30 at 2.
			Assert.Empty((List<object>)saved["unclaimed"]);
			Assert.DoesNotContain("chain4", (List<object>)saved["ordered"]);
			Assert.Equal(2, saved["rounds_tiles30"]);
		}
	}
}

/*
 * Drives the game headlessly through TestGame command scripts ("press", "wait", "key", "show") and
 * checks the equip screen, boost purchases and their effects in a round. Checks read the game's
 * singletons, Persistence, PlayerData and the text dump that "show" returns. Most tests start from
 * Equip, which boots from the preloader to the equip screen. ReloadToEquip reopens the menu so
 * that values written in between are picked up. Every test disposes its TestGame at the end of a
 * using block.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

public class BoostsTests
{
	/// <summary>
	/// Name of the panel FlowManager reports as active, used to tell which screen is open.
	/// </summary>
	static string Top { get { return FlowManager.instance.activePanel().name; } }

	/// <summary>
	/// Local y of a named object; the uber popup checks compare it with 0 after a reload and with
	/// -1000 after Pass.
	/// </summary>
	static float Y(string name) { return GameObject.Find(name).transform.localPosition.y; }

	/// <summary>
	/// Null cells are skipped, so the count covers only tiles present on the grid.
	/// </summary>
	static int CountTiles(TileType type)
	{
		return Spectrum.instance.grid.GetAllTiles().Count(t => t != null && t.type == type);
	}

	// Boots to the main menu and opens the equip screen.
	static TestGame Equip()
	{
		var game = new TestGame("Preloader");
		game.Run("wait 1", "press Boosts Button", "wait 2");
		return game;
	}

	// Back to the play screen, the menu loaded again from the language screen, and the equip screen.
	static readonly string[] ReloadToEquip = { "key escape", "press Options Button", "press Language Button", "press English Button", "wait 2", "press Boosts Button" };

	[Fact]
	public void EquipScreenEquipsUnequipsAndShowsTheStartingAndBonusBoosts()
	{
		using (var game = Equip())
		{
			Assert.Equal("Equip Screen", Top);
			string shown = game.Run("show");
			Assert.Contains("text Equip Slot 0 Name: Extra time", shown);
			Assert.Contains("text Boost Total: 1,000", shown);
			game.Run("press Boost ACTIVE_PAUSE", "wait 2");
			shown = game.Run("show");
			Assert.Contains("text Equip Slot 1 Name: Freeze", shown);
			// 3,500 is the 1,000 shown for extra time alone plus the price of freeze.
			Assert.Contains("text Boost Total: 3,500", shown);
			// Pressing a slot's button or an equipped boost again unequips it, so both boosts go
			// and all three slots read NULL.
			game.Run("press Equip Slot 0 Button", "press Boost ACTIVE_PAUSE", "wait 2");
			Assert.Equal(new[] { BoostTypes.NULL, BoostTypes.NULL, BoostTypes.NULL }, BoostManager.instance.activeBoostsManager.slots.Select(s => s.type));
			Assert.Contains("text Boost Total: 0", game.Run("show"));

			// Only seen after the reload below, which rebuilds the equip screen from saved values.
			Persistence.SetString("bonusBoost0", "ACTIVE_SHUFFLE");
			game.Run(ReloadToEquip);
			Assert.Contains("text Bonus Slot 0 Name: Shuffle", game.Run("show"));
			// The second bonus slot, with no boost set, sits at x -5000 or less.
			Assert.True(GameObject.Find("Bonus Slot 1").transform.position.x <= -5000);
		}
	}

	[Fact]
	public void PlayPaysCoinsAndALifeAndTheNextVisitRestoresTheSlots()
	{
		using (var game = Equip())
		{
			game.Run("press Boost ACTIVE_PAUSE", "press Boosts Play Button", "wait 1");
			Assert.Equal("Match", EngineHost.LoadedScene);
			// 3,500 is the price of extra time plus freeze, as the equip screen totalled it.
			Assert.Equal(20000 - 3500, PlayerData.instance.coins);
			Assert.Equal(4, LivesManager.instance.lifeCount);

			// Quitting the round returns to the main menu; the equip screen then restores the same
			// boosts in slot order.
			game.Run("press Pause", "press Quit", "press Yes", "wait 1", "press Boosts Button", "wait 1");
			Assert.Equal("Main Menu", EngineHost.LoadedScene);
			Assert.Equal(new[] { BoostTypes.START_EXTRA_TIME, BoostTypes.ACTIVE_PAUSE }, BoostManager.instance.activeBoostsManager.getActiveBoosts());
		}
	}

	[Fact]
	public void ThreeActiveBoostsEachFireFromTheirRoundSlot()
	{
		using (var game = Equip())
		{
			// Extra time is unequipped first, so the three active boosts fill all three slots.
			game.Run("press Equip Slot 0 Button", "press Boost ACTIVE_PAUSE", "press Boost ACTIVE_SHUFFLE", "press Boost ACTIVE_COLORBOMB", "press Boosts Play Button", "wait 3");
			// Slots follow the order of the rules' boost list: shuffle, freeze, colour bomb.
			var board = new MatchTests.Board(game.Run("show"));
			game.Run("press Boost Slot 0", "wait 2");
			// Any change in cells shows that the shuffle ran.
			Assert.NotEqual(board.cells, new MatchTests.Board(game.Run("show")).cells);
			game.Run("press Boost Slot 1");
			// Freeze stops the game clock by setting timeScale to 0; "wait 6" then lets it run
			// out.
			Assert.Equal(0f, Time.timeScale);
			game.Run("wait 6");
			// Takes the colour with most tiles among the six from TileType.Red, so the colour bomb
			// shows as a drop in that count.
			TileType most = Enumerable.Range((int)TileType.Red, 6).Select(i => (TileType)i).OrderByDescending(CountTiles).First();
			int before = CountTiles(most);
			game.Run("press Boost Slot 2");
			Assert.True(CountTiles(most) < before);
			// A used boost's slot object is removed.
			for (int i = 0; i < 3; i++)
				Assert.Null(GameObject.Find("Boost Slot " + i));
			// the clock ran from 1:58 through the freeze
			Assert.Contains("text Timer: 1:54", game.Run("show"));
		}
	}

	[Fact]
	public void SlowMotionIsDealtOnSlowTimeTilesThatSlowTheClockWhenChained()
	{
		using (var game = Equip())
		{
			game.Run("press Boost ACTIVE_SLOWMOTION", "press Boosts Play Button");
			var board = new MatchTests.Board(game.Run("wait 3", "show"));
			// A three-tile path whose middle tile is SlowTime and whose other two tiles match that
			// colour.
			var path = board.Path(3, (i, t, colour) => i == 1 ? t == "SlowTime" : MatchTests.Same(t, colour));
			Assert.Contains("AudioController.Play boost_freeze_time", game.Run(board.Drag(path), "wait 0.5"));
			// Compared to three decimals.
			Assert.Equal(0.45f, Time.timeScale, 3);
			Assert.True(GameObject.Find("Slow Motion Effect").transform.position.x > -5000);
			// After 16 seconds the slow motion has ended and timeScale is back to 1.
			game.Run("wait 16");
			Assert.Equal(1f, Time.timeScale);

			game.Run("press Pause", "press Quit", "press Yes", "wait 1");
			// The statistics JSON counts one SlowTime tile chained and one slow motion boost used.
			Assert.Contains("\"SlowTime\":1", PlayerData.instance.playerStatisticsData);
			Assert.Contains("\"ACTIVE_SLOWMOTION\":1", PlayerData.instance.playerStatisticsData);
		}
	}

	[Fact]
	public void ARoundWithTheLongChainsBoostCompletesItsMission()
	{
		using (var game = new TestGame())
		{
			// every other mission done, so the boost's own is the one ready; not the first play
			string done = string.Join(",", "chain4 chain6 chain9 tiles30 tiles150 score2000 score20000 chainscore300 apples25 multicolor2 samecolor3 colorless3 bombs3 board25 fever1 pop100 colorbomb1 shuffle1 slowtime1 extratime2".Split(' ').Select(id => "\"" + id + "\""));
			// Saved mission state with every listed mission completed and none unclaimed.
			Persistence.SetString("achievementsdata", "{\"completed\":[" + done + "],\"unclaimed\":[],\"ordered\":[]}");
			PlayerData.instance.playCount = 2;
			// Started here, after the saved missions and play count are set.
			game.Host.Start(null);
			game.Run("wait 1", "press Boosts Button", "wait 2", "press Boost START_LONG_CHAINS", "press Boosts Play Button", "wait 3");
			// Equipping long chains and starting the round leaves exactly its mission,
			// longchains1, to claim.
			Assert.Equal(new[] { "longchains1" }, AchievementSystem.instance.getUnclaimedAchievements().Select(m => m.getReferenceName()));
		}
	}

	[Fact]
	public void UberOfferClaimPassAndGetCoinsAndTheClaimedBoostInTheRound()
	{
		using (var game = Equip())
		{
			// Popup data naming only the chain-bombs uber boost; it is set again before each
			// reload that should offer it.
			Hashtable sure = new Hashtable { { "UBERBOOST_CHAINBOMBS", 100f } };
			PlayerData.instance.uberBoostPopupData = sure;
			game.Run(ReloadToEquip);
			Assert.Equal(0f, Y("Uber Boost Popup"));
			game.Run("press Uber Boost Claim");
			// Claiming takes 15,000 of the 20,000 coins.
			Assert.Equal(20000 - 15000, PlayerData.instance.coins);
			Assert.True(SpectrumGlobalRules.instance.activeUberBomb);
			Assert.Contains("text Uber Boost Active Text: Cocoa La Bomba is active", game.Run("show"));
			// Claiming moves the saved uber price to 1; the popup then reads "Buy again", and Pass
			// resets it to 0.
			Assert.Equal(1, Persistence.GetInt("currentuberboostprice"));

			game.Run(ReloadToEquip);
			Assert.Equal(0f, Y("Uber Boost Popup"));
			Assert.Contains("text Uber Boost Price: Buy again", game.Run("show"));
			game.Run("press Uber Boost Pass");
			Assert.Equal(-1000f, Y("Uber Boost Popup"));
			Assert.Equal(0, Persistence.GetInt("currentuberboostprice"));

			PlayerData.instance.uberBoostPopupData = sure;
			game.Run(ReloadToEquip);
			game.Run("press Uber Boost Get Coins");
			Assert.Equal("IAP Screen", Top);
			// Tops the coins back up to 20,000, so the claim after closing the store succeeds.
			PlayerData.instance.setCoinsWithoutMultiplier(20000);
			// 200 seconds is long enough for the round to end and the completion screen to show.
			game.Run("key escape", "press Uber Boost Claim", "press Boosts Play Button", "wait 200");
			Assert.Contains("text Completion Score", game.Run("show"));
			// The completion screen lists the uber boost as used once, and the boost is no longer
			// active.
			Assert.Equal(1, GameObject.Find("Used Uber Boosts").GetComponent<UIScrollList>().Count);
			Assert.False(SpectrumGlobalRules.instance.activeUberBomb);
		}
	}

	[Fact]
	public void ExtraTimeCostsMoreEachPressAndOpensTheStoreWhenShort()
	{
		using (var game = Equip())
		{
			game.Run("press Add Time Button", "press Add Time Button");
			// The second press costs twice the first: 1,500 then 3,000.
			Assert.Equal(20000 - 1500 - 3000, PlayerData.instance.coins);
			Assert.Equal(30f, PlayerData.instance.currentExtraGameTime);
			// 1,000 coins is below the next price, so the press opens the store and adds no time.
			PlayerData.instance.setCoinsWithoutMultiplier(1000);
			game.Run("press Add Time Button");
			Assert.Equal("IAP Screen", Top);
			Assert.Equal(30f, PlayerData.instance.currentExtraGameTime);
			game.Run("key escape", "press Boosts Play Button", "wait 3");
			// Matches any 2:4x reading after 3 seconds of play; the bought 30 seconds lengthen the
			// clock.
			Assert.Contains("text Timer: 2:4", game.Run("show"));
		}
	}
}

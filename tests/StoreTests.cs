using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// The coin store behind billing that answers unpaid: only these tests' own calls
/// (GoogleIAB.TestPurchaseSucceeds, GameServer.TestAcceptsIAP) let a purchase through.
/// </summary>
public class StoreTests : IDisposable
{
	/// <summary>
	/// Product id of the $0.99 row, which grants 10,000 coins in these tests.
	/// </summary>
	const string Pack1 = "aquapop.consumable.coinpack_1";

	/// <summary>
	/// xUnit builds a new instance for each test and disposes it afterwards, so the static flags
	/// never carry over into the next test.
	/// </summary>
	public void Dispose()
	{
		GoogleIAB.TestPurchaseSucceeds = false;
		GameServer.TestAcceptsIAP = false;
	}

	/// <summary>
	/// Name of the panel FlowManager is currently showing, used to check where a close or timeout
	/// leads.
	/// </summary>
	static string Top { get { return FlowManager.instance.activePanel().name; } }

	// From the first scene to the store panel. Server replies come through SafeHTTP's queue, about a second each.
	static TestGame OpenStore()
	{
		var game = new TestGame("Preloader");
		game.Run("wait 1", "press Store Button");
		return game;
	}

	// Presses the purchase button of the store row with that price.
	static string Buy(TestGame game, string price)
	{
		// Passing true also finds inactive rows; First throws if no row shows exactly this price
		// text, such as "$0.99".
		IAPListItem row = StoreManager.instance.iapScrollList.GetComponentsInChildren<IAPListItem>(true).First(r => r.priceText.Text == price);
		// Six seconds leaves room for the billing reply and then server validation, each about a
		// second through the queue.
		return Press(game, row.purchaseButton.gameObject, 6);
	}

	// Presses a control the host's press could not tell from an earlier, closed dialog's.
	static string Press(TestGame game, GameObject control, int seconds = 2)
	{
		// The length is taken before the press, so if 500 characters were already written,
		// Substring(500) returns only what this press and its wait printed.
		int start = game.Output.GetStringBuilder().Length;
		EZGUIHost.Press(control);
		game.Run("wait " + seconds);
		return game.Output.ToString().Substring(start);
	}

	static JsonNode[] Reports(TestGame game, string action)
	{
		var state = JsonNode.Parse(File.ReadAllText(Path.Combine(game.DataPath, "server.json")));
		return state["reports"].AsArray().Where(r => (string)r["action"] == action).ToArray();
	}

	[Fact]
	public void StoreListsThePacksByPriceWithTheBestDealThenCloses()
	{
		using (var game = OpenStore())
		{
			string shown = game.Run("show");
			Assert.Contains("== panel: IAP Screen", shown);
			// Prices are expected in descending order, one per row.
			string[] prices = Regex.Matches(shown, @"text Price Text: (\S+)").Select(m => m.Groups[1].Value).ToArray();
			Assert.Equal(new[] { "$49.99", "$19.99", "$9.99", "$4.99", "$1.99", "$0.99" }, prices);
			// Carriage returns are stripped so the three-line match works whatever line endings
			// the output uses.
			Assert.Contains("text Price Text: $19.99\ntext Misc Text: Best deal\ntext Description Text: 400,000 coins", shown.Replace("\r", ""));
			Assert.Single(Regex.Matches(shown, "Misc Text: Best deal"));

			game.Run("press Get More Button");
			// The list still has six rows after Get More is pressed.
			Assert.Equal(6, StoreManager.instance.iapScrollList.Count);
			game.Run("press IAP Close Button");
			Assert.Equal("Play Screen", Top);
		}
	}

	[Fact]
	public void APurchaseFailsUnpaidAndIsGrantedOnlyWhenTheServerAccepts()
	{
		using (var game = OpenStore())
		{
			int coins = PlayerData.instance.coins;
			// With both flags false, billing refuses this buy.
			string shown = Buy(game, "$0.99");
			Assert.Contains("GoogleIAB.purchaseProduct(" + Pack1 + ")", shown);
			Assert.Contains("EtceteraAndroid.showAlert(Error, Purchase error,  OnPurchaseFailed, OK)", shown);
			Assert.Equal(coins, PlayerData.instance.coins);

			GoogleIAB.TestPurchaseSucceeds = true;
			GameServer.TestAcceptsIAP = true;
			shown = Buy(game, "$0.99");
			Assert.Contains("action=validate_iap", shown);
			Assert.Contains("GoogleIAB.consumeProduct(" + Pack1 + ")", shown);
			// A single $0.99 pack adds 10,000 coins, and a report is filed only after the server
			// has accepted the purchase.
			Assert.Equal(coins + 10000, PlayerData.instance.coins);
			JsonNode report = Reports(game, "purchase").Single();
			Assert.Equal(Pack1, (string)report["product_id"]);
			Assert.Equal("0.99", (string)report["dollar_value"]);
			Assert.Equal("0", (string)report["lives_purchase"]);
		}
	}

	[Fact]
	public void BuyingTheCoinMultiplierTriplesCoinRewards()
	{
		using (var game = OpenStore())
		{
			GoogleIAB.TestPurchaseSucceeds = true;
			GameServer.TestAcceptsIAP = true;
			game.Run("press Times Three Button", "wait 6");
			Assert.Equal(3f, PlayerData.instance.coinMultiplier);
			Assert.True(PlayerData.instance.nonConsumablePurchases.ContainsKey("aquapop.nonconsumable.coinmultiplier"));
			// Once the multiplier is bought, the test expects its button's z position to be 1000.
			Assert.Equal(1000f, StoreManager.instance.timesThreeButton.transform.localPosition.z);

			// A reward waiting on the server, asked for once the last ask is old enough, comes in tripled.
			int coins = PlayerData.instance.coins;
			File.WriteAllText(Path.Combine(game.DataPath, "server.json"),
				"{ \"rewards\": [ { \"id\": 1, \"udid\": \"" + SystemInfo.deviceUniqueIdentifier + "\", \"coins\": 100 } ] }");
			// Deleting the last-ping key makes the next ping count as overdue, so the reward is
			// actually requested.
			Persistence.DeleteKey("VirtualRewardManager-LastPing");
			VirtualRewardManager.instance.ping();
			game.Run("wait 5");
			// The reward of 100 coins multiplied by 3 gives 300.
			Assert.Equal(coins + 300, PlayerData.instance.coins);
		}
	}

	[Fact]
	public void APurchaseTheServerRefusedIsSettledWhenBillingStartsAgain()
	{
		using (var game = OpenStore())
		{
			int coins = PlayerData.instance.coins;
			GoogleIAB.TestPurchaseSucceeds = true;
			string shown = Buy(game, "$0.99");
			Assert.Contains("EtceteraAndroid.showAlert(Error, Purchase error,  OnValidationFailed, OK)", shown);
			Assert.DoesNotContain("consumeProduct", shown);
			Assert.Equal(coins, PlayerData.instance.coins);

			// Next start: the inventory reply lists the owned purchase; only the coin store settles it.
			GameServer.TestAcceptsIAP = true;
			var output = new StringWriter();
			// A second host on the same data folder and seed acts as the next start of the game.
			var again = new GameHost(game.DataPath, 1, output);
			again.Start(null);
			again.RunFrames(300);
			Assert.Equal(coins + 10000, PlayerData.instance.coins);
			// The purchase must be consumed exactly once, and by the coin store alone.
			Assert.Single(Regex.Matches(output.ToString(), Regex.Escape("GoogleIAB.consumeProduct(" + Pack1 + ")")));
			Assert.DoesNotContain("ConsumePurchaseFailed", output.ToString());
			Assert.Equal(Pack1, (string)Reports(game, "purchase").Single()["product_id"]);
		}
	}

	[Fact]
	public void WithNoBillingAnswerTheStoreTimesOutAndCloses()
	{
		using (var game = OpenStore())
		{
			// What PurchaseSku does before asking billing, with no answer coming.
			StoreManager.instance.LockScreen("waiting");
			// No timeout appears by 20 seconds, but one does by 28, so the limit falls between the
			// two.
			Assert.DoesNotContain("took too long", game.Run("wait 20"));
			Assert.Equal("IAP Screen", Top);
			Assert.Contains("EtceteraAndroid.showAlert(Error, The store took too long,  TimeoutController, OK)", game.Run("wait 8"));
			Assert.Equal("Play Screen", Top);
		}
	}

	[Fact]
	public void WithTooFewCoinsTheFittingPackIsSuggestedAndAFailedSuggestionEnds()
	{
		using (var game = new TestGame("Preloader"))
		{
			game.Run("wait 1", "press Boosts Button", "wait 2");
			// The multiplier is bypassed, so the balance is exactly 100.
			PlayerData.instance.setCoinsWithoutMultiplier(100);
			game.Run("press Boosts Play Button", "wait 1");
			Assert.Contains("text Suggest IAP Text: Get 10,000 coins for your boosts?", game.Run("show"));
			string shown = game.Run("press Suggest Yes Button", "wait 2");
			Assert.Contains("GoogleIAB.purchaseProduct(" + Pack1 + ")", shown);
			Assert.Contains("OnPurchaseFailed", shown);
			// The test expects the suggestion screen at y -500 once the failed purchase ends.
			Assert.Equal(-500f, GameObject.Find("Suggest IAP Screen").transform.localPosition.y);
			Assert.Equal("Main Menu", EngineHost.LoadedScene);

			game.Run("press Boosts Play Button", "wait 1", "press Suggest No Button");
			Assert.Empty(BoostManager.instance.activeBoostsManager.getActiveBoosts());
			Assert.Equal(100, PlayerData.instance.coins);

			// A larger shortfall names its own pack; buying that pack in the store later starts no round.
			BoostManager.instance._suggestIAPScreen.launchWithSKU(StoreManager.instance.SuggestSkuForCoinDifference(20000), StoreManager.instance, BoostManager.instance, 20000);
			Assert.Contains("text Suggest IAP Text: Get 25,000 coins for your boosts?", game.Run("show"));
			game.Run("press Suggest No Button", "key escape", "press Store Button");
			GoogleIAB.TestPurchaseSucceeds = true;
			GameServer.TestAcceptsIAP = true;
			Buy(game, "$1.99");
			Assert.Equal("Main Menu", EngineHost.LoadedScene);
			Assert.Equal(100 + 25000, PlayerData.instance.coins);
		}
	}

	[Fact]
	public void AReturningPlayerIsOfferedTheCoinDealOnComingBack()
	{
		using (var game = new TestGame())
		{
			// The return flag and play count are set before Start, while the host has not started
			// yet.
			PlayerPrefs.SetInt("ReturnUser", 1);
			PlayerData.instance.playCount = 5;
			game.Host.Start(null);
			game.Run("wait 1", "press Boosts Button", "wait 1");
			Assert.Contains("text Offer Text: 50,000 coins for only $0.99", game.Run("show"));
			game.Run("press Offer Close Button", "pause", "resume");
			IAPOfferDialog coinOffer = (IAPOfferDialog)UnityEngine.Object.FindObjectOfType(typeof(IAPOfferDialog));
			// Press targets this dialog's own button object rather than looking a control up by
			// name.
			string shown = Press(game, coinOffer._button.gameObject);
			Assert.Contains("GoogleIAB.purchaseProduct(aquapop.consumable.coinpack_1_hh)", shown);
			Assert.Contains("OnPurchaseFailed", shown);
		}
	}
}

/*
 * Exercises coins, upgrades and in-app billing. Purchases come either from tapped handlers or from
 * Game.Billing, which sends a store event with a response code and a product id to
 * AndroidInAppPurchaseManager. Saved reads the resulting values back from SingletonManager inside
 * the same run.
 */
using System;
using System.IO;
using Xunit;

public class StoreTests
{
	/// <summary>
	/// The text shared by responses that have no message of their own. In
	/// FailedPurchaseShowsTheMessageOfItsResponse, four of the eight codes produce it.
	/// </summary>
	const string Error = "An error occurred while handling your purchase.";

	/// <summary>
	/// A bare lambda cannot convert to object, so this gives it the Action type that Run's params
	/// steps need.
	/// </summary>
	static Action Do(Action action)
	{
		return action;
	}

	[Fact]
	public void CoinShopShowsPacksAndEveryPurchaseFailsWithTheStoreMessage()
	{
		// The store answers every pack and the double-coins product with response 4, and each
		// shows the generic error.
		string output = new Game().Run("tap MainMenuManager EnableShop_Button", "screen", "tap CoinPurchasesManager BuyFirstPackCoins", "tap CoinPurchasesManager BuySecondPackCoins",
			"tap CoinPurchasesManager BuyThirdPackCoins", "tap CoinPurchasesManager BuyX2Coins", "frames 2", "screen");
		Assert.Contains("shopMenuRoot\n    Pack00 \"BUY\"\n    Pack01 \"1000\"\n    Pack10 \"BUY\"\n    Pack11 \"5000\"\n    Pack20 \"BUY\"\n    Pack21 \"12000\"", output);
		foreach (string sku in new[] { "stackofcoins", "pileofcoins", "vaultofcoins", "doublecoins" })
			Assert.Contains("Billing: purchase com.rumbleracing." + sku + " answered 4\nMessage: Purchase Failed | " + Error, output);
		// Coins stay at 0 and no purchase sound plays.
		Assert.Equal(3, Game.Count(output, "coinsLabelAndroid \"0\""));
		Assert.DoesNotContain("Audio: play purchase", output);
	}

	[Fact]
	public void FreeCoinsVideoPausesAudioAndAddsTheCoinsOnceWatchedAndOfflineShowsNoVideo()
	{
		// 50 coins are saved, and the watched video raises them to 150. Offline, the tap shows a
		// no-videos message and the count stays.
		Game game = new Game().Save("CoinsEarned", 50);
		string output = game.Run("tap CoinPurchasesManager PurchaseFreeCoins", "frames 2", "screen", "answer yes", "screen",
			"network off", "tap CoinPurchasesManager PurchaseFreeCoins", "frames 2", "screen");
		// Audio pauses as the video starts and resumes only after the purchase sound.
		Assert.Contains("Ad show: incentivized free-coins\nIncentivizedAdDisplayListener, state: show, tag: free-coins\nAudio: paused\n", output);
		Assert.True(output.IndexOf("Audio: play purchase") < output.IndexOf("Audio: resumed"));
		string[] screens = Game.Screens(output);
		Assert.Contains("coinsLabelAndroid \"50\"", screens[1]);
		Assert.Contains("coinsLabelAndroid \"150\"", screens[2]);
		Assert.Contains("Message: No videos available | ", screens[2]);
		Assert.DoesNotContain("Ad show", screens[2]);
		Assert.Contains("coinsLabelAndroid \"150\"", screens[3]);
	}

	[Fact]
	public void UpgradesSpendCoinsAtTheLevelPriceStopShortOfCoinsAndAtLevelEight()
	{
		// The taps spend 3300 of the 3350 coins and stop with 50 left. Power starts at 7, so a
		// repeated UpgradePower finds the button off and the price "---".
		Game game = new Game().Save("CoinsEarned", 3350).Save("Car00Power", 7).Save("Car00Fuel", 1);
		string output = game.Run("load CarUpgrades", "frames 1", "tap UpgradeManager UpgradePower", "tap UpgradeManager UpgradeTorqueOnAir", "tap UpgradeManager UpgradeFuel",
			"tap UpgradeManager UpgradeControl", "tap UpgradeManager UpgradePower", "screen");
		Assert.DoesNotContain("Exception", output);
		// The same text must appear right after the taps and on a fresh load of the scene, which
		// shows the upgrades were saved.
		foreach (string run in new[] { output, game.Run("load CarUpgrades", "frames 1", "screen") })
		{
			Assert.Contains("powerUpgradeButton (off)", run);
			Assert.Contains("torqueOnAirUpgrade_Price \"200\"\n    powerUpgrade_Price \"---\"\n    fuelUpgrade_Price \"400\"\n    controlUpgrade_Price \"100\"", run);
			Assert.Contains("TorqueOnAir0\n    Power7\n    Fuel1\n    UpgradeCoin0\n    UpgradeCoin2\n    UpgradeCoin3\n", run);
			Assert.Contains("coinsLabel_No_Purchases \"50\"", run);
		}
	}

	[Fact]
	public void UpgradeScreenSwitchesPanelsShowsOwnedDoubleCoinsAndLeadsToRaceAndMenu()
	{
		Game game = new Game().Save("IsFirstTimePlaying", 0);
		// Each mark prints "#", and splitting on "#\n" cuts the output into the numbered screens
		// asserted below.
		Action mark = () => Console.WriteLine("#");
		string[] screens = game.Run("tap MainMenuManager LoadSelectLevelMenu", "frames 1", "tap UpgradeManager EnableShop_Button", mark, "screen", mark,
			Do(() => game.Billing("on_product_purchased", 0, "com.rumbleracing.doublecoins")), "tap UpgradeManager LoadPreviousScene", "frames 1", "screen", mark,
			"tap MainMenuManager LoadSelectLevelMenu", "frames 1", "screen", mark, "tap UpgradeManager LoadSingleplayerLevel", "frames 1", "screen").Split("#\n");
		Assert.Contains("shopMenuRoot\n    Pack00", screens[1]);
		Assert.DoesNotContain("upgradesRoot", screens[1]);
		Assert.DoesNotContain("topBarButton", screens[1]);
		Assert.Contains("mainMenuRoot", screens[2]);
		Assert.Contains("upgradesRoot", screens[3]);
		Assert.DoesNotContain("shopMenuRoot", screens[3]);
		// After the billed double-coins purchase, the upgrade screen shows it as done and turns
		// its button off.
		Assert.Contains("x2_Price \"DONE!\"\n    x2_Button (off)", screens[3]);
		Assert.Contains("\nCar\n", screens[4]);
	}

	[Fact]
	public void StoreLoadConnectsRetrievesAndTakesBackWhatTheStoreSaysIsNotOwned()
	{
		// Truck 2 and double coins are saved as owned. The store's details do not confirm them, so
		// the start takes both back.
		Game game = new Game().Save("Car02Purchased", 1).Save("X2Multiplier", 2);
		object x2 = null, truck = null;
		string output = game.Run("frames 1", Do(() => { x2 = game.Saved("X2Multiplier"); truck = game.Saved("Car02Purchased"); }));
		// The pattern allows any lines between the connect, its answer, the details answer and the
		// refund, but it requires that order.
		Assert.Matches("Billing: connect\n(.*\n)*Billing: connect answered 0\n(.*\n)*Billing: details of .* answered 0\n(.*\n)*Refund car: 2\n", output);
		// X2Multiplier goes from 2 to 1, and Car02Purchased goes from 1 to 0.
		Assert.Equal(1, x2);
		Assert.Equal(0, truck);
	}

	[Fact]
	public void PaidPurchasesGrantTrucksDoubleCoinsAndCoinPacksAfterConsume()
	{
		Game game = new Game();
		object x2 = null, truck = null, coins = null;
		// All four purchases are dispatched before the first frame. The coin pack adds coins only
		// after its consume event, which comes after a frame.
		string output = game.Run(Do(() =>
		{
			foreach (string sku in new[] { "secondcar", "unlockall", "doublecoins", "vaultofcoins" })
				game.Billing("on_product_purchased", 0, "com.rumbleracing." + sku);
		}), "frames 1", Do(() => game.Billing("on_product_consumed", 0, "com.rumbleracing.vaultofcoins")), "screen",
			Do(() => { x2 = game.Saved("X2Multiplier"); truck = game.Saved("Car03Purchased"); coins = game.Saved("CoinsEarned"); }));
		// secondcar grants car 1, and unlockall reports -1.
		Assert.Contains("Purchase car: 1\n", output);
		Assert.Contains("Purchase car: -1\n", output);
		Assert.Contains("Billing: consume com.rumbleracing.vaultofcoins\n", output);
		Assert.Equal(2, x2);
		Assert.Equal(1, truck);
		// The vault pack alone brings the coins from 0 to 12000.
		Assert.Equal(12000, coins);
		Assert.Contains("coinsLabelAndroid \"12000\"", output);
	}

	[Fact]
	public void FailedPurchaseShowsTheMessageOfItsResponse()
	{
		Game game = new Game();
		string output = game.Run(Do(() =>
		{
			// In this order, the first two codes get their own messages. Six of the eight codes
			// print Purchase Failed, and four of those use the generic error.
			foreach (int response in new[] { 3, 7, 4, 5, 6, 8, 1, -1005 })
				game.Billing("on_product_purchased", response, "com.rumbleracing.stackofcoins");
		}), "frames 1");
		const string failed = "Message: Purchase Failed | ";
		Assert.Contains(failed + "In App Purchases are not enabled on this device. | Ok\n" + failed + "There is a purchase of this product in progress.", output);
		Assert.Equal(6, Game.Count(output, failed));
		Assert.Equal(4, Game.Count(output, Error));
	}

	[Fact]
	public void SignInSyncsTheBestScoreWithTheLeaderboardBothWays()
	{
		// The saved best is 500 and the board holds 900. On sign-in the higher board score becomes
		// the saved best, so nothing is submitted.
		Game game = new Game().Save("BestScore", 500);
		string board = Path.Combine(game.Data, "Leaderboard.txt");
		File.WriteAllText(board, "YOUR_LEADERBOARD_ID\t900\n");
		object best = null;
		string output = game.Run(Do(() => best = game.Saved("BestScore")));
		Assert.Contains("Score: 900\n", output);
		Assert.Equal(900, best);
		Assert.DoesNotContain("Leaderboard: submit", output);
		File.WriteAllText(board, "YOUR_LEADERBOARD_ID\t300\n");
		// With the board lowered to 300, the next start submits 900. The board file then holds
		// 900, and the start after that submits nothing.
		Assert.Contains("Leaderboard: submit 900 to YOUR_LEADERBOARD_ID", game.Run());
		Assert.Equal("YOUR_LEADERBOARD_ID\t900\n", File.ReadAllText(board));
		Assert.DoesNotContain("Leaderboard: submit", game.Run());
	}

	[Fact]
	public void LostSignInIsSavedAsSignedOut()
	{
		Game game = new Game();
		string saved = null;
		// The player connects at start. Turning the network off then disconnects them, and the
		// saved GameCenterAuth becomes 0.
		string output = game.Run("network off", "frames 1", Do(() => saved = File.ReadAllText(Path.Combine(game.Data, "PlayerPrefs.txt"))));
		Assert.Contains("Google Play: player connected\n", output);
		Assert.Contains("Google Play: player disconnected\n", output);
		Assert.Contains("GameCenterAuth\tint\t0\n", saved);
	}
}

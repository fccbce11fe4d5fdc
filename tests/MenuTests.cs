/*
 * Drives the main menu through Game runs. It taps MainMenuManager handlers by name and checks the
 * printed output and the screen dumps. Game.Screens splits a run at each typed screen, so index 1
 * holds the first typed dump. Gap and Unlock are Actions that Game.Run calls between two commands
 * of the same run, so they read the live objects of that run. Several tests start the same Game
 * twice, which checks what a saved preference does on the next start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// This is the prefix of a tap command, and the handler name follows it. A caller appends '\n'
	/// to put another command in the same step.
	/// </summary>
	const string Menu = "tap MainMenuManager ";

	// How far Camera.main is from a truck's camera position.
	static Action Gap(Game game, int truck, List<float> gaps)
	{
		// Game.Run calls this between commands of one run, so Camera.main and the TruckCamera
		// object belong to that run. The distance is stored in gaps and checked once the run has
		// ended.
		return () =>
		{
			// Every object is reached by name through Game, because the Unity types live in the
			// run's own load context.
			object camera = game.Get(game.Get(game.Get(game.Type("UnityEngine.Camera"), "main"), "transform"), "position");
			object target = game.Get(game.Get(game.Call(game.Type("UnityEngine.GameObject"), "Find", "TruckCamera" + truck), "transform"), "position");
			// Vector3 subtraction is called through its op_Subtraction operator method, and the
			// magnitude of the result is the gap: 0 when the camera sits on the target.
			gaps.Add((float)game.Get(game.Call(game.Type("UnityEngine.Vector3"), "op_Subtraction", camera, target), "magnitude"));
		};
	}

	[Fact]
	public void CarouselWrapsBothWaysPansToEachTruckShowsItsStatsAndIgnoresATapDuringThePan()
	{
		// Car03Power is saved as 3. The first typed screen, taken while truck 3 is in view, must
		// list Power2.
		Game game = new Game().Save("Car03Power", 3);
		List<float> gaps = new List<float>();
		// Each pair taps one direction and then the other. Only the first tap of a pair may move
		// the carousel.
		string next = Menu + "NextCar\n", previous = Menu + "PreviusCar\n";
		// The second tap of each pair comes during the pan.
		string output = game.Run("frames 300", Gap(game, 0, gaps), previous + next + "frames 120", Gap(game, 3, gaps), "screen",
			next + previous + "frames 120", Gap(game, 0, gaps), next + previous + "frames 120", Gap(game, 1, gaps), previous + next + "frames 120", Gap(game, 0, gaps));
		// Every gap must be at most 0.1, so each pan ends on the truck the first tap chose.
		// Previous from truck 0 wraps to 3, and next from 3 wraps back to 0.
		Assert.All(gaps, gap => Assert.True(gap <= 0.1f, "camera " + gap + " away"));
		Assert.Contains("    Power2\n", Game.Screens(output)[1]);
		// Four pans give four yaw sounds, and the ignored second taps add none.
		Assert.Equal(4, Game.Count(output, "Audio: play yaw"));
		// Substring(12) drops "Audio: play ", which leaves the engine names. The start plays
		// engine0, and each pan plays the engine of the truck it lands on.
		string engines = string.Join(" ", output.Split('\n').Where(l => l.StartsWith("Audio: play engine")).Select(l => l.Substring(12)));
		Assert.Equal("engine0 engine3 engine0 engine1 engine0", engines);
	}

	[Fact]
	public void PlayRacesTheFirstTimeThenGoesToUpgradesAndBuysALockedTruck()
	{
		// On a fresh save, Play goes straight to a race, which prints a LevelController.
		string first = new Game().Run(Menu + "LoadSelectLevelMenu", "screen");
		Assert.Contains("\nLevelController\n", first);
		// With IsFirstTimePlaying saved as 0, Play opens the upgrade scene instead of a race.
		string later = new Game().Save("IsFirstTimePlaying", 0).Run(Menu + "LoadSelectLevelMenu", "screen");
		Assert.Contains("\nUpgradeManager\n", later);
		Assert.DoesNotContain("\nLevelController\n", later);
		// Truck 1 is selected but not owned on a fresh save. Play then starts its purchase and the
		// main menu stays.
		string locked = new Game().Save("indexSelectedCar", 1).Run(Menu + "LoadSelectLevelMenu", "frames 3", "screen");
		Assert.Contains("Billing: purchase com.rumbleracing.secondcar", locked);
		Assert.Contains("\nMainMenuManager\n", locked);
	}

	[Fact]
	public void OptionsSwitchPanelsAndTheSoundChoiceIsSavedForTheNextStart()
	{
		// One Game serves both runs, so the second start reads the PlayerPrefs the first run left.
		Game game = new Game();
		string[] screens = Game.Screens(game.Run(Menu + "EnableOptions_Button", "screen", Menu + "SwitchSound", "screen", Menu + "EnableMainMenu_Button", "screen"));
		// The options panel replaces the main menu and the top bar, and it shows soundOn.
		Assert.Contains("  optionsMenuRoot\n    soundOn\n    homeButton\n", screens[1]);
		Assert.DoesNotContain("mainMenuRoot", screens[1]);
		Assert.DoesNotContain("topBarRoot", screens[1]);
		// After SwitchSound, the same panel shows soundOff.
		Assert.Contains("  optionsMenuRoot\n    soundOff\n    homeButton\n", screens[2]);
		Assert.Contains("mainMenuRoot", screens[3]);
		Assert.DoesNotContain("optionsMenuRoot", screens[3]);
		// The second start applies the saved choice. The yaw sound plays muted, the panel already
		// shows soundOff, and music plays once, only after SwitchSound turns sound back on.
		string next = game.Run(Menu + "NextCar", Menu + "EnableOptions_Button", "screen", Menu + "SwitchSound");
		Assert.Contains("Audio: play yaw (muted)", next);
		Assert.Contains("    soundOff\n", Game.Screens(next)[1]);
		Assert.Equal(1, Game.Count(next, "Audio: play music"));
		Assert.True(next.IndexOf("Audio: play music") > next.IndexOf("soundOff"));
	}

	[Fact]
	public void SocialButtonsRewardAndHideOnlyWhenOnline()
	{
		Game game = new Game();
		// Pause and resume follow each social tap, as when the user returns from an opened page.
		// The third tap comes after the network is off.
		string output = game.Run(Menu + "OnClickFacebookButton\npause\nresume", Menu + "OnClickTwitterButton\npause\nresume",
			"network off", Menu + "OnClickGoogleButton\npause\nresume", "screen");
		Assert.Contains("OpenURL: https://www.facebook.com/truckstudiogames", output);
		Assert.Contains("OpenURL: https://twitter.com/truckstudiogames", output);
		Assert.Contains("OpenURL: https://plus.google.com/", output);
		// A fresh start of the same Game checks that the reward and the hidden buttons were saved.
		string next = Game.Screens(game.Run("screen"))[1];
		foreach (string screen in new[] { Game.Screens(output)[1], next })
		{
			// The coin label must read 400 from the two online taps alone. The offline tap hides
			// nothing, so its button stays.
			Assert.Contains("coinsLabelAndroid \"400\"", screen);
			Assert.DoesNotContain("facebookButton", screen);
			Assert.DoesNotContain("twitterButton", screen);
			Assert.Contains("googlePlusButton", screen);
		}
	}

	[Fact]
	public void LeaderboardsShowWhenSignedInElseAskToLoginAndNoDoesNothing()
	{
		// A fresh start signs in, so the board opens directly.
		Assert.Contains("Leaderboard: show YOUR_LEADERBOARD_ID", new Game().Run(Menu + "ShowLeaderboards"));
		// With PlayerConnectionAttemps saved as 3, no connect happens until the dialog is
		// answered. No leads back to the dialog on the next tap, and Yes connects exactly once.
		string output = new Game().Save("PlayerConnectionAttemps", 3).Run(Menu + "ShowLeaderboards", "answer no", "frames 5", Menu + "ShowLeaderboards", "answer yes", "frames 5");
		Assert.DoesNotContain("Leaderboard: show YOUR_LEADERBOARD_ID", output);
		Assert.Contains("Dialog answered: No\nDialog: Leaderboard | You are not logged in", output);
		Assert.Equal(1, Game.Count(output, "Google Play: connect\n"));
		Assert.True(output.IndexOf("Dialog answered: Yes") < output.IndexOf("Google Play: connect\n"));
		// The full board list opens only after the player has connected.
		Assert.True(output.IndexOf("Google Play: player connected") < output.IndexOf("Leaderboard: show all"));
	}

	[Fact]
	public void RateOnlyOnlineFeedbackMailsAndRestoreDoesNothing()
	{
		// RateUs is tapped twice, but only the online tap prompts. Restore prints nothing, so the
		// mail line follows the prompt directly.
		string output = new Game().Run(Menu + "RateUs", Menu + "Restore", Menu + "SendFeedback", "network off", Menu + "RateUs");
		Assert.Contains("Rate: prompt shown\nMail: to support@truckstudio.example | Stunt Monster Truck Racing feedback! v1.2.0 (Android) | \n", output);
		Assert.Equal(1, Game.Count(output, "Rate: prompt shown"));
	}

	[Fact]
	public void MoreGamesClearsTheBadgeAndEachOfflineFailureShowsOneInterstitial()
	{
		// Badge saved as 3 must show on the first typed screen, and ShowMoreGames clears it.
		Game game = new Game().Save("Badge", 3);
		// Each of the two offline ShowMoreGames taps fails once, and each failure starts exactly
		// one main-menu interstitial, which also fails offline.
		string output = game.Run("screen", Menu + "ShowMoreGames", "screen", "network off", Menu + "ShowMoreGames", "frames 3", Menu + "ShowMoreGames", "frames 3");
		Assert.Contains("MoreGamesBadgeLabel \"3\"\n    MoreGamesBadgeSprite\n", Game.Screens(output)[1]);
		Assert.Contains("More apps: shown at Default", output);
		Assert.DoesNotContain("MoreGamesBadge", Game.Screens(output)[2]);
		Assert.Equal(2, Game.Count(output, "More apps: fetch failed"));
		Assert.Equal(2, Game.Count(output, "Ad failed: interstitial main-menu"));
		// A later start still shows no badge, so the cleared count was saved.
		Assert.DoesNotContain("MoreGamesBadge", game.Run("screen"));
	}

	[Fact]
	public void AClosedOrFailedMoreGamesPageRestartsTheMenuInterstitialAndTheUpgradeScreenLeavesNoFailureHandler()
	{
		// The first More games page is closed online and the second fails offline. Both restart
		// the menu interstitial: one ad falls in each window after the restart, and none falls in
		// the 2680 frames that follow the offline failure.
		string[] screens = Game.Screens(new Game().Save("IsFirstTimePlaying", 0).Run("frames 400", Menu + "ShowMoreGames", "frames 2680", "screen", "frames 20", "screen",
			Menu + "LoadSelectLevelMenu", "frames 1", "tap UpgradeManager LoadMultiplayerLevel", "frames 3", "tap UpgradeManager LoadPreviousScene", "frames 1",
			"network off", Menu + "ShowMoreGames", "frames 3", "screen", "frames 2680", "screen", "frames 20", "screen"));
		Assert.Equal(1, Game.Count(screens[0], "Ad show: interstitial main-menu"));
		Assert.Equal(1, Game.Count(screens[1], "Ad show: interstitial main-menu"));
		Assert.Contains("More apps: closed", screens[2]);
		// Exactly one main-menu interstitial line may appear here. The trip through the upgrade
		// scene must not leave a second handler answering the offline failure.
		Assert.Equal(1, Game.Count(screens[2], "interstitial main-menu"));
		Assert.Equal(0, Game.Count(screens[3], "interstitial main-menu"));
		Assert.Equal(1, Game.Count(screens[4], "Ad failed: interstitial main-menu"));
	}

	// The unlock-all button's state, collider and label red.
	static Action Unlock(Game game, List<string> seen)
	{
		// Records "state collider-enabled label-red" from the live MainMenuManager when Game.Run
		// calls it between commands.
		return () =>
		{
			object menu = game.Get(game.Type("MainMenuManager"), "instance");
			object button = game.Get(menu, "unlockAllButton");
			seen.Add(game.Get(button, "state") + " " + game.Get(game.Get(button, "collider"), "enabled") + " " + game.Get(game.Get(game.Get(menu, "unlockLabel"), "color"), "r"));
		};
	}

	[Fact]
	public void UnlockAllTriesToBuyAndIsGreyedOutOnlyWhileAllTrucksAreOwned()
	{
		List<string> seen = new List<string>();
		Game owned = new Game().Save("Car01Purchased", 1).Save("Car02Purchased", 1).Save("Car03Purchased", 1);
		// With trucks 1 to 3 saved as owned, the start prints the button as off.
		Assert.Contains("    unlockAllButton (off)\n", owned.Run(Unlock(owned, seen)));
		Game game = new Game();
		string output = game.Run(Unlock(game, seen), Menu + "UnlockAllCars");
		// The owned run is recorded first, so it comes first: greyed out with a disabled collider
		// and half red. The fresh run gives a normal button.
		Assert.Equal(new[] { "Disabled False 0.5", "Normal True 1" }, seen);
		Assert.Contains("    unlockAllButton\n", output);
		Assert.Contains("Billing: purchase com.rumbleracing.unlockall", output);
	}
}

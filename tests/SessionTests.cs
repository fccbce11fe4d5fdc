/*
 * Checks a session across pause, resume, the back key, timed menu ads and the cross-promotion
 * slot. It reads the saved PlayerPrefs.txt from Actions that run mid-run, to see when data reaches
 * disk.
 */
using System;
using System.IO;
using Xunit;

public class SessionTests
{
	[Fact]
	public void PauseSavesDataAndSchedulesSevenNotificationsResumeCancelsThemAndARaceShowsThePauseMenu()
	{
		Game game = new Game();
		// Each line of this file is key, tab, type, tab, value, the same layout Game.Save writes.
		string prefs = Path.Combine(game.Data, "PlayerPrefs.txt");
		// The two file checks on either side of pause show that the sound choice is written on
		// pause, not on the tap.
		string output = game.Run("tap MainMenuManager SwitchSound",
			() => Assert.DoesNotContain("IsSoundEnabled\tint\t0", File.ReadAllText(prefs)),
			"pause",
			() => Assert.Contains("IsSoundEnabled\tint\t0", File.ReadAllText(prefs)),
			"resume");
		// Seven notifications are scheduled: the first after 172800 s, which is 2 days, and the
		// seventh after 5184000 s, which is 60 days. A cancel-all follows them on resume.
		Assert.Equal(7, Game.Count(output, "\nNotification "));
		Assert.Contains("Notification 1 in 172800s: Rumble Racing | This is crazy! What is going on?", output);
		Assert.Contains("Notification 7 in 5184000s: Rumble Racing | OMG?! Someone just beat your high score!", output);
		Assert.True(output.LastIndexOf("Notifications: cancel all") > output.IndexOf("Notification 7 in"));

		// Pausing during a race stops time, with timeScale at 0, and shows the pause menu.
		output = game.Run("load Level1", "frames 0", "pause", () => Assert.Equal(0f, game.Get(game.Type("UnityEngine.Time"), "timeScale")), "screen");
		Assert.Contains("\n  pauseMenuRoot\n", output);

		// After a roof hit, pausing keeps the continue panel instead of the pause menu.
		output = game.Run("load Level1", "frames 0", "collide CarTop", "pause", "screen");
		Assert.Contains("\n  continueGameRoot\n", output);
		Assert.DoesNotContain("pauseMenuRoot", output);
	}

	[Fact]
	public void BackKeyAsksToQuitNoStaysYesSchedulesTheNotificationsAndQuits()
	{
		// The quit dialog appears twice. No schedules nothing, while Yes schedules seven
		// notifications and quits, so no menu is printed after it.
		string output = new Game().Run("key Escape", "answer no", "key Escape", "answer yes", "screen");
		Assert.Equal(2, Game.Count(output, "Dialog: Quit | Are you sure you want to quit app? | Yes / No"));
		string no = output.Substring(output.IndexOf("Dialog answered: No"));
		Assert.DoesNotContain("Notification ", no.Substring(0, no.IndexOf("Dialog: Quit")));
		string yes = output.Substring(output.IndexOf("Dialog answered: Yes"));
		Assert.Equal(7, Game.Count(yes, "\nNotification "));
		Assert.DoesNotContain("MainMenuManager", yes);
	}

	[Fact]
	public void MenuInterstitialEvery45SecondsOnlyOnTheMainMenuPanel()
	{
		// With the main panel open, one interstitial falls in the first 2680 frames and one more
		// in the next 20. With the options panel open, none shows in 2800 frames.
		string[] screens = Game.Screens(new Game().Run("frames 2680", "screen", "frames 20", "screen",
			"tap MainMenuManager EnableOptions_Button", "frames 2800", "screen"));
		Assert.Equal(1, Game.Count(screens[0], "Ad show: interstitial main-menu"));
		Assert.Equal(1, Game.Count(screens[1], "Ad show: interstitial main-menu"));
		Assert.Equal(0, Game.Count(screens[2], "Ad show: interstitial main-menu"));
	}

	[Fact]
	public void CrossPromotionShowsSavesAndLinksTheShownRowsInOrderAndTheirSavedIconsWithinTheInterval()
	{
		Game game = new Game();
		// The first start loads the promotion from ParseData, shows three icons, and saves each
		// row's name, link and icon file in slot order Top, Mid, Bot.
		string output = game.Run("tap CrossPromotion OnClickCrossPromotionTop");
		Assert.Contains("\n  crossPromotion\n", output);
		Assert.Equal(3, Game.Count(output, "[icon]"));
		Assert.Contains("OpenURL: market://details?id=com.example.one", output);
		string prefs = File.ReadAllText(Path.Combine(game.Data, "PlayerPrefs.txt"));
		string[] names = { "One", "Two", "Three" };
		string[] slots = { "Top", "Mid", "Bot" };
		for (int i = 0; i < 3; i++)
		{
			Assert.Contains("NameIcon" + slots[i] + "CrossPromotion\tstring\tExample " + names[i] + "\n", prefs);
			Assert.Contains("UrlIcon" + slots[i] + "CrossPromotion\tstring\tmarket://details?id=com.example." + names[i].ToLower() + "\n", prefs);
			Assert.Equal(File.ReadAllBytes(Path.Combine(game.ParseData, "icons", names[i].ToLower() + ".png")), File.ReadAllBytes(Path.Combine(game.Data, "icon" + slots[i] + ".png")));
		}

		// A missing ParseData folder makes the query fail, but the next start still shows the
		// three saved rows and icons.
		game.ParseData = Path.Combine(game.Data, "missing");
		output = game.Run("tap CrossPromotion OnClickCrossPromotionTop");
		Assert.Contains("\n  crossPromotion\n", output);
		Assert.Equal(3, Game.Count(output, "[icon]"));
		Assert.Contains("OpenURL: market://details?id=com.example.one", output);
	}

	[Fact]
	public void CrossPromotionFailedQueryKeepsTheSlotHidden()
	{
		// With nothing saved and the query failing, the slot stays off and no icon file is
		// written.
		Game game = new Game();
		game.ParseData = Path.Combine(game.Data, "missing");
		string output = game.Run();
		Assert.Contains("\n  crossPromotion (off)\n", output);
		Assert.DoesNotContain("[icon]", output);
		Assert.False(File.Exists(Path.Combine(game.Data, "iconTop.png")));
	}
}

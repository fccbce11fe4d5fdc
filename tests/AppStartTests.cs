/*
 * Checks one cold start with two saved progress flags: it enters immersive mode, signs in, unlocks
 * only the two matching achievements, starts ads, and prints the main menu before its
 * interstitial.
 */
using Xunit;

public class AppStartTests
{
	[Fact]
	public void StartSignsInStartsAdsLoadsTheMenuAndShowsThePromotionFiveSecondsLater()
	{
		Game game = new Game().Save("Coins01Achieve", 1).Save("Points02Achieve", 1);
		string output = game.Run("frames 280", "screen", "frames 30");
		Assert.Contains("Immersive mode on", output);
		Assert.Contains("Google Play: player connected", output);
		Assert.Contains("Achievement: unlock achievement_the_coins_collector", output);
		Assert.Contains("Achievement: unlock achievement_regular_superbike", output);
		Assert.DoesNotContain("achievement_the_king_of_coins", output);
		Assert.Contains("Ads: start", output);
		Assert.Contains("\nMainMenuManager\n", output);
		Assert.True(output.IndexOf("\nMainMenuManager\n") < output.IndexOf("Ad show: interstitial main-menu"));
	}
}

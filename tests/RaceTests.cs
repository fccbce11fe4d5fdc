/*
 * Runs Level1 and the first-race flow through Game. Commands set the car's velocity, collisions
 * and positions, and Actions read live components. Find gets a GameObject by name, then its
 * component of a type given as text, both resolved in the run's own load context.
 */
using System;
using System.Linq;
using Xunit;

public class RaceTests
{
	static object Find(Game game, string name, string type)
	{
		return game.Call(game.Call(game.Type("UnityEngine.GameObject"), "Find", name), "GetComponent", game.Type(type));
	}

	[Fact]
	public void HitsCostTheClampedRoundedSpeedARoofHitDestroysTheCarAndTheContinueVideoWatchedReloadsClosedEnds()
	{
		Game game = new Game();
		// The first two collisions give hit, hit, explosion. After the watched continue video,
		// five body hits at varied speeds each play hit, and an explosion follows the last one.
		// Answering no to the next continue goes to the score panel.
		string output = game.Run("load Level1", "frames 0", "velocity Car -20", "collide CarBody", "collide CarTop", "screen",
			"tap GUIController ContinueGame_Button", "answer yes", "frames 3", "screen",
			"velocity Car 12.4", "collide CarBody", "velocity Car 0.4", "collide CarBody", "collide CarBody", "collide CarBody",
			"velocity Car -0.6", "collide CarBody", "tap GUIController ContinueGame_Button", "answer no", "screen");
		string sounds = string.Join(" ", output.Split('\n').Where(l => l == "Audio: play hit" || l == "Audio: play explosion").Select(l => l.Substring(12)));
		Assert.Equal("hit hit explosion hit hit hit hit hit explosion", sounds);
		string[] screens = Game.Screens(output);
		Assert.Contains("\n  continueGameRoot\n", screens[1]);
		Assert.DoesNotContain("continueGameRoot", screens[2]);
		Assert.Contains("\n  scoreMenuRoot\n", screens[3]);
		Assert.DoesNotContain("continueGameRoot", screens[3]);
	}

	[Fact]
	public void SceneryScrollsAboveHalfSpeedTheVehicleSwitchesPathAndAndroidHasNoShadows()
	{
		Game game = new Game();
		// At speed 0.5 the background stays at x 0 after eight frames, and at 0.6 it moves to -1.
		// Scenery therefore scrolls only above half speed.
		string output = game.Run("load Level1", "velocity Car 0.5", "frames 8",
			() => Assert.Equal(0f, game.Get(game.Get(Find(game, "Background", "UnityEngine.Transform"), "position"), "x")),
			"velocity Car 0.6", "frames 8",
			() => Assert.Equal(-1f, (float)game.Get(game.Get(Find(game, "Background", "UnityEngine.Transform"), "position"), "x"), 3),
			() => Assert.Equal("(40.0, 0.0, 0.0)", game.Get(Find(game, "BackModule", "BackModule"), "FinalKnotPos").ToString()),
			() => Assert.Equal("None", game.Get(Find(game, "Light", "UnityEngine.Light"), "shadows").ToString()),
			"move BackVehicle -90.6 0 0", "frames 1", "screen", "move BackVehicle -90.5 0 0", "frames 1");
		string[] screens = Game.Screens(output);
		// At x -90.6 the vehicle's path shows the -90 knot and no 20 yet. At -90.5 the next dump
		// shows 20, so the path switched at that point.
		Assert.Contains("\n(-90.0, 0.0, 0.0)\n", screens[0]);
		Assert.DoesNotContain("(20.0", screens[0]);
		Assert.Contains("\n(20.0, 0.0, 0.0)\n", screens[1]);
	}

	[Fact]
	public void PlayReachesCarUpgradesAfterTheFirstRace()
	{
		Game game = new Game();
		// A fresh save races first. The second run of the same Game starts from the data the first
		// left and goes to the upgrade scene.
		Assert.Contains("\nCar\n", game.Run("tap MainMenuManager LoadSelectLevelMenu", "frames 0", "screen"));
		string output = game.Run("tap MainMenuManager LoadSelectLevelMenu", "frames 0", "screen");
		Assert.Contains("\nUpgradeManager\n", output);
		Assert.DoesNotContain("\nCar\n", output);
	}
}

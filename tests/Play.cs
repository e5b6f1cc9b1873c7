using System;
using System.IO;
using UnityEngine;
using Xunit;

// The game's objects live in the engine's static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game on the example's scene and plays it as the example does: frames and button presses.</summary>
static class Play
{
	static Play()
	{
		Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", Path.Combine(Path.GetTempPath(), "racing-tests-" + Environment.ProcessId + ".txt"));
	}

	/// <summary>A first start, on no save; Random seeded so races repeat.</summary>
	public static CommonScript NewGame()
	{
		PlayerPrefs.DeleteAll();
		UnityEngine.Random.InitState(7);
		return Scene.Start();
	}

	public static void Frames(int count)
	{
		for (; count > 0; count--) {
			Host.Frame(1f / 60);
		}
	}

	public static void Click(string objectName, string method, object argument = null)
	{
		GameObject.Find(objectName).SendMessage(method, argument);
	}

	/// <summary>The key pressed in one frame.</summary>
	public static void Key(KeyCode key)
	{
		Host.Press(key);
		Frames(1);
	}

	/// <summary>StartGame, and the frames of the swap until the race is open.</summary>
	public static Game Race(CommonScript common)
	{
		common.StartGame();
		while (common.gameScript == null) {
			Frames(1);
		}
		return common.gameScript;
	}

	/// <summary>Through the countdown: with launch, revving to the perfect-start mark just before GO.</summary>
	public static void Launch(Game game, bool launch = true)
	{
		Frames(276);
		if (launch) {
			Click("tk2dCamera", "ThrottlePressed");
			while (game.car1.rpm < 0.7f * game.car1.rpmValue) {
				Frames(1);
			}
			Click("tk2dCamera", "ThrottleReleased");
		}
		while (!game.started) {
			Frames(1);
		}
	}

	/// <summary>Shifts up each time the revs reach shiftAt of the redline, until both cars finish and the results show.</summary>
	public static void Drive(Game game, float shiftAt = 0.8f)
	{
		while (!game.raceEnd) {
			Frames(1);
			int gear = game.car1.currentGear;
			if (!game.car1.finished && gear < game.car1.gearRatio.Count && game.car1.rpm >= shiftAt * game.car1.rpmValue) {
				Click("tk2dCamera", "GearUp");
				while (game.car1.currentGear == gear) {
					Frames(1);
				}
			}
		}
		Frames(300);
	}

	/// <summary>Puts the winner over the line, then the loser a frame later.</summary>
	public static void Finish(Game game, bool playerWins)
	{
		(playerWins ? game.car1 : game.car2).distance = 1700;
		Frames(1);
		(playerWins ? game.car2 : game.car1).distance = 1700;
		Frames(1);
	}
}

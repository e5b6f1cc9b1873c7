/*
 * Plays whole races from the menu through Play. Each test starts a seeded new game, swaps to the
 * race scene with StartGame and steps frames, sending button messages to the tk2dCamera object.
 * The assertions cover the menu-to-race swap, how the two cars are built from the player's
 * upgrades and the difficulty, and the countdown, gears, nitro and dashboard. They also cover
 * prizes, career progress, best times, saving and pausing. Because Random is seeded with the same
 * value each time, two runs of the same inputs give the same race.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RaceTests
{
	/// <summary>
	/// Reads the text of a result-table label by its child path, such as leftLine/title.
	/// </summary>
	static string Text(Game game, string path)
	{
		return game.resultTable.transform.FindChild(path).GetComponent<tk2dTextMesh>().text;
	}

	[Fact]
	public void StartGameSwapsTheMenuForTheRaceOnce()
	{
		CommonScript common = Play.NewGame();
		// A second StartGame during the swap must not start another one. After the swap exactly
		// one race clone exists and the menu object is gone.
		common.StartGame();
		Play.Frames(40);
		Assert.True(common.loadingScreen.activeSelf);
		common.StartGame();
		Play.Frames(60);
		Assert.False(common.loadingScreen.activeSelf);
		Assert.True(common.menuObj == null);
		Assert.Equal("tk2dCamera", common.gameScript.name);
		Play.Frames(100);
		Assert.Single(Host.Objects, g => g.name == "race(Clone)");
	}

	[Fact]
	public void QuickRaceGivesThePlayersCarAndANearbyOpponentWithItsStats()
	{
		CommonScript common = Play.NewGame();
		// Car index 5 spawns car6(Clone), so prefab names count from one. Engine level 2 adds the
		// first two engine upgrade values, and gearbox level 1 subtracts the first gearbox value.
		// Tyre level 4 adds the first four tyre values, and weight level 5 subtracts the sum of
		// every weight upgrade.
		common.carSelected = 5;
		common.raceDifficulty = Difficulty.HARD;
		CarItem item = common.carItem[5];
		item.color = "paint03";
		item.engineUpgradeEquipped = 2;
		item.gearboxUpgradeEquipped = 1;
		item.tyresUpgradeEquipped = 4;
		item.weightUpgradeEquipped = 5;
		Game game = Play.Race(common);
		Engine car = game.car1;
		Engine prefab = common.cars[5].GetComponent<Engine>();
		Assert.Equal("car6(Clone)", car.name);
		Assert.Equal(prefab.HP + prefab.engineUpgrades[0].value + prefab.engineUpgrades[1].value, car.upgradedHP, 3);
		Assert.Equal(prefab.gearboxSpeed - prefab.gearboxUpgrades[0].value, car.upgradedGearboxSpeed, 3);
		Assert.Equal(prefab.tractionTreshold + prefab.tyresUpgrades.Take(4).Sum(u => u.value), car.upgradedGrip, 3);
		Assert.Equal(prefab.mass - prefab.weightUpgrades.Sum(u => u.value), car.upgradedMass, 3);
		Assert.True(car.engineUpgrades[1].equipped);
		Assert.False(car.engineUpgrades[2].equipped);
		Assert.Equal(Resources.Load<CarMaterial>("CarMaterials/paint03").diffuse, car.baseColor);
		Assert.Equal(car.baseColor, car.transform.FindChild("chasis/diffuse").GetComponent<tk2dSprite>().color);
		// No nitro upgrade is fitted, so the nitro button stays hidden.
		Assert.False(game.btnNitro.activeSelf);

		// HARD picks a car from one below to two above the player's, with its stats and 5% more power.
		Assert.InRange(int.Parse(game.car2.name.Substring(3, game.car2.name.IndexOf('(') - 3)), 5, 8);
		// The number sits between the three-letter prefix and the bracket, so car7(Clone) gives
		// Substring(3, 4 - 3), which is "7". For car 6 the allowed span is 5 to 8.
		Assert.Equal(car.HP * 1.05f, game.car2.HP, 3);
		Assert.Equal(car.mass, game.car2.mass);
		Assert.Contains(game.car2.baseColor, Resources.LoadAll<CarMaterial>("CarMaterials").Select(m => m.diffuse));
	}

	[Fact]
	public void CareerOpponentComesFromTheSelectedStageWithBaseStats()
	{
		CommonScript common = Play.NewGame();
		common.career = true;
		common.careerStageSelected = 1;
		common.careerEnemySelected = 2;
		common.carItem[0].engineUpgradeEquipped = 3;
		Game game = Play.Race(common);
		// Stage 1 with enemy 2 spawns enemy2_3, both indices plus one. Its upgradedHP equals its
		// HP, so the player's engine level 3 is not applied to it.
		Assert.Equal("enemy2_3(Clone)", game.car2.name);
		Assert.Equal(game.car2.HP, game.car2.upgradedHP);
	}

	[Fact]
	public void NitroButtonShowsWhenFittedAndNitroBoostsOncePressed()
	{
		// Runs the same seeded race twice, first without pressing nitro and then with it. After 60
		// frames past the start it compares the player's speed.
		float[] speed = new float[2];
		for (int pressed = 0; pressed < 2; pressed++) {
			CommonScript common = Play.NewGame();
			common.carItem[0].nitroUpgradeEquipped = 3;
			Game game = Play.Race(common);
			Assert.True(game.btnNitro.activeSelf);
			Play.Launch(game);
			if (pressed == 1) {
				Play.Click("tk2dCamera", "NitroPressed");
				Assert.False(game.btnNitro.activeSelf);
			}
			Play.Frames(60);
			Assert.Equal(pressed == 1, game.car1.transform.FindChild("nitro").gameObject.activeSelf);
			speed[pressed] = game.car1.kph;
		}
		Assert.True(speed[1] > speed[0]);
	}

	[Fact]
	public void DrivingARaceMovesTheCarsAndTheDashboard()
	{
		Game game = Play.Race(Play.NewGame());
		Play.Launch(game);
		Play.Frames(30);
		Assert.Equal("1", game.txtGear.text);
		// The speed readout is kph rounded down, and the shift needle turns by -180 degrees times
		// perfectShift.
		Assert.Equal(Mathf.FloorToInt(game.car1.kph).ToString(), game.txtSpeed.text);
		Assert.True(game.sprite.transform.eulerAngles.z < 0);
		Assert.Equal(-180 * game.car1.perfectShift, game.shiftIndicator.transform.eulerAngles.z, 3);
		Assert.True(game.road.tiles[0].localPosition.x < 0);
		Assert.True(game.track2CarSprite.transform.localPosition.x > -400);
		// Waits up to 600 frames for tcObj to appear, then expects the rear rims to spin at -1000
		// about z and the smoke to emit.
		for (int i = 0; i < 600 && !game.tcObj.activeSelf; i++) {
			Play.Frames(1);
		}
		Assert.Equal(Vector3.back * 1000, game.car1.transform.FindChild("tyres_R/GameObject/rims").GetComponent<Rotate>().rotation);
		Assert.True(game.car1.transform.FindChild("smoke").GetComponent<ParticleSystem>().emissionRate > 0);
		Play.Drive(game);
		// After the race every road tile stays within -1536 to 3072, and the opponent marker on
		// the track bar ends at 400.
		Assert.All(game.road.tiles, tile => Assert.InRange(tile.localPosition.x, -1536f, 3072f));
		Assert.Equal(400, game.track2CarSprite.transform.localPosition.x);
		Assert.True(game.car2.finished && game.car2.currentGear > 3);
		Assert.Equal(0, game.car1.kph);
	}

	[Fact]
	public void GearChangesWaitForTheStartGoOneAtATimeAndDownshiftsSpareTheRedline()
	{
		Game game = Play.Race(Play.NewGame());
		Engine car = game.car1;
		// A GearUp before the start is ignored, and the gear stays 0.
		Play.Frames(60);
		Play.Click("tk2dCamera", "GearUp");
		Play.Frames(30);
		Assert.Equal(0, car.currentGear);
		Play.Launch(game);
		Play.Frames(30);
		Play.Click("tk2dCamera", "GearUp");
		Play.Frames(30);
		// Two GearDown clicks in the same frame shift only once, from 2 to 1.
		Play.Click("tk2dCamera", "GearDown");
		Play.Click("tk2dCamera", "GearDown");
		Play.Frames(30);
		Assert.Equal(1, car.currentGear);
		Play.Click("tk2dCamera", "GearUp");
		// Loops until the car is past gear 1 and rpm * 500 - 500 reaches 95% of maxRPM. For
		// example, rpm 13 gives 6000, which passes when maxRPM is 6000, since the mark is 5700.
		// The GearDown that follows is refused, so the gear stays 2.
		while (car.currentGear == 1 || car.rpm * 500 - 500 < car.maxRPM * 0.95f) {
			Play.Frames(1);
		}
		Play.Click("tk2dCamera", "GearDown");
		Play.Frames(30);
		Assert.Equal(2, car.currentGear);

		// A quick double tap shifts once, also from the second-highest gear.
		while (car.currentGear < car.gearRatio.Count - 1) {
			Play.Click("tk2dCamera", "GearUp");
			Play.Frames(90);
		}
		Play.Click("tk2dCamera", "GearUp");
		Play.Click("tk2dCamera", "GearUp");
		Play.Frames(60);
		Assert.Equal(car.gearRatio.Count, car.currentGear);
	}

	/// <summary>
	/// Revving to the launch mark pays 50, and shifting at 80% of the redline makes every shift
	/// perfect. Skipping the launch and shifting at 74% makes every shift good. Perfect shifts pay
	/// 25 each and good ones 15, so 5 perfect shifts give 125.
	/// </summary>
	[Theory]
	[InlineData(true, 0.8f, 50, true)]
	[InlineData(false, 0.74f, 0, false)]
	public void LaunchAndShiftsPayBonuses(bool launch, float shiftAt, int launchBonus, bool perfect)
	{
		Game game = Play.Race(Play.NewGame());
		Play.Launch(game, launch);
		Play.Drive(game, shiftAt);
		Engine car = game.car1;
		Assert.Equal(launchBonus, car.launchBonus);
		Assert.True(car.shiftCount >= 4);
		Assert.Equal(perfect ? car.shiftCount : 0, car.perfectShiftCount);
		Assert.Equal(perfect ? 0 : car.shiftCount, car.goodShiftCount);
		Assert.Equal(25 * car.perfectShiftCount + 15 * car.goodShiftCount, game.perfectShiftBonus + game.goodShiftBonus);
		Assert.Equal(launchBonus, game.launchBonus);
	}

	[Fact]
	public void AQuickRaceDrivenToItsEndPaysSavesAndContinuesToTheMenu()
	{
		CommonScript common = Play.NewGame();
		Game game = Play.Race(common);
		Play.Launch(game);
		Play.Drive(game);
		bool won = game.car1.raceTime < game.car2.raceTime;
		Assert.Equal(won ? "YOU WIN" : "YOU LOST", Text(game, "leftLine/title"));
		// A default quick race pays 450 for a win and 112 for a loss. The total is shown in the
		// result table, added to cash and saved, and the race time becomes record1.
		Assert.Equal(won ? 450 : 112, game.raceBonus);
		Assert.Equal(game.totalWin + " $", Text(game, "rightLine/6r"));
		Assert.Equal(game.totalWin, common.cash);
		Assert.Equal(common.cash, PlayerPrefs.GetInt("cash"));
		Assert.Equal(game.car1.raceTime, PlayerPrefs.GetFloat("carItem[0].record1"));
		Assert.Equal(Vector3.zero, game.resultTable.transform.localPosition);
		Assert.True(game.btnContinue.gameObject.activeSelf);

		// StartMenu returns to the menu within 70 frames, after which the race component no longer
		// compares as live.
		Play.Click("tk2dCamera", "StartMenu");
		Play.Frames(70);
		Assert.True(game == null);
		Assert.True(common.menuObj.activeInHierarchy);
	}

	/// <summary>
	/// Progress 8 with a win over enemy 2 of stage 1 pays 2000 and moves progress to 9. Beating an
	/// earlier enemy again pays 600 and leaves progress alone. Losing pays 500, or 125 against a
	/// stage's first enemy. Quick races with car 3 pay 2250 for a MEDIUM win and 675 for a HARD
	/// loss.
	/// </summary>
	[Theory]
	// career: a first win over the next unbeaten opponent, a repeat win, a loss, a loss to a stage's first enemy
	[InlineData(true, 8, 1, 2, 0, Difficulty.EASY, true, 2000, 9)]
	[InlineData(true, 9, 0, 3, 0, Difficulty.EASY, true, 600, 9)]
	[InlineData(true, 8, 1, 2, 0, Difficulty.EASY, false, 500, 8)]
	[InlineData(true, 6, 1, 0, 0, Difficulty.EASY, false, 125, 6)]
	// quick race: by car and difficulty
	[InlineData(false, 0, 0, 0, 3, Difficulty.MEDIUM, true, 2250, 0)]
	[InlineData(false, 0, 0, 0, 3, Difficulty.HARD, false, 675, 0)]
	public void RacePrizeFollowsTheRaceAndItsOutcome(bool career, int progress, int stage, int enemy, int car, Difficulty difficulty, bool win, int prize, int progressAfter)
	{
		CommonScript common = Play.NewGame();
		common.career = career;
		common.careerProgress = progress;
		common.careerStageSelected = stage;
		common.careerEnemySelected = enemy;
		common.carSelected = car;
		common.raceDifficulty = difficulty;
		common.SaveGame();
		Game game = Play.Race(common);
		// Finish sets both cars' distances to 1700 one frame apart, so the race ends without
		// driving.
		Play.Finish(game, win);
		Assert.Equal(prize, game.raceBonus);
		Assert.Equal(prize, common.cash);
		Assert.Equal(progressAfter, common.careerProgress);
		Assert.Equal(progressAfter, PlayerPrefs.GetInt("careerProgress"));
	}

	[Fact]
	public void BestTimeIsReplacedOnlyByAFasterOne()
	{
		CommonScript common = Play.NewGame();
		Game game = Play.Race(common);
		Play.Launch(game);
		Play.Frames(120);
		// A stored 1 second is faster than the race time and is kept, while 100 seconds is
		// replaced. With the length set to MILE_1 the time goes to record3 instead.
		PlayerPrefs.SetFloat("carItem[0].record1", 1f);
		game.car1.Finish();
		Assert.Equal(1f, PlayerPrefs.GetFloat("carItem[0].record1"));
		PlayerPrefs.SetFloat("carItem[0].record1", 100f);
		game.car1.Finish();
		Assert.Equal(game.car1.raceTime, PlayerPrefs.GetFloat("carItem[0].record1"));
		common.raceLength = RaceLength.MILE_1;
		game.car1.Finish();
		Assert.Equal(game.car1.raceTime, PlayerPrefs.GetFloat("carItem[0].record3"));
	}

	[Fact]
	public void EscapePausesAndResumesAndMainMenuReturns()
	{
		CommonScript common = Play.NewGame();
		Game game = Play.Race(common);
		// Escape pauses the game by setting timeScale to 0, so 60 frames leave the countdown's
		// startDuration unchanged. A second Escape resumes and restores timeScale to 1.
		Play.Key(KeyCode.Escape);
		Assert.True(game.paused);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(game.objPause.activeSelf && game.objBtnMainMenu.activeSelf);
		float countdown = game.startDuration;
		Play.Frames(60);
		Assert.Equal(countdown, game.startDuration);
		Play.Key(KeyCode.Escape);
		Assert.False(game.paused || game.objPause.activeSelf);
		Assert.Equal(1f, Time.timeScale);

		// Losing application focus pauses as well. BackToMenu from that pause still restores
		// timeScale to 1 before the scene swap.
		Play.Click("tk2dCamera", "OnApplicationPause", true);
		Assert.True(game.paused);
		Play.Click("tk2dCamera", "BackToMenu");
		Play.Frames(70);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(game == null);
		Assert.True(common.menuObj.activeInHierarchy);
	}

	[Fact]
	public void NoPauseOnceBothCarsHaveFinished()
	{
		Game game = Play.Race(Play.NewGame());
		// Once both cars have finished, Escape neither pauses the game nor stops time.
		Play.Finish(game, true);
		Play.Key(KeyCode.Escape);
		Assert.False(game.paused);
		Assert.Equal(1f, Time.timeScale);
	}
}

/*
 * Runs one drag race between the player's car and an AI opponent and drives the race HUD. Awake
 * spawns and sets up both cars, then looks up and hides the result table. Each frame, Update
 * counts down to the start, moves the opponent relative to the player, advances the progress bars
 * and decides the winner. When both cars have crossed the line, the winnings are computed, saved
 * to PlayerPrefs and the result table animates in. The UI buttons forward throttle, brake, gear
 * and nitro input to the player's car.
 */
using UnityEngine;
using System.Collections;

public class Game : MonoBehaviour {

	/// <summary>
	/// The player's car, spawned from the selected car prefab with a manual gearbox.
	/// </summary>
	[HideInInspector] public Engine car1;
	/// <summary>
	/// The AI opponent, with an automatic gearbox; in career mode it comes from a per-stage enemy
	/// resource.
	/// </summary>
	[HideInInspector] public Engine car2;
	public Road road;
	public tk2dSprite sprite;
	public tk2dTextMesh speedTime;
	public tk2dTextMesh speed2Time;
	public tk2dTextMesh txtSpeed;
	public tk2dTextMesh txtGear;
	public tk2dTextMesh txtDistance;
	public GameObject tcObj;

	private Transform spawn1;
	private Transform spawn2;

	/// <summary>
	/// Set once the countdown has run out; until then Update keeps advancing the start sequence and
	/// gear buttons are ignored.
	/// </summary>
	[HideInInspector] public  bool started;
	public GameObject throttleBtn;
	public ShiftIndicator shiftIndicator;

	public tk2dSlicedSprite track1Sprite;
	public tk2dSlicedSprite track2Sprite;
	public tk2dSprite checkerSprite;

	public tk2dSprite track1CarSprite;
	public tk2dSprite track2CarSprite;

	/// <summary>
	/// 0 while nobody has finished, 1 if the opponent crossed first, 2 if the player did.
	/// </summary>
	private int winner;

	/// <summary>
	/// Set when both cars have finished, so results are computed and shown only once.
	/// </summary>
	[HideInInspector] public bool raceEnd;
	public UIElement resultTable;
	public UIElement btnContinue;
	public GameObject darkBg;

	private tk2dTextMesh textYourTimeTitle;
	private tk2dTextMesh textOpponentTimeTitle;
	private tk2dTextMesh textYourTime;
	private tk2dTextMesh textOpponentTime;
	private tk2dTextMesh textMaxSpeed;
	private tk2dTextMesh textSpeed1;
	private tk2dTextMesh textSpeed2;
	private tk2dTextMesh textPerfectShifts;

	private tk2dTextMesh textRaceBonus;
	private tk2dTextMesh textLaunchBonus;
	private tk2dTextMesh textPerfectShiftBonus;
	private tk2dTextMesh textGoodShiftBonus;
	private tk2dTextMesh textTotalWon;
	private tk2dTextMesh resultTitle;

	[HideInInspector] public int raceBonus;
	[HideInInspector] public int launchBonus;
	[HideInInspector] public int perfectShiftBonus;
	[HideInInspector] public int goodShiftBonus;
	[HideInInspector] public int totalWin;

	public Color winnerColor;

	public tk2dTextMesh textCountdown;
	[HideInInspector] public AudioSource audioSource;

	public GameObject objPause;
	public GameObject objBtnBack;
	public GameObject objBtnMainMenu;

	/// <summary>
	/// Multiplier for the launch and shift bonuses, reassigned in SetResultValues from career
	/// progress or the selected car.
	/// </summary>
	[HideInInspector] public int baseStageBonus = 10;
	/// <summary>
	/// Seconds of countdown before the race starts; the last three show as 3, 2, 1.
	/// </summary>
	[HideInInspector] public float startDelay = 5f;
	/// <summary>
	/// Seconds elapsed since the scene began; it stops growing once the race has started.
	/// </summary>
	[HideInInspector] public float startDuration;
	/// <summary>
	/// These start values are overwritten in SetStartShiftIndicator, which sets goodStartRange to
	/// 0.2 as well.
	/// </summary>
	public float perfectStart = 0.7f;
	public float perfectStartRange = 0.2f;
	public float goodStartRange = 0.5f;
	public GameObject btnNitro;
	[HideInInspector] public bool paused;

	void Awake() {
		audioSource = GetComponent<AudioSource>();
		// The AudioSource volume is raised only when the music setting is on.
		if (CommonScript.i.music) {
			audioSource.volume = 1f;
		}
		textCountdown.text = string.Empty;
		InitCars();
		raceEnd = false;
		InitUI();
	}

	private void InitUI() {
		// The table and button are switched on for the child lookups and Hide calls, then switched
		// off again, so the scene opens with them hidden.
		resultTable.gameObject.SetActive(true);
		btnContinue.gameObject.SetActive(true);
		darkBg.SetActive(true);
		textYourTimeTitle = resultTable.transform.FindChild("leftLine/1l").gameObject.GetComponent<tk2dTextMesh>();
		textOpponentTimeTitle = resultTable.transform.FindChild("leftLine/2l").gameObject.GetComponent<tk2dTextMesh>();
		textYourTime = resultTable.transform.FindChild("leftLine/1r").gameObject.GetComponent<tk2dTextMesh>();
		textOpponentTime = resultTable.transform.FindChild("leftLine/2r").gameObject.GetComponent<tk2dTextMesh>();
		textMaxSpeed = resultTable.transform.FindChild("leftLine/3r").gameObject.GetComponent<tk2dTextMesh>();
		textSpeed1 = resultTable.transform.FindChild("leftLine/4r").gameObject.GetComponent<tk2dTextMesh>();
		textSpeed2 = resultTable.transform.FindChild("leftLine/5r").gameObject.GetComponent<tk2dTextMesh>();
		textPerfectShifts = resultTable.transform.FindChild("leftLine/6r").gameObject.GetComponent<tk2dTextMesh>();

		textRaceBonus = resultTable.transform.FindChild("rightLine/1r").gameObject.GetComponent<tk2dTextMesh>();
		textLaunchBonus = resultTable.transform.FindChild("rightLine/2r").gameObject.GetComponent<tk2dTextMesh>();
		textPerfectShiftBonus = resultTable.transform.FindChild("rightLine/3r").gameObject.GetComponent<tk2dTextMesh>();
		textGoodShiftBonus = resultTable.transform.FindChild("rightLine/4r").gameObject.GetComponent<tk2dTextMesh>();
		// The total goes in row 6r; row 5 of the right column is not read.
		textTotalWon = resultTable.transform.FindChild("rightLine/6r").gameObject.GetComponent<tk2dTextMesh>();
		resultTitle = resultTable.transform.FindChild("leftLine/title").gameObject.GetComponent<tk2dTextMesh>();

		resultTable.Hide(false);
		btnContinue.Hide(false);
		resultTable.gameObject.SetActive(false);
		btnContinue.gameObject.SetActive(false);
		darkBg.SetActive(false);
	}

	/// <summary>
	/// Spawns the player first, because SetQuickRaceOpponent copies the player's stats onto the
	/// opponent.
	/// </summary>
	private void InitCars() {

		//Spawn cars
		float carScale = 0.8f;
		spawn1 = road.transform.FindChild("spawn1");
		spawn2 = road.transform.FindChild("spawn2");
		car1 = (Instantiate(CommonScript.i.cars[CommonScript.i.carSelected], spawn1.position, Quaternion.identity) as GameObject).GetComponent<Engine>();
		car1.AI = false;
		car1.automaticGearbox = false;
		car1.autoGas = false;
		// Both cars are drawn at 0.8 scale; the opponent gets an extra 0.85, giving 0.68.
		car1.transform.localScale = car1.transform.localScale * carScale;
		car1.game = this;
		car1.menu = false;
		// Puts the shift indicator into launch mode before the start: perfect zone at 0.7 with a
		// 0.2 range.
		SetStartShiftIndicator();

		car1.SetColor(CommonScript.i.carItem[CommonScript.i.carSelected].color);
		car1.InitGameFeatures();
		car1.UpdateUpgrades();

		GameObject obj;
		if (CommonScript.i.career) {
			// Stage and enemy indices are zero-based, so stage 0, enemy 2 loads
			// "Enemy/Stage1/enemy3".
			string path = "Enemy/Stage" + (CommonScript.i.careerStageSelected+1) + "/enemy" + (CommonScript.i.careerEnemySelected+1);
			obj = Resources.Load(path) as GameObject;
		} else {
			//Quick race
			int minOffset = 0;
			int maxOffset = 0;
			if (CommonScript.i.raceDifficulty == Difficulty.EASY) {
				minOffset = -3;
				maxOffset = 1;
			} else if (CommonScript.i.raceDifficulty == Difficulty.MEDIUM) {
				minOffset = -2;
				maxOffset = 2;
			} else {
				minOffset = -1;
				maxOffset = 3;
			}
			// Random.Range with integers excludes the upper bound, so EASY picks an offset from -3
			// to 0, MEDIUM from -2 to 1 and the rest from -1 to 2. With car 5 on EASY the opponent
			// is car 2 to 5.
			int rand = CommonScript.i.carSelected + Random.Range(minOffset, maxOffset);
			// Keeps the index between 0 and 28, the range used for the cars array.
			if (rand < 0) {
				rand = 0;
			} else if (rand > 28) {
				rand = 28;
			}
			obj = CommonScript.i.cars[rand];
		}
		
		car2 = (Instantiate(obj, spawn2.position, Quaternion.identity) as GameObject).GetComponent<Engine>();
		car2.AI = true;
		car2.AIDifficulty = Difficulty.HARD;
		car2.autoGas = false;
		car2.automaticGearbox = true;
		car2.transform.localScale = car2.transform.localScale * 0.85f * carScale;
		car2.game = this;
		car2.menu = false;

		// A quick race opponent gets a random colour and the player's stats, while a career enemy
		// keeps the values set on its prefab.
		if (!CommonScript.i.career) {
			car2.SetRandomColor();
			SetQuickRaceOpponent();
		}

		car2.InitGameFeatures();
		car2.UpdateEnemyUpgrades();
		
		winner = 0;
		// Track 1 shows the opponent and track 2 the player, which matches p1 and p2 in
		// UpdateRaceProgress.
		track1CarSprite.color = car2.baseColor;
		track2CarSprite.color = car1.baseColor;
		SetPlayerUpgrades();

		// With no nitro upgrade equipped, the nitro button is hidden for the whole race.
		if (CommonScript.i.carItem[CommonScript.i.carSelected].nitroUpgradeEquipped == 0) {
			btnNitro.SetActive(false);
		}
	}

	/// <summary>
	/// Copies the player's power, mass, gearbox, grip and gear ratios, then scales power by
	/// difficulty.
	/// </summary>
	private void SetQuickRaceOpponent() {
		car2.HP = car1.HP;
		car2.upgradedHPLevel = car1.upgradedHPLevel;
		car2.mass = car1.mass;
		car2.upgradedMassLevel = car1.upgradedMassLevel;
		car2.gearboxSpeed = car1.gearboxSpeed;
		car2.upgradedGearboxSpeedLevel = car1.upgradedGearboxSpeedLevel;
		car2.tractionTreshold = car1.tractionTreshold;
		car2.upgradedGripLevel = car1.upgradedGripLevel;
		car2.gearRatio = car1.gearRatio;
		// Adds 1% of power per player nitro level: HP 200 with nitro level 3 gives 200 + (int)(2 *
		// 3) = 206.
		car2.HP = car2.HP + (int)((car2.HP * 0.01f) * car1.upgradedNitroLevel);
		if (CommonScript.i.raceDifficulty == Difficulty.EASY) {
			// On EASY the HP upgrade level drops by 10%, truncated, so level 5 becomes 4.
			car2.upgradedHPLevel = (int)(car2.upgradedHPLevel * 0.9f);
		} else if (CommonScript.i.raceDifficulty == Difficulty.MEDIUM) {
			car2.upgradedHPLevel = (int)(car2.upgradedHPLevel * 1f);
		} else {
			// Only the remaining difficulty also raises base HP, by 5%.
			car2.HP = car2.HP * 1.05f;
			car2.upgradedHPLevel = (int)(car2.upgradedHPLevel * 1.05f);
		}
	}

	/// <summary>
	/// The button hides itself after one press, so nitro can be fired once per race.
	/// </summary>
	public void NitroPressed() {
		car1.ActivateNitro();
		btnNitro.SetActive(false);
	}

	void Update () {
		if (!started) {
			UpdateStartSequence();
		}

		// The road scrolls at the player's speed, so the player's car stays still on screen.
		road.speed = car1.kph;
		// The opponent is placed relative to the player: if the player is 10 m ahead, the opponent
		// sits 10 * speedCoef to the left of its spawn point.
		car2.transform.position = new Vector3(spawn2.position.x - (car1.distance - car2.distance)*CommonScript.i.speedCoef, spawn2.position.y, spawn2.position.z);
		txtDistance.text = string.Empty + DistanceToMiles(car1.distance);

		if (Input.GetKeyDown(KeyCode.Escape)) {
			if (!paused) {
				PauseMenu();
			} else {
				ClosePauseMenu();
			}
		}

		UpdateRaceProgress();

		AnimateCountDown();
	}

	/// <summary>
	/// Shows the seconds left before the start and fades each new value out. With startDelay 5,
	/// nothing shows while more than 3 s are left, then "3", "2", "1" and the localized GO.
	/// </summary>
	private void AnimateCountDown() {
		float t = startDelay - startDuration;
		string previousText = textCountdown.text;
		if (t <= 0) {
			textCountdown.text = System.Threading.Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(LocalizationManager.i.GetText("GO").ToUpper());
		} else if (t <= 1) {
			textCountdown.text = "1";
		} else if (t <= 2) {
			textCountdown.text = "2";
		} else if (t <= 3) {
			textCountdown.text = "3";
		} else {
			textCountdown.text = string.Empty;
		}

		// Each time the text changes it is reset to full size and opaque white, which restarts the
		// fade.
		if (previousText != textCountdown.text) {
			textCountdown.color = Color.white;
			textCountdown.gameObject.transform.localScale = Vector3.one;
		}

		// The scale moves toward zero by deltaTime * 3 each frame, and alpha follows the scale, so
		// the number shrinks and fades together.
		textCountdown.gameObject.transform.localScale = Vector3.one * Mathf.Lerp(textCountdown.gameObject.transform.localScale.x, 0f, Time.deltaTime * 3f);
		Color c = textCountdown.color;
		c.a = textCountdown.gameObject.transform.localScale.x;
		textCountdown.color = c;
	}

	/// <summary>
	/// Turns the distance each car has covered into a fraction of the race length. On a quarter
	/// mile, 201 m is about 0.125 miles, a fraction of 0.5, which puts the marker near 0 on the
	/// -400..400 bar.
	/// </summary>
	private void UpdateRaceProgress() {
		
		float len = 1f;
		if (CommonScript.i.raceLength == RaceLength.MILE_1_2) {
			len = 1f/2f;
		} else if (CommonScript.i.raceLength == RaceLength.MILE_1_4) {
			len = 1f/4f;
		}

		float p1 = DistanceToMiles(car2.distance)/len;
		float p2 = DistanceToMiles(car1.distance)/len;

		float pos1 = -400f + p1 * 800f;
		float pos2 = -400f + p2 * 800f;
		
		// The opponent is checked first, so if both cross in the same frame the opponent wins.
		if (winner == 0 && p1 >= 1) {
			winner = 1;
			car2.Finish();
		} else if (winner == 0 && p2 >= 1f) {
			winner = 2;
			car1.Finish();
		} else if (!raceEnd && p1 >= 1f && p2 >= 1f) {
			if (winner == 1) {
				car1.Finish();
			} else {
				car2.Finish();
			}
			raceEnd = true;
			ShowResult();
		}
		
		float maxDraw = 400f;
		// Keeps the markers at the right end of the bar once a car passes the finish.
		if (pos1 > maxDraw) pos1 = maxDraw;
		if (pos2 > maxDraw) pos2 = maxDraw;
		
		track1CarSprite.transform.localPosition = new Vector3(pos1, track1CarSprite.transform.localPosition.y, track1CarSprite.transform.localPosition.z);
		track2CarSprite.transform.localPosition = new Vector3(pos2, track2CarSprite.transform.localPosition.y, track2CarSprite.transform.localPosition.z);
	}
	
	private void SetResultValues() {
		if (winner == 1) {
			textOpponentTime.color = winnerColor;
			textOpponentTimeTitle.color = winnerColor;
			resultTitle.text = System.Threading.Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(LocalizationManager.i.GetText("YOU_LOST").ToUpper());
			resultTitle.color = Color.white;
		} else {
			textYourTime.color = winnerColor;
			textYourTimeTitle.color = winnerColor;
			resultTitle.text = System.Threading.Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(LocalizationManager.i.GetText("YOU_WIN").ToUpper());
		}
		
		textYourTime.text = CommonScript.i.RoundTo3D(car1.raceTime) + " s";
		textOpponentTime.text = CommonScript.i.RoundTo3D(car2.raceTime) + " s";
		
		textMaxSpeed.text = Mathf.FloorToInt(car1.maxSpeed) + " kph";
		textSpeed1.text = car1.accTime1;
		textSpeed2.text = car1.accTime2;
		textPerfectShifts.text = car1.perfectShiftCount + "/" + car1.shiftCount;
		
		
		if (CommonScript.i.career) {
			baseStageBonus = CommonScript.i.careerProgress + 1;
			// Stages hold six opponents each, so stage 1, enemy 2 is opponent 8. That opponent
			// pays the first-win prize only if it is the next one to beat, i.e. equal to
			// careerProgress; otherwise it pays the repeat prize.
			int selectedOpponentId = CommonScript.i.careerStageSelected * 6 + CommonScript.i.careerEnemySelected;
			if (selectedOpponentId == CommonScript.i.careerProgress) {
				raceBonus = CommonScript.i.racePrize[selectedOpponentId];
			} else {
				raceBonus = CommonScript.i.racePrizeRepeat[selectedOpponentId];
			}
			// Launch and shift bonuses scale with careerProgress + 1, read before any increment
			// below.
			launchBonus = car1.launchBonus * baseStageBonus;
			perfectShiftBonus = 25 * car1.perfectShiftCount * baseStageBonus;
			goodShiftBonus = 15 * car1.goodShiftCount * baseStageBonus;

			// Beating the next unbeaten opponent opens the following one and saves the progress at
			// once.
			if (winner == 2 && CommonScript.i.careerStageSelected * 6 + CommonScript.i.careerEnemySelected == CommonScript.i.careerProgress) {
				CommonScript.i.careerProgress ++;
				PlayerPrefs.SetInt("careerProgress", CommonScript.i.careerProgress);
			}
			
		} else {
			baseStageBonus = CommonScript.i.carSelected + 1;
			// With car 3 selected, the base is 4 * 450 = 1800. HARD raises it to 2700 and MEDIUM
			// to 2250.
			raceBonus = baseStageBonus * 450;
			if (CommonScript.i.raceDifficulty == Difficulty.MEDIUM) {
				raceBonus = (int)(raceBonus * 1.25f);
			} else if (CommonScript.i.raceDifficulty == Difficulty.HARD) {
				raceBonus = (int)(raceBonus * 1.5f);
			}
			launchBonus = car1.launchBonus * baseStageBonus;
			perfectShiftBonus = 25 * car1.perfectShiftCount * baseStageBonus;
			goodShiftBonus = 15 * car1.goodShiftCount * baseStageBonus;
		}

		if (winner == 1) {
			// A loss keeps a quarter of the race prize, e.g. 2700 becomes 675. In career mode,
			// losing to the first enemy of a stage halves that again.
			raceBonus = (int)(raceBonus*0.25f);
			if (CommonScript.i.career && CommonScript.i.careerEnemySelected == 0) {
				raceBonus = (int)(raceBonus*0.5f);
			}
		}
		
		totalWin = raceBonus + launchBonus + perfectShiftBonus + goodShiftBonus;
		
		textRaceBonus.text = "+" + raceBonus + " $";
		textLaunchBonus.text = "+" + launchBonus + " $";
		textPerfectShiftBonus.text = "+" + perfectShiftBonus + " $";
		textGoodShiftBonus.text = "+" + goodShiftBonus + " $";
		textTotalWon.text = totalWin + " $";
		
		// The winnings are added to cash and saved straight away, before the results animation
		// runs.
		CommonScript.i.cash += totalWin;
		PlayerPrefs.SetInt("cash", CommonScript.i.cash);
	}
	
	private void ShowResult() {
		SetResultValues();
		StartCoroutine(ShowResultAnimation());
	}
	
	/// <summary>
	/// Turns the table and button on while they are still hidden. After 2 s it plays the win or
	/// loss sound, dims the background and shows the table; after 2 s more it shows the continue
	/// button.
	/// </summary>
	private IEnumerator ShowResultAnimation() {
		resultTable.gameObject.SetActive(true);
		btnContinue.gameObject.SetActive(true);
		yield return new WaitForSeconds(2f);

		if (winner == 1) {
			CommonScript.i.playSound(CommonScript.i.clipLost, 1f);
		} else {
			CommonScript.i.playSound(CommonScript.i.clipWin, 1f);
		}
		darkBg.SetActive(true);
		resultTable.Show(true);
		
		yield return new WaitForSeconds(2f);
		btnContinue.Show(true);
	}
	
	public float DistanceToMiles(float dist) {
		// Converts meters to miles; 402.3 m is about a quarter mile.
		return dist * 0.000621371f; //meters to miles
	}
	
	public float DistanceToMeters(float dist) {
		// Converts miles back to meters.
		return dist * 1609.34f;
	}

	/// <summary>
	/// Once the countdown reaches startDelay, the indicator switches from the launch ranges to the
	/// car's shift ranges. Both cars then shift into first gear with automatic gas, and the
	/// throttle button is hidden.
	/// </summary>
	private void UpdateStartSequence() {
		startDuration += Time.deltaTime;
		if (startDuration >= startDelay) {
			shiftIndicator.perfectShift = car1.perfectShift;
			shiftIndicator.perfectRange = car1.perfectRange;
			shiftIndicator.goodRange = car1.goodRange;
			shiftIndicator.badRange = car1.badRange;
			car1.GearUp();
			car1.autoGas = true;
			car2.GearUp();
			car2.autoGas = true;
			throttleBtn.SetActive(false);
			started = true;
		}
	}

	private void SetStartShiftIndicator() {
		perfectStart = 0.7f;
		perfectStartRange = 0.2f;
		goodStartRange = 0.2f;
		shiftIndicator.perfectShift = perfectStart;
		shiftIndicator.perfectRange = perfectStartRange;
		shiftIndicator.goodRange = goodStartRange;
		shiftIndicator.badRange = 0f;
	}

	public void ThrottlePressed() {
		car1.ThrottlePress();
	}

	public void ThrottleReleased() {
		car1.ThrottleRelease();
	}

	public void BrakePressed() {
		car1.BrakePress();
	}

	public void BrakeReleased() {
		car1.BrakeRelease();
	}

	public void GearUp() {
		// Shifting is ignored during the countdown; the start sequence itself puts both cars into
		// first gear.
		if (!started) {
			return;
		}
		car1.GearUp();
	}

	public void GearDown() {
		if (!started) {
			return;
		}
		car1.GearDown();
	}

	public void StartMenu() {
		CommonScript.i.StartMenu();
	}

	/// <summary>
	/// For each of the five upgrade categories, marks the first N of five slots as equipped, where
	/// N is the count saved for the car. An engine count of 2 equips slots 0 and 1 and clears 2 to
	/// 4.
	/// </summary>
	private void SetPlayerUpgrades() {
		CarItem carItem = CommonScript.i.carItem[CommonScript.i.carSelected];
		for (int i = 0; i < 5; i ++) {
			if (carItem.engineUpgradeEquipped > i) {
				car1.engineUpgrades[i].equipped = true;
			} else {
				car1.engineUpgrades[i].equipped = false;
			}
		}
		for (int i = 0; i < 5; i ++) {
			if (carItem.gearboxUpgradeEquipped > i) {
				car1.gearboxUpgrades[i].equipped = true;
			} else {
				car1.gearboxUpgrades[i].equipped = false;
			}
		}
		for (int i = 0; i < 5; i ++) {
			if (carItem.nitroUpgradeEquipped > i) {
				car1.nitroUpgrades[i].equipped = true;
			} else {
				car1.nitroUpgrades[i].equipped = false;
			}
		}
		for (int i = 0; i < 5; i ++) {
			if (carItem.tyresUpgradeEquipped > i) {
				car1.tyresUpgrades[i].equipped = true;
			} else {
				car1.tyresUpgrades[i].equipped = false;
			}
		}
		for (int i = 0; i < 5; i ++) {
			if (carItem.weightUpgradeEquipped > i) {
				car1.weightUpgrades[i].equipped = true;
			} else {
				car1.weightUpgrades[i].equipped = false;
			}
		}
	}

	private void PauseMenu() {
		// Pausing is refused once both cars have finished and the results are showing.
		if (car1.finished && car2.finished) {
			return;
		}
		paused = true;
		// A time scale of 0 makes Time.deltaTime zero, which freezes the countdown, the start
		// timer and the result coroutine's waits.
		Time.timeScale = 0f;
		objPause.SetActive(true);
		objBtnBack.SetActive(true);
		objBtnMainMenu.SetActive(true);
	}

	private void ClosePauseMenu() {
		paused = false;
		Time.timeScale = 1f;
		objPause.SetActive(false);
		objBtnBack.SetActive(false);
		objBtnMainMenu.SetActive(false);
	}

	/// <summary>
	/// Restores normal time first, since leaving from the pause menu would otherwise carry the
	/// frozen time scale over.
	/// </summary>
	private void BackToMenu() {
		Time.timeScale = 1f;
		CommonScript.i.StartMenu();
	}

	/// <summary>
	/// Opens the pause menu whenever the app pauses or resumes without it open, whatever
	/// pauseStatus is.
	/// </summary>
	void OnApplicationPause(bool pauseStatus) {
		if (!paused) {
			PauseMenu();
		}
	}
}

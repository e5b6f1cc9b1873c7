/*
 * Simulates a one-dimensional drag-race car and drives its HUD, sound, wheels, chassis and smoke
 * from that simulation. Each rendered frame, Update runs gear logic, nitro, input, driving force
 * and then the engine step, which updates speed, revs and distance. Revs are stored in an internal
 * unit: ValueToRPM and RPMToValue convert it, and most thresholds are fractions of rpmValue, the
 * internal form of maxRPM. Simulate reuses the same force and physics steps in a synchronous loop
 * at a fixed 1/30 s step to time the car without rendering. Before Update runs with menu false,
 * UpdateUpgrades or UpdateEnemyUpgrades must fill the upgraded* fields and InitGameFeatures must
 * create the audio sources.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Engine : MonoBehaviour
{

	public Color baseColor;
	public Color glossColor;
	public Color glossColor2;
	public float shinese;
	public float matt;
	public ColorType colorType;

	public int price = 1000;

	public bool AI = false;

	/// <summary>
	/// Wheel radius in metres; velo is in metres per second, so kph is velo * 3.6.
	/// </summary>
	public float wheel_r=0.34f;
	/// <summary>
	/// Per-step velocity change: each engine step adds acc * 0.1 to velo.
	/// </summary>
	public float acc=4;

	public float force;
	public float velo;

	public float mass;
	public float torque;
	public float resist;
	public float drag;

	/// <summary>
	/// Engine revs in internal units; ValueToRPM gives value * 500 - 500, so the 1.5 floor used
	/// below equals 250 rpm.
	/// </summary>
	public float rpm=3;

	public List<float> gearRatio;
	/// <summary>
	/// Final drive ratio. It is multiplied by xG, the current gear's ratio, which is zero in gear
	/// 0.
	/// </summary>
	public float xD=3.44f;

	public Drive drive;
	
	public float xG;
	/// <summary>
	/// Gear 0 is the pre-launch state, where revs move freely and the car stands still. Gears 1 to
	/// gearRatio.Count read gearRatio[gear - 1].
	/// </summary>
	public int currentGear;

	private bool throttle;
	private bool brake;

	public float maxRPM=7800;

	public float kph;

	public Game game;

	private float speed1Time;

	AudioSource[] audio;

	public bool automaticGearbox=false;

	private bool tractionActive=false;
	/// <summary>
	/// Base grip. UpdateTractionControl compares the car's acceleration with upgradedGrip / 1000.
	/// </summary>
	public float tractionTreshold=2.5f;
	private float tractionInactiveDuration=0;

	private float smoothRPM;

	private float accTime;

	int SND_ENGINE=0;
	int SND_HIGH_RPM=1;
	int SND_SKID=2;
	int SND_LIMITTER=3;

	Rotate[] speedRotation;

	public float distance;
	public float rpmValue;

	public bool autoGas;

	Transform chasis;
	Vector3 spawn;

	List<ParticleSystem> smoke;

	[HideInInspector] public string accTime1="---";
	[HideInInspector] public string accTime2="---";

	public float mile=1609.344f;

	public float HP=60;
	public float ratio=1.0f;
	public float linear=1f;

	public float laneScale=1f;

	public List<CarUpgrade> engineUpgrades= new List<CarUpgrade>();
	public List<CarUpgrade> nitroUpgrades;
	public List<CarUpgrade> gearboxUpgrades;
	public List<CarUpgrade> tyresUpgrades;
	public List<CarUpgrade> weightUpgrades;

	[HideInInspector] public bool finished;
	[HideInInspector] public float maxSpeed;

	public bool showMaterials;
	public bool showEngine;
	public bool showUpgrades;


	public float length1;
	public float length2;
	public float length3;

	public float gearboxSpeed=0.5f;

	public bool recalculateGears=false;

	/// <summary>
	/// Grade of the last upshift, from 0.3 (perfect) to 2 (poor). It scales the shift delay and an
	/// HP penalty in UpdateForce, and Update lowers it by 0.1 per second.
	/// </summary>
	private float bonusValue;

	public Difficulty AIDifficulty=Difficulty.EASY;

	private float shiftPrecision;

	GameObject nitroObj;

	float startPrecission;
	/// <summary>
	/// Fraction of rpmValue that counts as the ideal upshift point; above it UpdateForce also takes
	/// power away.
	/// </summary>
	public float perfectShift=0.8f;
	public float perfectRange=0.1f;
	float easyRange=0.2f;
	float mediumRange=0.15f;
	float hardRange;

	public float goodRange=0.1f;
	public float badRange=0.1f;

	bool nitroActive=false;
	float nitroDuration;
	float nitroPower;

	public float engineUpgradePercent=0.1f;
	public float gearboxUpgradePercent=0.1f;
	public float gripUpgradePercent=0.1f;

	[HideInInspector] public int launchBonus=0;

	float simulationDuration;

	public bool menu=true;

	public float distance1time;
	public float distance2time;
	public float distance3time;

	public float speedLimit1;
	public float speedLimit2;

	private float shiftDelay1;
	private float shiftDelay2;

	[HideInInspector] public float raceTime;
	[HideInInspector] public int shiftCount;
	[HideInInspector] public int perfectShiftCount;
	[HideInInspector] public int goodShiftCount;

	public float upgradedHP;
	public float upgradedMass;
	public float upgradedGearboxSpeed;
	public float upgradedGrip;

	public int upgradedHPLevel;
	public int upgradedMassLevel;
	public int upgradedNitroLevel;
	public int upgradedGearboxSpeedLevel;
	public int upgradedGripLevel;

	float AINitroStartRpm;
	int AINitroStartGear;

	float lastKph=0;

	float frameDuration=1.0f/30f;

	bool throttlePressed=false;
	bool brakePressed=false;

	/// <summary>
	/// True for the whole ChangeGear coroutine; it cuts throttle in UpdateInput and blocks new
	/// shifts.
	/// </summary>
	bool changingGear=false;

	private void Awake(){

		Application.targetFrameRate=60;

		// Sets rpmValue, which every rev fraction and the chassis tilt divide by.
		ResetValues ();

		InitParticles ();

		// Index 0 holds the front rims and index 1 the rear, as UpdateWheels expects for its drive
		// checks.
		speedRotation = new Rotate[2];
		speedRotation [0] = transform.FindChild ("tyres_F/GameObject/rims").gameObject.GetComponent<Rotate> ();
		speedRotation [1] = transform.FindChild ("tyres_R/GameObject/rims").gameObject.GetComponent<Rotate> ();

		nitroObj = transform.FindChild ("nitro").gameObject;
		nitroObj.SetActive (false);

		chasis = transform.FindChild ("chasis");
		// Rest height of the chassis, which UpdateChasisMovement offsets by the tilt.
		spawn = chasis.localPosition;

	}

	public void InitGameFeatures(){
		
		SetXG ();
		InitAudio ();



		// AI cars get a random gear and rev fraction at which Update fires nitro.
		if (AI) {

			if (AIDifficulty == Difficulty.HARD) {
				startPrecission = UnityEngine.Random.Range (-0.01f, 0.01f);
			} else if (AIDifficulty == Difficulty.MEDIUM) {
				startPrecission = UnityEngine.Random.Range (-0.03f, 0.03f);
			} else if (AIDifficulty == Difficulty.EASY) {
				startPrecission = UnityEngine.Random.Range (-0.05f, 0.05f);
			}

			AINitroStartGear = UnityEngine.Random.Range (3, 4);
			AINitroStartRpm = UnityEngine.Random.Range (0.5f, 0.85f);

		}


	}


	void InitParticles(){
		
		smoke = new List<ParticleSystem> ();

		foreach (Transform t in transform) {
			// Children whose name contains "smoke", in any case, are collected and start with no
			// emission.
			if (t.name.ToLower ().Contains ("smoke")) {
				smoke.Add (t.gameObject.GetComponent<ParticleSystem> ());
				smoke [smoke.Count - 1].SetEmissionRate (0);
			}
		}

	}


	void UpdateSmoke(){

		for (int i = 0; i < smoke.Count; i++) {

			// While grip is lost, emission jumps from 0 to 100 and then rises 300 per second, up
			// to a cap that drops 30 per gear (170 in first). It falls only after grip has been
			// back for over half a second.
			if (tractionActive && smoke [i].GetEmissionRate () < 200 - currentGear * 30) {
				if (smoke [i].GetEmissionRate () == 0)
					smoke [i].SetEmissionRate (100);
				smoke [i].SetEmissionRate (smoke [i].GetEmissionRate () + 300f * Time.deltaTime);
			} else if(tractionInactiveDuration>0.5f) {
				smoke [i].SetEmissionRate (smoke [i].GetEmissionRate () - 300f * Time.deltaTime);
			}

		}



	}

	void InitAudio(){

		// Adds four sources; the SND_* constants index the array returned by GetComponents. Each
		// one loops from the start at zero volume, and Update sets its volume and pitch.
		gameObject.AddComponent<AudioSource> ();
		gameObject.AddComponent<AudioSource> ();
		gameObject.AddComponent<AudioSource> ();
		gameObject.AddComponent<AudioSource> ();

		audio = GetComponents<AudioSource> ();

		audio [SND_ENGINE].clip = CommonScript.i.clipEngine1;
		audio [SND_ENGINE].loop = true;
		audio [SND_ENGINE].volume=0f;
		audio [SND_ENGINE].Play ();

		audio [SND_SKID].clip = CommonScript.i.clipSkid;
		audio [SND_SKID].loop = true;
		audio [SND_SKID].volume=0;
		audio [SND_SKID].Play ();

		audio [SND_LIMITTER].clip = CommonScript.i.clipLimitter1;
		audio [SND_LIMITTER].loop = true;
		audio [SND_LIMITTER].volume=0f;
		audio [SND_LIMITTER].Play ();

		audio [SND_HIGH_RPM].clip = CommonScript.i.clipEngine1;
		audio [SND_HIGH_RPM].loop = true;
		audio [SND_HIGH_RPM].volume=0f;
		audio [SND_HIGH_RPM].Play ();
	}



	void UpdateInput(){

		// autoGas holds the throttle down every frame, and ThrottlePress and ThrottleRelease
		// ignore the player while it is set.
		if (autoGas ) {
			throttlePressed = true;
		}

			
		// Before the start, the AI toggles the throttle around the game.perfectStart fraction, so
		// its revs hover at the launch target.
		if(AI&&game && !game.started ) {

			if (GetRpmProgress (rpm) < game.perfectStart) {
				throttlePressed = true;
			} else {
				throttlePressed = false;
			}

		}


		// Copying the pressed state lets finishing and gear changes override it for one frame
		// without losing a key that is still held.
		throttle = throttlePressed;
		brake = brakePressed;

		if (finished) {
			throttle = false;
			brake = true;
			return;
		}

		if (changingGear) {
			throttle = false;
			return;
		}

		if (AI)
			return;



	}

	void SetXG(){
		if (currentGear > 0) {
			xG = gearRatio [currentGear - 1];

		} else {
			xG = 0;
		}
	}



	void UpdateEngine(){

		// Gear 0 only revs the engine; speed and distance stay unchanged.
		if (currentGear == 0) {
			UpdateStartRPM ();
			return;
		}

		// Speed from the previous step is applied before CalculatePhysicValues finds the new acc,
		// so acceleration lags one step.
		CalculateRPM ();

		// Keeps revs at idle with a small jitter, even at standstill.
		if (rpm < 1.5f) {
			rpm = 1.5f+UnityEngine.Random.Range(-1f,1f)/10f;
		}

		// Limiter: revs are pinned near rpmValue (±0.1), and velo may only fall, so speed cannot
		// pass what the gear allows at top revs.
		if (ValueToRPM (rpm) > maxRPM) {
			
			if (!AI) {
				game.txtGear.color = Color.red;
			}

			rpm=rpmValue+UnityEngine.Random.Range(-1f,1f)/10f;

			if (acc < 0) {
				velo = velo + acc*0.1f;
			}

		} else{
			// The gear text turns green in the top 10% of maxRPM as a shift cue.
			if (ValueToRPM (rpm) < maxRPM && ValueToRPM (rpm) > maxRPM * 0.9f) {
				if (!AI) {
					game.txtGear.color = Color.green;
				}
			}	else {
				if (!AI) {
					game.txtGear.color = Color.white;
				}
			}

			velo = velo + acc*0.1f;
		}

		CalculatePhysicValues (Time.deltaTime);
		UpdateTractionControl (Time.deltaTime);


		// Clamps speed to zero when braking would make it negative.
		if (velo+acc*0.1f < 0) {
			velo = 0;
		}

		kph = velo * 3.6f;

		distance = distance + velo*Time.deltaTime;

		UpdateChasisMovement ();

	}

	void UpdateStartRPM(){

		if (throttle) {
			// With throttle, revs climb 0.5 per 60 fps frame (30 units per second); without it
			// they fall at half that rate.
			rpm += 0.5f*(Time.deltaTime*60f);

		} else {
			if(rpm>0)
				rpm-=0.25f*(Time.deltaTime*60f);
		}

		if (rpm < 1.5f) {
			rpm = 1.5f+UnityEngine.Random.Range(-1f,1f)/10f;
		}

		if (ValueToRPM (rpm) > maxRPM) {

			rpm=rpmValue+UnityEngine.Random.Range(-1f,1f)/10f;
			
			if (!AI) {
				game.txtGear.color = Color.red;
			}
		} else {

			if (ValueToRPM (rpm) < maxRPM && ValueToRPM (rpm) > maxRPM*0.9f) {
				if (!AI) {
					game.txtGear.color = Color.green;
				}
			}	else {
				if (!AI) {
					game.txtGear.color = Color.white;
				}
			}
		}

	}

	void CalculatePhysicValues(float step){

		if (tractionActive) {
			// Losing grip cuts force to 30%. The reduced force is stored, so coasting later eases
			// down from it.
			force = force * 0.3f;
		}

		// Rolling resistance is 3% of the car's weight, and drag is 0.2 * v².
		resist = 0.03f * (9.81f *upgradedMass);
		drag = (velo * velo) * 0.2f;

		// Example: mass 1000, force 3000, velo 20 gives resist 294.3 and drag 80, so acc is about
		// 2.63 at a 60 fps step.
		acc = ((force - resist - drag) / upgradedMass)*(step*60f);

		// A floor of 0.05 above first gear keeps the car from stalling while throttle is off.
		if (!changingGear && currentGear > 1 && !finished && acc < 0.05f) 
			acc = 0.05f;

		// Torque is a cubic in rev units (rpm 10 gives about 378.9). It is computed after acc, so
		// the next frame's UpdateForce uses it.
		torque = 0.2298f * rpm * rpm * rpm - 9.4027f * rpm * rpm + 117.99f * rpm - 90.515f;

		// Without braking, acc never goes negative, so releasing the throttle does not slow the
		// car.
		if (acc < 0 && !brake)
			acc = 0;

	}

	void CalculateRPM(){
		// Wheel rad/s times the gear ratios gives engine rad/s; dividing by 2π and 500 gives rev
		// units. Example: velo 10, xG 3, xD 3.44 gives about 5.8, which is about 2398 rpm.
		rpm = (velo / wheel_r * xG * xD * 60) / 6.2831f / 500f;
	}


	void UpdateTractionControl(float step){

		// Uses the unscaled per-second acceleration, not the per-frame acc.
		float acceleration = (force - resist - drag) / upgradedMass;

		if (acceleration > upgradedGrip/1000f) {
			tractionActive = true;

			// This stacks with the 30% force cut applied when traction was already active.
			acc=acc*0.7f;

			tractionInactiveDuration = 0;
		} else {
			tractionActive = false;
			tractionInactiveDuration = tractionInactiveDuration + step;
		}

	}

	void UpdateChasisMovement(){
		float maxTilt=1.5f;
		// Tilt is 1.5° at zero revs and 0° at rpmValue. At half revs it is 0.75°, and the chassis
		// drops 3.75 units.
		float tilt = maxTilt- (smoothRPM / rpmValue) * maxTilt;

		chasis.eulerAngles=new Vector3(0,0,tilt);

		chasis.localPosition = new Vector3 (chasis.localPosition.x, spawn.y - tilt*5, chasis.localPosition.z);
	}

	void UpdateAutomaticGearbox(){



		if (finished)
			return;

		if (changingGear)
			return;



		if ( currentGear==0)
			return;
		

		// The AI shifts at perfectShift plus a random offset that is redrawn on each upshift.
		// Otherwise shiftPrecision keeps its last value, which starts at zero.
		if(GetRpmProgress(rpm)>=perfectShift+shiftPrecision ){
			if (currentGear < gearRatio.Count){
				UpdateShiftPrecision ();
				StartCoroutine (ChangeGear (1));
			}
		}

		// Shifts down when revs fall below 40% of rpmValue.
		if (rpm < rpmValue*0.4f) {
			if(currentGear>1)
				StartCoroutine (ChangeGear (-1));
		}

	}

	float GetShiftingBonus(float shiftRPM){
		
		// Distance from the ideal point, doubled. Shifting at 0.83 gives 0.06 (perfect, 0.3), 0.88
		// gives 0.16 (good, 0.7), 0.66 gives 0.28 (1.2), and 0.6 gives 0.4 (2).
		float range = Mathf.Abs (GetRpmProgress (shiftRPM) - perfectShift ) * 2;

		if (range < perfectRange)
			{	
				perfectShiftCount++;
			return 0.3f;
			}

		if (range < perfectRange + goodRange) {
			goodShiftCount++;
			return 0.7f;
		}

		if (range < perfectRange + goodRange + badRange) {
			return 1.2f;
		}

		return 2f;


	}

	float GetRpmProgress(float value){
		return value / rpmValue;

	}

	void UpdateShiftPrecision(){
		
		if ( !AI) {
			return;
		}

		if (AIDifficulty == Difficulty.EASY) {
			shiftPrecision = UnityEngine.Random.Range (-easyRange, easyRange);
		} else if (AIDifficulty == Difficulty.MEDIUM) {
			shiftPrecision = UnityEngine.Random.Range (-mediumRange, mediumRange);
		} else {
			shiftPrecision = UnityEngine.Random.Range (-hardRange, hardRange);
		}
	}

	void Update(){

		// In the menu the car is fully frozen: no physics, HUD or sound.
		if (menu)
			return;
		
		if (automaticGearbox) {
			UpdateAutomaticGearbox ();
		}
			
		if(AI){
			// AI nitro fires once both the gear and the rev fraction are reached, and only while
			// nitro power is left.
			if(currentGear >= AINitroStartGear && GetRpmProgress(rpm)>=AINitroStartRpm){
				if(!nitroActive && nitroPower>0)
					ActivateNitro ();
			}
		}	


		// The gear ratio is refreshed before force, and UpdateForce uses the torque from the
		// previous frame's CalculatePhysicValues.
		SetXG ();
		UpdateNitro (Time.deltaTime);
		UpdateInput ();
		UpdateForce (Time.deltaTime);
		UpdateEngine ();
		

		smoothRPM=Mathf.Lerp( smoothRPM,rpm,Time.deltaTime*20f );

		if(!AI)	//rotate speedometer
			game.sprite.transform.rotation=Quaternion.Euler (0, 0, -180*(ValueToRPM(smoothRPM)/maxRPM));
		
		if(!AI)	//gear info
			game.txtGear.text = string.Empty + currentGear;


		if(!AI)	//speed info
			game.txtSpeed.text = string.Empty + Mathf.FloorToInt (kph);


		if (CommonScript.i.sounds && !CommonScript.i.gameScript.paused) {
			// Pitch rises from 1 to 2 across the rev range; AI cars play at half volume and
			// finished cars at 20%.
			audio [SND_ENGINE].pitch = 1 + 1 * (ValueToRPM (rpm) / maxRPM);
			audio [SND_ENGINE].volume = (0.5f+0.5f*(ValueToRPM (rpm) / maxRPM))*(AI?0.5f:1f)*(finished?0.2f:1f);

			audio [SND_HIGH_RPM].pitch = 1 + 1 * (ValueToRPM (rpm) / maxRPM);
			audio [SND_HIGH_RPM].volume = 0.5f *(ValueToRPM (rpm) / maxRPM)*(AI?0.5f:1f);

		} else {
			audio [SND_ENGINE].volume = 0f;
			audio [SND_HIGH_RPM].volume = 0f;
		}
			
		if (!AI)
			game.tcObj.SetActive (tractionActive);

		if (tractionActive && CommonScript.i.sounds && !CommonScript.i.gameScript.paused) {
			
			audio [SND_SKID].volume = 1f*(AI?0.5f:1f);
		} else {
			audio [SND_SKID].volume = 0f;
		}


		// accTime counts from the last standstill. The 0–100 and 0–200 times are taken on the
		// frame kph crosses each mark, using lastKph.
		if (kph == 0f) {
			speed1Time = 0;
			accTime = 0;

		} else {

			if (kph >= 100 && lastKph<100) {
				accTime1 = CommonScript.i.RoundTo3D (accTime) + " s";
			}

			if (kph >= 200 && lastKph<200) {
				accTime2 = CommonScript.i.RoundTo3D (accTime) + " s";
			}

			if (kph > maxSpeed) {
				maxSpeed = kph;
			}


			accTime += Time.deltaTime;
		}



		if (bonusValue > 0)
			bonusValue -= Time.deltaTime * 0.1f;




		lastKph = kph;



		UpdateWheels ();
		UpdateSmoke ();

	}

	void UpdateNitro(float step){
		
		if (nitroActive==false) {
			return;
		}

		// nitroPower holds seconds left, counted down with Time.deltaTime. The nitro object is
		// shown while nitro is active and hidden once it runs out.
		if (nitroPower > 0) {

			nitroPower -= Time.deltaTime;

			if (nitroPower <= 0f) {
				nitroActive = false;
			}

			if (nitroObj != null) {
					nitroObj.SetActive (nitroActive);
			}
		} 


	}



	void UpdateForce(float step){
		
		float dif;
		float shiftBonus;


		if (throttle) {

			// Penalty from the last shift grade: HP 100 after a poor shift (2) loses 10 HP, and
			// after a perfect one (0.3) it loses 1.5.
			dif = -upgradedHP * 0.05f * bonusValue;

			if (GetRpmProgress (rpm) > perfectShift) {
				// Over-revving costs power: at 0.9 progress with perfectShift 0.8, 20% of HP is
				// removed.
				shiftBonus = upgradedHP * 2 * (GetRpmProgress (rpm) - perfectShift);
			} else {
				shiftBonus = 0;
			}

			// Nitro adds 30% of the base HP, not of the upgraded HP.
			force = torque * ((xG) * (xD) * (((0.00425f * (upgradedHP + ((nitroActive) ? HP * 0.3f : 0) + dif - shiftBonus)) / (wheel_r))));

		} else if (brake) {
			force = -10000f;

		} else {

			// Coasting force eases toward zero by 10% per 30 fps frame.
			force = Mathf.Lerp (force, 0, 0.1f * (step*30f));

		}
	}


	void UpdateWheels(){
		
		// While in gear, the driven axle spins at a fixed 1000 if grip is lost or was regained
		// less than 0.1 s ago. Otherwise the rims follow kph * 10.
		if (currentGear > 0 && tractionInactiveDuration < 0.1f) {
			if (drive == Drive.FWD || drive == Drive.AWD) {
				speedRotation [0].rotation = Vector3.back * 1000;
			} else {
				speedRotation [0].rotation = Vector3.back * kph * 10;
			}
		} else {
			speedRotation [0].rotation = Vector3.back * kph * 10;

		}


		if (currentGear > 0 && tractionInactiveDuration < 0.1f) {
			if (drive == Drive.RWD || drive == Drive.AWD) {
				speedRotation [1].rotation = Vector3.back * 1000;
			} else {
				speedRotation [1].rotation = Vector3.back * kph * 10;
			}
		} else {
			speedRotation [1].rotation = Vector3.back * kph * 10;

		}


	}


	public void ActivateNitro(){

		CommonScript.i.playSound (CommonScript.i.clipNitro, (AI) ? 0.5f : 1f);
		nitroActive = true;

	}



	public void ThrottlePress(){
		if (autoGas)
			return;
		throttlePressed = true;
	}

	public void ThrottleRelease(){
		if(autoGas)
			return;
		throttlePressed = false;
	}

	public void BrakePress(){
		brakePressed = true;
	}

	public void BrakeRelease(){
		brakePressed = false;
	}

	public void GearUp(){

		if (finished) {
			return;
		}

		if (currentGear < gearRatio.Count && !changingGear) {
			StartCoroutine (ChangeGear (1));
		}
		
	}

	public void GearDown(){

		if (finished) {
			return;
		}
		
		// Downshifts only below 90% of maxRPM, so the lower gear does not land straight on the
		// limiter.
		if (currentGear > 1 && !changingGear && ValueToRPM(rpm)<maxRPM*0.9f) {
			StartCoroutine (ChangeGear (-1));
		}
	}

	private IEnumerator ChangeGear(int inc){
		

		changingGear = true;

		// Leaving gear 0 is the launch, which sets the start speed instead of grading a shift.
		if (currentGear == 0) {

			float rpmDelta = Mathf.Abs (GetRpmProgress(rpm)-game.perfectStart);
			// Example: a delta of 0 gives a start speed of 3.5 m/s and 0.3 gives 2. Above 0.7 the
			// speed is negative, and UpdateEngine clamps it to zero.
			float speedBonus = (0.7f - rpmDelta) * 5;



			if(!AI){
				if (rpmDelta <= game.perfectStartRange/2f) {
					launchBonus = 50;
				}else if (rpmDelta <=game.perfectStartRange/2 +game.goodStartRange/2) {
					launchBonus = 10;
				} 
			}



			velo = speedBonus;
		} else {
			// Only upshifts are graded; downshifts reuse the bonusValue that has been decaying.
			// Before the first graded upshift bonusValue is zero, so the launch has no delay.
			if (inc > 0) {
				shiftCount++;
				bonusValue = GetShiftingBonus(rpm);
			}
		}

		// The gear number changes after the first quarter of the delay, and throttle stays cut for
		// the whole delay. Example: gearboxSpeed 0.5 and grade 0.3 give 0.0375 s, then 0.1125 s.
		yield return new WaitForSeconds(upgradedGearboxSpeed*0.25f*bonusValue);
		CommonScript.i.playSound (inc > 0 ? CommonScript.i.clipGearUp : CommonScript.i.clipGearDown, (AI) ? 0.5f : 1f);
		currentGear += inc;
		yield return new WaitForSeconds(upgradedGearboxSpeed*0.75f*bonusValue);

		changingGear = false;
	}


	public void UpdateCarColors(){

		transform.FindChild("chasis/diffuse").gameObject.GetComponent<tk2dSprite>().color=baseColor;
		// The "gloss" sprite takes glossColor2 with matt as alpha, and "gloss2" takes glossColor
		// with shinese as alpha.
		transform.FindChild("chasis/gloss").gameObject.GetComponent<tk2dSprite>().color=new Color(
			glossColor2.r,
			glossColor2.g,
			glossColor2.b,
			matt
		);
		transform.FindChild("chasis/gloss2").gameObject.GetComponent<tk2dSprite>().color=new Color(
			glossColor.r,
			glossColor.g,
			glossColor.b,
			shinese
		);

	}

	/// <summary>
	/// Sets AI, automaticGearbox and autoGas on and leaves them set. The run starts directly in
	/// gear 1, with no launch, and lasts about 1800 steps of frameDuration.
	/// </summary>
	public void Simulate(){

		// A quarter, half and full mile in metres.
		length1 = 402.336f;
		length2 = 804.672f;
		length3 = 1609.344f;
		distance1time = 0;
		distance2time = 0;
		distance3time = 0;
		simulationDuration = 0;
		AI = true;
		automaticGearbox = true;
		autoGas = true;
		ResetValues ();

		changingGear = false;
		currentGear = 1;


		while (simulationDuration <= 60f) {


			if (automaticGearbox) {
				SimulateAutomaticGearbox ();
			}
				

			SetXG ();
			UpdateInput ();
			UpdateForce (frameDuration);
			UpdateSimulationEngine (frameDuration);

			simulationDuration += frameDuration;

			if (kph >= 100 && lastKph<100) {
				speedLimit1 = simulationDuration;
			}

			if (kph >= 200 && lastKph<200) {
				speedLimit2 = simulationDuration;
			}

			// The zero check records each distance time only once.
			if(distance1time==0 && distance>length1){
				distance1time=simulationDuration;
			}

			if(distance2time==0 && distance>length2){
				distance2time=simulationDuration;
			}

			if(distance3time==0 && distance>length3){
				distance3time=simulationDuration;
			}


			lastKph = kph;
		}

	}


	void ResetValues(){
		currentGear = 0;
		distance = 0;

		rpmValue = RPMToValue (maxRPM);

		acc = 0;
		velo = 0;
		rpm = 0;

		tractionActive = false;

		kph = 0;

	}
		
	float ValueToRPM(float value){
		// Example: maxRPM 7800 gives rpmValue 16.6, and 16.6 maps back to 7800.
		return (value * 500) - 500;
	}

	float RPMToValue(float value){
		return (value + 500) / 500;
	}


	/// <summary>
	/// Follows UpdateEngine without HUD or chassis updates, using a fixed step, and its limiter
	/// jitter leans downward (-0.3 to +0.1).
	/// </summary>
	void UpdateSimulationEngine(float step){
		
		CalculateRPM ();

		if (rpm < 1.5f) {
			rpm = 1.5f+UnityEngine.Random.Range(-1f,1f)/10f;
		}

		if (ValueToRPM (rpm) > maxRPM) {
			rpm=rpmValue+UnityEngine.Random.Range(-3f,1f)/10f;

			if (acc < 0) {
				velo = velo + acc*0.1f;
			}

		} else{

			velo = velo + acc*0.1f;
		}

		CalculatePhysicValues (step);
		UpdateTractionControl (frameDuration);


		if (velo+acc*0.1f < 0) {
			velo = 0;
		}

		kph = velo * 3.6f;

		distance = distance + velo*step;


	}

	void SimulateAutomaticGearbox(){

		// Upshifts at full rpmValue with no grading. While changingGear is set, UpdateInput cuts
		// throttle, and frames are counted until upgradedGearboxSpeed has passed.
		if (rpm >= rpmValue || changingGear ) {
			if (currentGear < gearRatio.Count) {
				changingGear = true;

				shiftDelay1 += frameDuration;

				if (shiftDelay1 < upgradedGearboxSpeed) {
					return;
				}

				currentGear++;
				changingGear = false;
			}
		}

		shiftDelay1 = 0;

	}


	public void UpdateUpgrades(){

		// Applies the first N entries of each upgrade list, where N is the equipped count, and
		// sets the level to N. Example: HP 60 with upgrades of 10 and 15 gives 85.
		CarItem item = CommonScript.i.carItem[CommonScript.i.carSelected];

		upgradedHP=HP;
		for(int i=0;i<item.engineUpgradeEquipped;i++){
			upgradedHPLevel=i+1;
			upgradedHP=upgradedHP+engineUpgrades[i].value;
		}

		upgradedGearboxSpeed=gearboxSpeed;
		for(int i=0;i<item.gearboxUpgradeEquipped;i++){
			upgradedGearboxSpeedLevel=i+1;
			upgradedGearboxSpeed=upgradedGearboxSpeed-gearboxUpgrades[i].value;
		}

		nitroPower=0f;
		for(int i=0;i<item.nitroUpgradeEquipped;i++){
			upgradedNitroLevel=i+1;
			nitroPower+=nitroUpgrades[i].value;
		}
		// The summed nitro values divided by 10 give the seconds UpdateNitro counts down.
		nitroPower=nitroPower/10;




		upgradedGrip=tractionTreshold;
		for(int i=0;i<item.tyresUpgradeEquipped;i++){
			upgradedGripLevel=i+1;
			upgradedGrip+=tyresUpgrades[i].value;
		}
		upgradedMass=mass;
		for(int i=0;i<item.weightUpgradeEquipped;i++){
			upgradedMassLevel=i+1;
			upgradedMass=upgradedMass-weightUpgrades[i].value;
		}




		Debug.Log("upgradedHP "+upgradedHP);
		Debug.Log("upgradedGearboxSpeed "+upgradedGearboxSpeed);
		Debug.Log("upgradedMass "+upgradedMass);

		Debug.Log("nitroPower "+nitroPower);
	}

	public void UpdateEnemyUpgrades(){

		// Enemies use base stats with no nitro, so the AI nitro check in Update never passes.
		upgradedHP=HP;

		upgradedGearboxSpeed=gearboxSpeed;

		nitroPower=0f;
		nitroPower=nitroPower/10;





		upgradedGrip=tractionTreshold;

		upgradedMass=mass;



	}

	public void Finish(){

		finished = true;


		// accTime counts from the car's last standstill.
		raceTime = accTime;

		if (!AI) {
			
			float record;


			if (CommonScript.i.raceLength == RaceLength.MILE_1_4) {
				record = PlayerPrefs.GetFloat ("carItem[" + CommonScript.i.carSelected + "].record1");
				// The stored record is replaced when it is negative or slower than this run.
				if (record < 0 || record > raceTime) {
					CommonScript.i.carItem [CommonScript.i.carSelected].record1 = raceTime;
					CommonScript.i.SaveCar (CommonScript.i.carSelected);
				}
			} else if (CommonScript.i.raceLength == RaceLength.MILE_1_2) {
				record = PlayerPrefs.GetFloat ("carItem[" + CommonScript.i.carSelected + "].record2");
				if (record < 0 || record > raceTime) {
					CommonScript.i.carItem [CommonScript.i.carSelected].record2 = raceTime;
					CommonScript.i.SaveCar (CommonScript.i.carSelected);
				}
			} else if (CommonScript.i.raceLength == RaceLength.MILE_1) {
				record = PlayerPrefs.GetFloat ("carItem[" + CommonScript.i.carSelected + "].record3");
				if (record < 0 || record > raceTime) {
					CommonScript.i.carItem [CommonScript.i.carSelected].record3 = raceTime;
					CommonScript.i.SaveCar (CommonScript.i.carSelected);
				}
			}


		}


	}

	public void SetColor(string colorName){
		
		CarMaterial cm=Resources.Load<CarMaterial>("CarMaterials/"+colorName);

		if(cm!=null){
			baseColor=cm.diffuse;
			glossColor2=cm.gloss2;
			matt=cm.mattValue;

			glossColor=cm.gloss1;
			shinese=cm.glossValue;

		}else{
			// On failure, the current colors are still applied below.
			Debug.Log("Problem loading car material");
		}
		UpdateCarColors ();
		
	}

	public void SetRandomColor(){

		CarMaterial[] carMaterials=Resources.LoadAll<CarMaterial>("CarMaterials");
		// Picks a material by its asset name and loads it again through SetColor.
		SetColor (carMaterials [UnityEngine.Random.Range (0, carMaterials.Length)].name);
	}




}

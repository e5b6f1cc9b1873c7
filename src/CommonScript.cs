/*
 * Acts as the persistent hub of the game: an object named Common holds garage state, price and
 * prize tables, audio clips and sources, and swaps the menu and race prefabs behind a loading
 * screen. Awake builds one CarItem per car, then restores progress from PlayerPrefs or seeds and
 * saves a first-run state, and finally spawns the menu. Other scripts reach it through the static
 * i accessor and change its public fields. Within this class, only the first-run path of Awake
 * calls SaveGame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CommonScript : MonoBehaviour
{
	/// <summary>
	/// The length of this array sets how many CarItem slots InitCars creates.
	/// </summary>
	public	GameObject[]	cars;
	
	[HideInInspector] public	bool	career = false;
	[HideInInspector] public	int	careerProgress;
	
	public	GameObject	menuObjPrefab;
	public	GameObject	gameObjPrefab;
	public	GameObject	loadingScreen;
	
	[HideInInspector]				public	GameObject	menuObj;
	[HideInInspector]				public	GameObject	gameObj;
	
	[HideInInspector]				public	MenuScript	menuScript;
	[HideInInspector]				public	Game		gameScript;
	
	public	AudioClip	clipBtnClick;
	public	AudioClip	clipBuyCar;
	public	AudioClip	clipSpray;
	public	AudioClip	clipShake;
	public	AudioClip	clipUpgrade;
	public	AudioClip	clipStartGame;
	public	AudioClip	clipGearUp;
	public	AudioClip	clipGearDown;
	public	AudioClip	clipValve;
	public	AudioClip	clipNitro;
	public	AudioClip	clipEngine1;
	public	AudioClip	clipEngine2;
	public	AudioClip	clipEngine3;
	public	AudioClip	clipLimitter1;
	public	AudioClip	clipLimitter2;
	public	AudioClip	clipLimitter3;
	public	AudioClip	clipSkid;
	public	AudioClip	clipWin;
	public	AudioClip	clipLost;
	
	public	RaceLength[]	racesLength;
	
	[HideInInspector] public	int	careerStageSelected;
	[HideInInspector] public	int	careerEnemySelected;
	
	
	public	CarMaterial[]	carMaterials;
	
	/// <summary>
	/// Blocks StartGame from launching a second transition while one is pending; StartMenu clears
	/// it.
	/// </summary>
	bool			gameStarted;
	
	/// <summary>
	/// Cached by i and overwritten in Awake.
	/// </summary>
	static CommonScript	instance;
	
	
	[HideInInspector] public	int	carSelected;
	[HideInInspector] public	int	cash;
	/// <summary>
	/// Indexed by car id, which is also the number embedded in save keys such as carItem[3].owned.
	/// </summary>
	[HideInInspector] public	CarItem[]	carItem;
	/// <summary>
	/// Index 0 plays music and index 1 plays one-shot effects, in the order GetComponents returns
	/// the sources on this object.
	/// </summary>
	[HideInInspector] public	AudioSource[]	audioSource;

	[HideInInspector] public 	RaceLength raceLength = RaceLength.MILE_1_4;
	[HideInInspector] public	Difficulty	raceDifficulty = Difficulty.EASY;
	
	
	public 	float	speedCoef = 35;
	
	public	string[]	teamName = new string[]
	{
		"Renegades",
		"Speedsters",
		"Stormers",
		"Drifters",
		"Hurricanes",
		"Top Dogs",
	};
	
	/// <summary>
	/// Six rows of six names, the same row count as teamName.
	/// </summary>
	public	string[,]	enemyName = new string[,]
	{
		{
			"Chase",
			"Foxy",
			"Bunny",
			"Butch",
			"Skipper",
			"Blade",
		},
		{
			"Scooter",
			"Delta",
			"Apex",
			"Buster",
			"Gogo",
			"Snake",
		},
		{
			"Buddy",
			"Dolores",
			"Rusty",
			"T-Bone",
			"Chopper",
			"Hammer",
		},
		{
			"Proto",
			"Lucy",
			"Havoc",
			"Karro",
			"Shadow",
			"Momento",
		},
		{
			"Huntress",
			"Baby Face",
			"Fury",
			"Sway",
			"Lucky",
			"General",
		},
		{
			"Enigma",
			"Ace",
			"Comet",
			"Jean",
			"Bullet",
			"Sting",
		},
	};
	
	[HideInInspector] public	int[]	carPrices = new int[]
	{
		10000,
		12500,
		14250,
		17500,
		21000,
		22500,
		24500,
		27000,
		29000,
		34500,
		40000,
		46750,
		50000,
		56500,
		60000,
		64000,
		68500,
		72000,
		80000,
		100000,
		115000,
		130000,
		150000,
		175000,
		210000,
		245000,
		280000,
		330000,
		400000,
	};
	
	/// <summary>
	/// Thirty-six prizes laid out in six blocks of six; in every block the sixth value is by far
	/// the largest, for example 900 then 5000 in the first block.
	/// </summary>
	[HideInInspector] public	int[]	racePrize = new int[]
	{
		500,
		600,
		700,
		800, 
		900, 
		5000, 

		1000, 
		1500, 
		2000, 
		2500, 
		3000, 
		15000, 
		
		2000, 
		3000, 
		4000, 
		5000, 
		6000, 
		30000, 
		
		3000, 
		4000, 
		5000, 
		6000, 
		7000, 
		45000, 
		
		4500, 
		6000, 
		7500, 
		9000, 
		10500, 
		60000, 
		
		7000,
		9000,
		11000,
		13000,
		15000,
		100000,
	};
	
	/// <summary>
	/// Same six-by-six layout as racePrize with lower amounts; within each block the first five are
	/// equal and the sixth is double them, for example 600 and 1200.
	/// </summary>
	[HideInInspector] public	int[]	racePrizeRepeat = new int[]
	{
		600,
		600,
		600,
		600,
		600,
		1200,
		
		900, 
		900,
		900, 
		900, 
		900, 
		1800, 
		
		1200, 
		1200, 
		1200, 
		1200, 
		1200, 
		2400, 
		
		1500, 
		1500, 
		1500, 
		1500, 
		1500, 
		3000, 
		
		2000, 
		2000, 
		2000, 
		2000, 
		2000, 
		4000, 
		
		3000,
		3000,	
		3000,	
		3000,
		3000,
		6000,
	};
	
	[HideInInspector] public	bool	music	= true;
	[HideInInspector] public	bool	sounds	= true;
	
	/// <summary>
	/// Returns the cached instance, searching for the GameObject named Common if Awake has not run
	/// yet; if no such object exists, the GetComponent call throws.
	/// </summary>
	static public CommonScript i
	{
		get
		{
			if( instance == null )
			{
				instance = GameObject.Find("Common").GetComponent<CommonScript>();
			}
			return instance;
		}
	}
	
	void Awake()
	{
		audioSource = gameObject.GetComponents<AudioSource>();
		LocalizationManager.i.init( LocalizationManager.GetApplicationSystemLanguage().ToString() );
				
		// Assigned here so later accesses through i skip the scene search.
		instance = this;
		// Must run before LoadGame, which writes into carItem entries by index.
		InitCars();
		if( LoadGame() )
		{
			
		}
		else
		{
			// First run: no save exists, so paint ownership is seeded and only car 0 is owned.
			InitColors();
			carItem[0].owned = true;
			cash = 0;
			carSelected = 0;
			careerProgress = 0;
			for (int i = 0; i < carItem.Length; i++ )
			{
				// Every car starts in the paint at index 47, the same material InitColors marks as
				// owned.
				carItem[i].color = carMaterials[47].name;
			}
			// Saving now stores carItem[0].owned as 1, so LoadGame succeeds on the next launch.
			SaveGame();
		}	
		
		InitMenu();
	}
	
	void InitMenu()
	{
		menuObj = Instantiate(menuObjPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		menuScript = menuObj.GetComponent<MenuScript>();
	}

	void InitCars()
	{
		carItem = new CarItem[cars.Length];
		for (int i = 0; i < carItem.Length; i++ )
		{
			carItem[i] = new CarItem();
			
			carItem[i].record1 = -1;
			carItem[i].record2 = -1;
			carItem[i].record3 = -1;
		}
	}
	
	void InitColors()
	{
		// Replaces the carMaterials array with every CarMaterial under the Resources folder
		// CarMaterials; index 47 below refers to this loaded array, so it needs at least 48
		// entries.
		carMaterials = Resources.LoadAll<CarMaterial>("CarMaterials");
		for (int i = 0; i < carMaterials.Length; i++ )
		{
			// Paint ownership is keyed by the material's asset name, stored as -1 for not owned.
			SaveBool(carMaterials[i].name, false);
		}
		SaveBool(carMaterials[47].name, true);
	}
	
	void InitGame()
	{
		gameObj = Instantiate(gameObjPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		// The Game component sits on the child named tk2dCamera, not on the prefab root.
		gameScript = gameObj.transform.FindChild("tk2dCamera").gameObject.GetComponent<Game>();
	}
	
	void Update()
	{
		// The arrow keys step careerProgress up or down, or add 1000 to cash; none of these
		// changes are saved here.
		if( Input.GetKeyDown(KeyCode.UpArrow) )
		{
			careerProgress ++;
			Debug.Log("careerProgress "+careerProgress);
		}
		else
		if( Input.GetKeyDown(KeyCode.DownArrow) )
		{
			careerProgress --;
			Debug.Log("careerProgress "+careerProgress);
		}
		else
		if( Input.GetKeyDown(KeyCode.LeftArrow) )
		{
			cash += 1000;
		}
	}
	
	public void StartGame()
	{
		if( gameStarted )
		{
			return;
		}
		
		gameStarted = true;
		
		StartCoroutine( StartGameAnimation() );
	}
	
	public void StartMenu()
	{
		gameStarted = false;
		
		StartCoroutine( StartMenuAnimation() );
	}
	
	/// <summary>
	/// Timeline: wait 0.5 s, show the loading screen, wait 1 s, then replace the menu with a new
	/// game instance and hide the loading screen.
	/// </summary>
	IEnumerator StartGameAnimation()
	{
		yield return new WaitForSeconds(0.5f);
		
		loadingScreen.SetActive(true);
		
		yield return new WaitForSeconds(1);
		
		// The menu is destroyed and the game prefab is created in the same frame.
		Destroy(menuObj);
		
		InitGame();
		
		loadingScreen.SetActive(false);
	}
	
	IEnumerator StartMenuAnimation()
	{
		loadingScreen.SetActive(true);
		
		// Both cars are destroyed explicitly, along with gameObj, before the menu is rebuilt a
		// second later.
		Destroy( gameScript.car1.gameObject );
		Destroy( gameScript.car2.gameObject );
		Destroy(gameObj);
		
		yield return new WaitForSeconds(1);
		
		InitMenu();

		loadingScreen.SetActive(false);
	}
	
	/// <summary>
	/// Rounds to three decimals, for example 1.23456 becomes 1234.56, rounds to 1235, and returns
	/// 1.235.
	/// </summary>
	public float RoundTo3D(float value)
	{
		return Mathf.Round(value*1000)/1000;
	}
	
	public void SaveGame()
	{
		PlayerPrefs.SetInt("carSelected", carSelected);
		PlayerPrefs.SetInt("cash", cash);
		PlayerPrefs.SetInt("careerProgress", careerProgress);
		SaveBool("music", music);
		SaveBool("sounds", sounds);
		for (int i = 0; i < carItem.Length; i++ )
		{
			SaveCar(i);
		}
	}
	
	public bool LoadGame()
	{
		// Any nonzero value means a save exists, because SaveBool writes 1 or -1 while a missing
		// key reads as 0.
		if( PlayerPrefs.GetInt("carItem[0].owned") != 0 )
		{
			music		= LoadBool("music");
			sounds		= LoadBool("sounds");
			carSelected	= PlayerPrefs.GetInt("carSelected");
			cash		= PlayerPrefs.GetInt("cash");
			careerProgress	= PlayerPrefs.GetInt("careerProgress");
			for (int i = 0; i < carItem.Length; i++ )
			{
				LoadCar(i);
			}
			return true;
		}
		else
		{
			return false;
		}
	}
	
	public void SaveCar(int carId)
	{
		// Keys follow the pattern carItem[id].field, so ids must stay stable between saving and
		// loading.
		SaveBool("carItem["+carId+"].owned",carItem[carId].owned);
		PlayerPrefs.SetString("carItem["+carId+"].color", carItem[carId].color);
		PlayerPrefs.SetInt("carItem["+carId+"].engineUpgrade", carItem[carId].engineUpgrade);
		PlayerPrefs.SetInt("carItem["+carId+"].nitroUpgrade", carItem[carId].nitroUpgrade);
		PlayerPrefs.SetInt("carItem["+carId+"].tyresUpgrade", carItem[carId].tyresUpgrade);
		PlayerPrefs.SetInt("carItem["+carId+"].weightUpgrade", carItem[carId].weightUpgrade);
		PlayerPrefs.SetInt("carItem["+carId+"].gearboxUpgrade", carItem[carId].gearboxUpgrade);
		
		PlayerPrefs.SetInt("carItem["+carId+"].engineUpgradeEquipped", carItem[carId].engineUpgradeEquipped);
		PlayerPrefs.SetInt("carItem["+carId+"].nitroUpgradeEquipped", carItem[carId].nitroUpgradeEquipped);
		PlayerPrefs.SetInt("carItem["+carId+"].tyresUpgradeEquipped", carItem[carId].tyresUpgradeEquipped);
		PlayerPrefs.SetInt("carItem["+carId+"].weightUpgradeEquipped", carItem[carId].weightUpgradeEquipped);
		PlayerPrefs.SetInt("carItem["+carId+"].gearboxUpgradeEquipped", carItem[carId].gearboxUpgradeEquipped);
		
		PlayerPrefs.SetFloat("carItem["+carId+"].record1", carItem[carId].record1);
		PlayerPrefs.SetFloat("carItem["+carId+"].record2", carItem[carId].record2);
		PlayerPrefs.SetFloat("carItem["+carId+"].record3", carItem[carId].record3);
	}
	
	public void LoadCar(int carId)
	{
		carItem[carId].owned		= LoadBool("carItem["+carId+"].owned");
		carItem[carId].color		= PlayerPrefs.GetString("carItem["+carId+"].color");
		carItem[carId].engineUpgrade		= PlayerPrefs.GetInt("carItem["+carId+"].engineUpgrade");
		carItem[carId].nitroUpgrade		= PlayerPrefs.GetInt("carItem["+carId+"].nitroUpgrade");
		carItem[carId].tyresUpgrade		= PlayerPrefs.GetInt("carItem["+carId+"].tyresUpgrade");
		carItem[carId].weightUpgrade		= PlayerPrefs.GetInt("carItem["+carId+"].weightUpgrade");
		carItem[carId].gearboxUpgrade		= PlayerPrefs.GetInt("carItem["+carId+"].gearboxUpgrade");
		
		carItem[carId].engineUpgradeEquipped = PlayerPrefs.GetInt("carItem["+carId+"].engineUpgradeEquipped");
		carItem[carId].nitroUpgradeEquipped = PlayerPrefs.GetInt("carItem["+carId+"].nitroUpgradeEquipped");
		carItem[carId].tyresUpgradeEquipped = PlayerPrefs.GetInt("carItem["+carId+"].tyresUpgradeEquipped");
		carItem[carId].weightUpgradeEquipped = PlayerPrefs.GetInt("carItem["+carId+"].weightUpgradeEquipped");
		carItem[carId].gearboxUpgradeEquipped = PlayerPrefs.GetInt("carItem["+carId+"].gearboxUpgradeEquipped");
		
		// A car with no stored record reads 0 here rather than the -1 that CarItem starts with.
		carItem[carId].record1 = PlayerPrefs.GetFloat("carItem["+carId+"].record1");
		carItem[carId].record2 = PlayerPrefs.GetFloat("carItem["+carId+"].record2");
		carItem[carId].record3 = PlayerPrefs.GetFloat("carItem["+carId+"].record3");
	}
	
	/// <summary>
	/// Storing -1 for false keeps a saved false distinct from a missing key, which GetInt reads as
	/// 0.
	/// </summary>
	public void SaveBool(string name, bool value)
	{
		if( value )
		{
			PlayerPrefs.SetInt(name,1);
		}
		else
		{
			PlayerPrefs.SetInt(name,-1);
		}
	}
	
	public bool LoadBool(string name)
	{
		// Only a stored 1 counts as true; -1 and missing keys both return false.
		if( PlayerPrefs.GetInt(name) == 1)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	public void playMusic( AudioClip clip )
	{
		if( music )
		{
			// This check is false once the AudioSource has been destroyed; in that case the
			// sources are fetched again and the call is retried.
			if( audioSource[0] )
			{
				// A call made while music is already playing leaves the current clip running.
				if( !audioSource[0].isPlaying )
				{
					audioSource[0].clip = clip;
					audioSource[0].Play();
				}
			}
			else
			{
				audioSource = gameObject.GetComponents<AudioSource>();
				playMusic(clip);
			}
		}
	}
	
	public void playSound( AudioClip clip, float volume )
	{
		if( sounds )
		{
			// Effects use the second AudioSource, so this object needs at least two sources.
			audioSource[1].PlayOneShot(clip, volume);
		}
	}
	
}

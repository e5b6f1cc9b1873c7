// Stands in for the Unity editor's scene and assets: builds in code what the editor would hold for the
// game's scripts (the art is left blank), and adds the prefabs and paints to the stand-in's Resources.
// Prefabs are inactive templates; only their copies run.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Scene
{
	/// <summary>A clean slate, the scene built, and "Common" activated, as the player starts the game.</summary>
	public static CommonScript Start()
	{
		// Clears the objects, assets, clock and saved-data cache from any earlier start.
		// Resources.Load returns the first asset added under a path, so without this a second
		// Build would still hand out the first build's paints and enemies.
		Host.Reset();
		GameObject common = Build();
		// Activating the root runs Awake on CommonScript and its siblings, then on active
		// children. Build leaves "Common" inactive, so a caller can change the script's fields
		// before any Awake runs.
		common.SetActive(true);
		return common.GetComponent<CommonScript>();
	}

	/// <summary>Builds the scene and its assets; "Common" is returned inactive.</summary>
	public static GameObject Build()
	{
		// Makes the 48 paints; each one is registered under Resources as a side effect of Paint.
		CarMaterial[] paints = Enumerable.Range(0, 48).Select(Paint).ToArray();
		GameObject common = Node(null, "Common");
		common.AddComponent<AudioSource>();
		common.AddComponent<AudioSource>();
		CommonScript script = common.AddComponent<CommonScript>();
		// Car i gets level i, from 0 to 28. For example, car29 has level 28, so its HP is 90 + 28
		// * 12 = 426 and its mass is 1300 - 280 = 1020.
		script.cars = Enumerable.Range(0, 29).Select(i => Car("car" + (i + 1), i)).ToArray();
		for (int stage = 1; stage <= 6; stage++) {
			for (int enemy = 1; enemy <= 6; enemy++) {
				// Enemy levels climb by 0.8 across all 36 enemies, from 0 to 28, which matches
				// car1 to car29. For example, stage 2 enemy 3 gives (6 + 2) * 0.8 = 6.4, so its HP
				// is 166.8, and it is stored as "Enemy/Stage2/enemy3".
				Resources.Add("Enemy/Stage" + stage + "/enemy" + enemy, Car("enemy" + stage + "_" + enemy, ((stage - 1) * 6 + enemy - 1) * 0.8f));
			}
		}
		script.carMaterials = paints;
		script.menuObjPrefab = Menu(paints);
		script.gameObjPrefab = Race();
		script.loadingScreen = Node(null, "loading");
		foreach (FieldInfo clip in typeof(CommonScript).GetFields().Where(f => f.FieldType == typeof(AudioClip))) {
			clip.SetValue(script, new AudioClip { name = clip.Name });
		}
		return common;
	}

	/// <summary>A child of parent, or an inactive root where parent is null.</summary>
	static GameObject Node(GameObject parent, string name, float x = 0, float y = 0)
	{
		var node = new GameObject(name);
		// Roots start inactive, so prefab templates never Awake or Update; only their active
		// copies do. Children stay active and follow the root through activeInHierarchy.
		if (parent == null) {
			node.SetActive(false);
		} else {
			node.transform.parent = parent.transform;
		}
		node.transform.localPosition = new Vector3(x, y, 0);
		return node;
	}

	/// <summary>
	/// AddComponent only calls Awake when the object is active in hierarchy. Under an inactive
	/// root, that waits until the copy is activated.
	/// </summary>
	static T Node<T>(GameObject parent, string name, float x = 0, float y = 0) where T : Component, new()
	{
		return Node(parent, name, x, y).AddComponent<T>();
	}

	static CarMaterial Paint(int number)
	{
		CarMaterial paint = ScriptableObject.CreateInstance<CarMaterial>();
		paint.name = "paint" + number.ToString("00");
		// Each channel uses integer division. Red is number % 4 / 3, green is number / 4 % 4 / 3,
		// and blue is number / 16 / 2, so the 48 numbers give 48 distinct colours. For example, 47
		// gives (1, 1, 1) and 2 gives (2/3, 0, 0).
		paint.diffuse = new Color(number % 4 / 3f, number / 4 % 4 / 3f, number / 16 / 2f);
		paint.gloss1 = Color.white;
		paint.gloss2 = Color.white;
		paint.glossValue = 0.5f;
		paint.mattValue = 0.3f;
		Resources.Add("CarMaterials/" + paint.name, paint);
		return paint;
	}

	/// <summary>A car prefab; a higher level is a stronger car.</summary>
	static GameObject Car(string name, float level)
	{
		GameObject car = Node(null, name);
		Node<Rotate>(Node(Node(car, "tyres_F"), "GameObject"), "rims");
		Node<Rotate>(Node(Node(car, "tyres_R"), "GameObject"), "rims");
		Node(car, "nitro");
		GameObject chasis = Node(car, "chasis");
		Node<tk2dSprite>(chasis, "diffuse");
		Node<tk2dSprite>(chasis, "gloss");
		Node<tk2dSprite>(chasis, "gloss2");
		Node<ParticleSystem>(car, "smoke");
		Engine engine = car.AddComponent<Engine>();
		engine.drive = Drive.RWD;
		engine.HP = 90 + level * 12;
		engine.mass = 1300 - level * 10;
		engine.maxRPM = 7500;
		engine.gearRatio = new List<float> { 3.1f, 2.1f, 1.55f, 1.2f, 1f, 0.85f };
		engine.gearboxSpeed = 0.5f;
		engine.tractionTreshold = 2500;
		engine.perfectShift = 0.8f;
		engine.perfectRange = 0.1f;
		engine.goodRange = 0.1f;
		engine.badRange = 0.1f;
		// Every engine step adds 5% of base HP, so a level 0 car with 90 HP gets 4.5 per step.
		engine.engineUpgrades = Upgrades(UpgradeType.ENGINE, engine.HP * 0.05f);
		engine.nitroUpgrades = Upgrades(UpgradeType.NITRO, 10);
		engine.gearboxUpgrades = Upgrades(UpgradeType.GEARBOX, 0.05f);
		engine.tyresUpgrades = Upgrades(UpgradeType.TYRES, 200);
		engine.weightUpgrades = Upgrades(UpgradeType.WEIGHT, 20);
		return car;
	}

	static List<CarUpgrade> Upgrades(UpgradeType type, float value)
	{
		// Five steps priced 500 to 2500, each with the same value.
		return Enumerable.Range(1, 5).Select(i => new CarUpgrade { type = type, price = 500 * i, value = value }).ToList();
	}

	static GameObject Menu(CarMaterial[] paints)
	{
		GameObject menu = Node(null, "menu");
		menu.AddComponent<MenuScript>();
		// Car made the showroom root inactive. Activating it under the inactive menu keeps it
		// visible in menu copies, because Clone copies activeSelf.
		GameObject showroom = Car("garage", 0);
		showroom.transform.parent = menu.transform;
		showroom.SetActive(true);
		GameObject map = Node(menu, "map");
		for (int stage = 1; stage <= 6; stage++) {
			// Stage markers are named "1" to "6" and placed at x = 100 to 600.
			Node(map, stage.ToString(), stage * 100, 0);
		}
		Node(map, "selector");
		map.AddComponent<Map>();
		// The swatches show paints 47, 1 and 2. Each one copies its paint's name and colours, so
		// colorName reads, for example, "paint47".
		int[] swatchPaints = { 47, 1, 2 };
		for (int i = 0; i < swatchPaints.Length; i++) {
			GameObject swatch = Node(menu, "swatch" + (i + 1), i * 80, -200);
			foreach (string part in new[] { "bg_selected", "bg_unselected", "diffuse", "gloss1", "gloss2", "locked" }) {
				Node<tk2dSprite>(swatch, part);
			}
			Node<tk2dTextMesh>(swatch, "price");
			ColorItem item = swatch.AddComponent<ColorItem>();
			CarMaterial paint = paints[swatchPaints[i]];
			item.colorName = paint.name;
			item.diffuse = paint.diffuse;
			item.gloss1 = paint.gloss1;
			item.gloss2 = paint.gloss2;
		}
		return menu;
	}

	static GameObject Race()
	{
		GameObject race = Node(null, "race");
		GameObject cam = Node(race, "tk2dCamera");
		cam.AddComponent<AudioSource>();
		Game game = cam.AddComponent<Game>();
		GameObject road = Node(cam, "road", 0, -100);
		game.road = road.AddComponent<Road>();
		Node(road, "spawn1", -300, 0);
		Node(road, "spawn2", -300, 60);
		// Three tiles sit at x = 0, 1024 and 2048, which matches Road's default tileWidth. A tile
		// wraps once its x falls below -1024.
		game.road.tiles = Enumerable.Range(0, 3).Select(i => Node(road, "tile" + (i + 1), i * 1024).transform).ToArray();

		game.sprite = Node<tk2dSprite>(cam, "needle", 300, -250);
		game.txtSpeed = Node<tk2dTextMesh>(cam, "speed", 300, -300);
		game.txtGear = Node<tk2dTextMesh>(cam, "gear", 250, -300);
		game.txtDistance = Node<tk2dTextMesh>(cam, "distance", 0, 300);
		game.tcObj = Node(cam, "traction", 350, -300);
		game.throttleBtn = Node(cam, "throttle", 400, -300);
		game.btnNitro = Node(cam, "nitroButton", -400, -300);
		GameObject shift = Node(cam, "shiftIndicator", 300, -250);
		Node(shift, "perfect");
		Node(shift, "good");
		Node(shift, "bad");
		game.shiftIndicator = shift.AddComponent<ShiftIndicator>();

		game.track1Sprite = Node<tk2dSlicedSprite>(cam, "track1", 0, 270);
		game.track2Sprite = Node<tk2dSlicedSprite>(cam, "track2", 0, 230);
		game.checkerSprite = Node<tk2dSprite>(cam, "checker", 400, 250);
		game.track1CarSprite = Node<tk2dSprite>(cam, "track1car", -400, 270);
		game.track2CarSprite = Node<tk2dSprite>(cam, "track2car", -400, 230);

		GameObject result = Node(cam, "result");
		GameObject left = Node(result, "leftLine", -200, 0);
		GameObject right = Node(result, "rightLine", 200, 0);
		foreach (string line in new[] { "1l", "2l", "1r", "2r", "3r", "4r", "5r", "6r", "title" }) {
			Node<tk2dTextMesh>(left, line);
		}
		foreach (string line in new[] { "1r", "2r", "3r", "4r", "6r" }) {
			Node<tk2dTextMesh>(right, line);
		}
		// Only these two labels are fixed; the other lines start empty.
		left.transform.FindChild("1l").GetComponent<tk2dTextMesh>().text = "Your time";
		left.transform.FindChild("2l").GetComponent<tk2dTextMesh>().text = "Opponent's time";
		game.resultTable = result.AddComponent<UIElement>();
		// UIElement takes its shown place from its position at the first Show or Hide. For the
		// result table that place is (0, 0), and hidden is 800 above it.
		game.resultTable.hiddenOffset = new Vector3(0, 800, 0);
		game.btnContinue = Node<UIElement>(cam, "continue", 0, -250);
		game.btnContinue.hiddenOffset = new Vector3(0, -400, 0);
		game.darkBg = Node(cam, "darkBg");
		game.textCountdown = Node<tk2dTextMesh>(cam, "countdown");
		game.winnerColor = new Color(1, 0.8f, 0);

		game.objPause = Node(cam, "pause");
		game.objBtnBack = Node(cam, "back", -100, 0);
		game.objBtnMainMenu = Node(cam, "mainMenu", 100, 0);
		// These three start hidden; every other child under the camera is built active.
		game.objPause.SetActive(false);
		game.objBtnBack.SetActive(false);
		game.objBtnMainMenu.SetActive(false);
		return race;
	}
}

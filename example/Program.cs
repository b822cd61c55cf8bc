// The start: does the Unity engine's part (it builds each scene's objects, as the scene files would, and
// runs frames) and plays the game through as a player would.
using UnityEngine;
using UnityEngine.UI;

// The engine stub loads scenes by name. buildOrder turns the index calls LoadLevel(0) and
// loadScene(2) into Boot and LoadingFromMenu.
Engine.buildOrder = Scenes.order;
// onLoad runs at the end of the frame that ends a scene, after the old objects are cleared. Each
// scene, a reload included, is therefore rebuilt fresh.
Engine.onLoad = scene =>
{
	show("Application.loadedLevelName", scene);
	Scenes.build(scene);
};
// This must come before the first load. Apart from the car nothing is saved, so GetInt gives 0 for
// progress and currentLevel.
Scenes.newGame();

// This only marks Boot as pending. It is built at the end of the first frame of the following Run.
Application.LoadLevel(0);
// Run counts frames by Engine.step, not by scaled time, so 1.2 seconds is about 60 frames of 0.02.
Engine.Run(1.2f);
// The menu's play button.
ScenesHandler.instance.loadScene(2);
// In the engine stub the async load of Race moves on by 0.25 a frame, so it ends four frames after
// it begins, well inside these 100 frames.
Engine.Run(2f);
showRace();

// A load makes a scene's objects anew, so this reference holds only until the next load.
GameGUI gui = Object.FindObjectOfType<GameGUI>();
for (int i = 0; i < 2; i++)
{
	gui.pauseGameMobile();
	// The RaceManager stub copies racePaused into Time.timeScale only in its Update, so a frame
	// must pass before the new value shows.
	Engine.Frame();
	show("RaceManager.racePaused", RaceManager.instance.racePaused);
	show("Time.timeScale", Time.timeScale);
}
GameObject player = GameObject.FindGameObjectWithTag("Player");
// This moves the car as driving would, away from the (0, 0, 0) where Scenes.car put it.
player.transform.position = new Vector3(12, 0, 40);
show("Player car position, driven", player.transform.position);
gui.resetPlayerCar();
show("Player car position after resetPlayerCar", player.transform.position);

// The kit's race ends with the player first.
player.GetComponent<Statistics>().rank = 1;
RaceManager.instance.raceCompleted = true;
// This runs 400 frames; the house ad test allows 10 seconds for the panel to arrive.
Engine.Run(8f);
// With nothing saved at the start, the first-launch test expects a first place to leave both
// progress and currentLevel at 2.
show("PlayerPrefs progress", PlayerPrefs.GetInt("progress"));
show("PlayerPrefs currentLevel", PlayerPrefs.GetInt("currentLevel"));
HouseAdsAppear ad = Object.FindObjectOfType<HouseAdsAppear>();
show("HouseAdsAppear.isShown", ad.isShown);
show("House ad panel position", ad.houseAdsThing.position);

gui.nextLevelButtonIsPressed();
Engine.Run(2.5f);
// If currentLevel is now 2, levels[1] applies: the player car gets torque 1600, top speed 130,
// boost 300 and brake 20000, from 1400 + 100 * 2 and the like.
showRace();

// The value is printed with its ToString, so a Vector3 shows two decimals.
static void show(string what, object value)
{
	System.Console.WriteLine(what + ": " + value);
}

static void showRace()
{
	// The GUI is looked up afresh because every load replaces all objects.
	show("GameGUI.levelNumberLabel.text", Object.FindObjectOfType<GameGUI>().levelNumberLabel.text);
	show("RaceManager.playerCar", RaceManager.instance.playerCar.name);
	show("RaceManager totalLaps, totalRacers", RaceManager.instance.totalLaps + ", " + RaceManager.instance.totalRacers);
	// Each tag is looked for only among active objects.
	foreach (string tag in new[] { "Player", "Opponent" })
	{
		foreach (GameObject car in GameObject.FindGameObjectsWithTag(tag))
		{
			Car_Controller c = car.GetComponent<Car_Controller>();
			show(car.name + " engineTorque, topSpeed, boost, brakePower", c.engineTorque + ", " + c.topSpeed + ", " + c.boost + ", " + c.brakePower);
		}
	}
}

// Each scene's objects, as the scene files hold them, added in the project's script order.
public static class Scenes
{
	/// <summary>
	/// An index in this array is the scene's build index, so loadedLevel reads 1 in Menu.
	/// </summary>
	public static readonly string[] order = { "Boot", "Menu", "LoadingFromMenu", "LoadingRace", "Race" };

	// A first launch with the garage's car (the garage is not in src/): nothing else is saved yet.
	public static void newGame()
	{
		PlayerPrefs.SetString("PlayerCar", "Hatchback");
	}

	/// <summary>
	/// A name not listed here builds nothing.
	/// </summary>
	public static void build(string scene)
	{
		if (scene == "Boot")
		{
			MenuLoader loader = add<MenuLoader>("MenuLoader");
			loader.loading = new GameObject("Loading");
			loader.overlay = new GameObject("Overlay");
		}
		else if (scene == "Menu")
		{
			add<ScenesHandler>("ScenesHandler");
		}
		else if (scene == "LoadingFromMenu")
		{
			add<LoadingRaceFromMenu>("LoadingRaceFromMenu").loading = new GameObject("Loading");
		}
		else if (scene == "LoadingRace")
		{
			RaceLoader loader = add<RaceLoader>("RaceLoader");
			loader.loading = new GameObject("Loading");
			loader.overlay = new GameObject("Overlay");
		}
		else if (scene == "Race")
		{
			race();
		}
	}

	/// <summary>
	/// The engine stub calls Awake, Start and Update in the order objects were added, so the order
	/// below is the order they run in.
	/// </summary>
	private static void race()
	{
		RaceManager raceManager = add<RaceManager>("RaceManager");
		ProgressHandler progressHandler = add<ProgressHandler>("ProgressHandler");
		LevelsHandler levels = add<LevelsHandler>("LevelsHandler");
		levels.raceManager = raceManager;
		levels.progressHandler = progressHandler;
		// Level i (levels[i - 1]) has 1 + i laps. For i = 1 the player car gets torque 1500, top
		// speed 120 and boost 250, and the opponents get 1450, 115, 225 and brake 19000.
		for (int i = 1; i <= 3; i++)
		{
			Transform path = new GameObject("Path " + i).transform;
			// The path's parent is an object of its own, and the level handler test checks that it
			// is turned off too.
			path.parent = new GameObject("Paths " + i).transform;
			levels.levels.Add(new Level
			{
				raceType = RaceManager.RaceType.Circuit, totalLaps = 1 + i, totalRacers = 4,
				trackPath = path, trackSpawnPointContainer = new GameObject("Spawn points " + i).transform, trackObject = new GameObject("Track " + i).transform,
				playerCarTorque = 1400 + 100 * i, playerCarTopSpeed = 110 + 10 * i, playerCarBoost = 200 + 50 * i, playerBrakePower = 20000,
				opponentCarTorque = 1300 + 150 * i, opponentCarTopSpeed = 100 + 15 * i, opponentCarBoost = 150 + 75 * i, opponentBrakePower = 18000 + 1000 * i
			});
		}
		GameGUI gui = add<GameGUI>("GameGUI");
		gui.levelNumberLabel = new GameObject("Level label").AddComponent<Text>();
		gui.levelNumberLabel.text = "Level";
		HouseAdsAppear ad = add<HouseAdsAppear>("HouseAdsAppear");
		ad.houseAdsThing = new GameObject("House ad panel").transform;
		// The panel starts 8 units below its target at y = 0.
		ad.houseAdsThing.position = new Vector3(0, -8, 0);
		ad.houseAdsLocater = new GameObject("House ad target").transform;
		PackageSpawner spawner = add<PackageSpawner>("PackageSpawner");
		spawner.packagePrefab = new GameObject("Package");
		spawner.packagePrefab.AddComponent<Rigidbody>();
		for (int i = 0; i < 3; i++)
		{
			Transform marker = new GameObject("Package marker " + i).transform;
			// The markers stand at x = 0, 10 and 20, turned 0, 30 and 60 degrees about y.
			marker.position = new Vector3(10 * i, 0, 25);
			marker.Rotate(new Vector3(0, 30 * i, 0));
			spawner.packagesLocaters.Add(marker);
		}
		add<DataLoader>("DataLoader");
		add<ScenesHandler>("ScenesHandler");
		// Only the player gets Statistics, where the race's rank is read.
		car("Player", 0).AddComponent<Statistics>();
		for (int i = 1; i <= 3; i++)
		{
			car("Opponent", i);
		}
	}

	private static GameObject car(string tag, int place)
	{
		// Cars stand 4 apart on x: the player at 0 and the opponents at 4, 8 and 12.
		GameObject car = new GameObject(tag + " car " + place) { tag = tag };
		car.transform.position = new Vector3(4 * place, 0, 0);
		car.AddComponent<Car_Controller>();
		return car;
	}

	private static T add<T>(string name) where T : Component, new()
	{
		// The new object joins the current scene in its constructor, so the component is found and
		// run from the next frame on.
		return new GameObject(name).AddComponent<T>();
	}
}

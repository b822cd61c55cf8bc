/*
 * Plays the game's scripts through the engine stub and checks what they leave in the scene, in
 * PlayerPrefs and in the ad counter. Most tests reach a scene through load, which ends the current
 * scene and builds the new one within a single frame. The scripts' Awake and Start only run in the
 * frame after that, which is why tests call Engine.Frame or Engine.Run right after a load.
 * raceWithProgress builds a smaller race scene by hand where only saving is under test.
 */
using UnityEngine;
using Xunit;

// Each test starts a new game in a new scene, with the scenes that the example builds; the engine's
// state is static, so the tests of this one class run one at a time.
public class JobTests
{
	public JobTests()
	{
		// Reset clears PlayerPrefs, so newGame must follow it for the saved car to remain.
		Engine.Reset();
		Engine.buildOrder = Scenes.order;
		Engine.onLoad = Scenes.build;
		Scenes.newGame();
		// The ad stub's instance is static and outlives each test, so its count is put back by
		// hand.
		AdsHandler.Instance.adsAsked = 0;
	}

	/// <summary>
	/// The component returned belongs to the new scene but has not yet run Awake or Start.
	/// </summary>
	private static T load<T>(string scene) where T : Object
	{
		Application.LoadLevel(scene);
		Engine.Frame();
		return Object.FindObjectOfType<T>();
	}

	[Theory]
	[InlineData("Boot", "Menu")]
	[InlineData("LoadingRace", "Race")]
	public void loaderShowsOverlayAsksForAnAdAndLoadsTheNextScene(string scene, string next)
	{
		// This is dynamic because the two loader types are unrelated but share the overlay and
		// loading fields.
		dynamic loader = scene == "Boot" ? load<MenuLoader>(scene) : load<RaceLoader>(scene);
		GameObject overlay = loader.overlay;
		GameObject loading = loader.loading;
		// 0.5 seconds is 25 frames, and the overlay must still be off then. After 1.1 seconds in
		// all it must be on, with one ad asked for and the next scene loaded.
		Engine.Run(0.5f);
		Assert.False(overlay.activeSelf);
		Engine.Run(0.6f);
		Assert.True(overlay.activeSelf);
		Assert.Equal(1, AdsHandler.Instance.adsAsked);
		Assert.Equal(next, Application.loadedLevelName);
		// The loading object must have turned away from its starting rotation of zero.
		Assert.NotEqual(default, loading.transform.rotation);
	}

	[Fact]
	public void loadingFromMenuRestartsTimeAndLoadsTheRaceAsynchronously()
	{
		LoadingRaceFromMenu loader = load<LoadingRaceFromMenu>("LoadingFromMenu");
		// This is set after the load, so the loader's Start in the next frame is what must bring
		// time back to 1.
		Time.timeScale = 0;
		Engine.Frame();
		Assert.Equal(1, Time.timeScale);
		Assert.True(loader.loading.activeSelf);
		Assert.Equal("LoadingFromMenu", Application.loadedLevelName);
		// These are five frames, and the stub's async load ends after four steps of 0.25.
		Engine.Run(0.1f);
		Assert.Equal("Race", Application.loadedLevelName);
	}

	[Fact]
	public void scenesHandlerLoadsByNameAndIndexAndReloads()
	{
		ScenesHandler handler = load<ScenesHandler>("Menu");
		handler.loadScene("LoadingRace");
		Engine.Frame();
		Assert.Equal("LoadingRace", Application.loadedLevelName);
		// Index 1 of Scenes.order is Menu, so loadedLevel must read 1.
		handler.loadScene(1);
		Engine.Frame();
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.Equal(1, Application.loadedLevel);
		handler.reloadScene();
		Engine.Frame();
		Assert.Equal("LoadingRace", Application.loadedLevelName);
	}

	[Fact]
	public void levelsHandlerSetsUpOnlyTheCurrentLevel()
	{
		PlayerPrefs.SetInt("currentLevel", 2);
		LevelsHandler handler = load<LevelsHandler>("Race");
		// A second frame lets the new scene's Awake and Start run.
		Engine.Frame();
		for (int i = 0; i < 3; i++)
		{
			Level other = handler.levels[i];
			// Only the current level's track, spawn points, path and path container may stay
			// active; currentLevel 2 is levels[1].
			Assert.All(new[] { other.trackObject, other.trackSpawnPointContainer, other.trackPath, other.trackPath.parent }, t => Assert.Equal(i == 1, t.gameObject.activeSelf));
		}
		Level level = handler.levels[1];
		RaceManager race = RaceManager.instance;
		Assert.Equal((level.trackPath, level.trackSpawnPointContainer, level.raceType, level.totalLaps, level.totalRacers), (race.pathContainer, race.spawnpointContainer, race._raceType, race.totalLaps, race.totalRacers));
		// The car values are checked after the handler's start delay, with 0.3 seconds (15 frames)
		// to spare.
		Engine.Run(handler.startDelay + 0.3f);
		Car_Controller player = GameObject.FindGameObjectWithTag("Player").GetComponent<Car_Controller>();
		Assert.Equal((level.playerCarTorque, level.playerCarTopSpeed, level.playerCarBoost, level.playerBrakePower), (player.engineTorque, player.topSpeed, player.boost, player.brakePower));
		Assert.All(GameObject.FindGameObjectsWithTag("Opponent"), o =>
		{
			Car_Controller c = o.GetComponent<Car_Controller>();
			Assert.Equal((level.opponentCarTorque, level.opponentCarTopSpeed, level.opponentCarBoost, level.opponentBrakePower), (c.engineTorque, c.topSpeed, c.boost, c.brakePower));
		});
		// After setDefaultValeus every level must hold the same values for player and opponents
		// alike: circuit, 3 laps, 4 racers, torque 1500, top speed 120, boost 250 and brake 20000.
		handler.setDefaultValeus();
		Assert.All(handler.levels, l => Assert.Equal((RaceManager.RaceType.Circuit, 3, 4, 1500f, 120f, 250f, 20000f, 1500f, 120f, 250f, 20000f),
			(l.raceType, l.totalLaps, l.totalRacers, l.playerCarTorque, l.playerCarTopSpeed, l.playerCarBoost, l.playerBrakePower, l.opponentCarTorque, l.opponentCarTopSpeed, l.opponentCarBoost, l.opponentBrakePower)));
	}

	// A race scene of RaceManager, ProgressHandler and the player, with progress saved.
	private static void raceWithProgress(int level, int progress, int rank)
	{
		PlayerPrefs.SetInt("currentLevel", level);
		PlayerPrefs.SetInt("progress", progress);
		new GameObject("RaceManager").AddComponent<RaceManager>();
		new GameObject("ProgressHandler").AddComponent<ProgressHandler>();
		new GameObject("Player") { tag = "Player" }.AddComponent<Statistics>().rank = rank;
		Engine.Frame();
	}

	/// <summary>
	/// Each row gives level, progress, rank, then the progress and level expected to be saved. A
	/// win at level 2 with progress 2 moves both to 3. A win at level 1 below progress 3 keeps
	/// progress at 3 and moves the level to 2. Rank 2 saves nothing, and level 11 stays at 11.
	/// </summary>
	[Theory]
	[InlineData(2, 2, 1, 3, 3)]
	[InlineData(1, 3, 1, 3, 2)]
	[InlineData(2, 2, 2, 2, 2)]
	[InlineData(11, 11, 1, 11, 11)]
	public void progressHandlerSavesAWinOnce(int level, int progress, int rank, int savedProgress, int savedLevel)
	{
		raceWithProgress(level, progress, rank);
		RaceManager.instance.raceCompleted = true;
		// raceCompleted stays true for ten frames, and a second save would have given 4, not 3, in
		// the first row.
		Engine.Run(0.2f);
		Assert.Equal((savedProgress, savedLevel), (PlayerPrefs.GetInt("progress"), PlayerPrefs.GetInt("currentLevel")));
	}

	// A reset, or a first launch with no level or progress saved, starts the game at level 1.
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void resetProgressOrAFirstLaunchStartsTheGameAtLevelOne(bool reset)
	{
		if (reset)
		{
			// Level 4 and progress 4 are saved first so that the reset has something to undo.
			raceWithProgress(4, 4, 1);
			ProgressHandler.instance.resetProgress();
		}
		LevelsHandler levels = load<LevelsHandler>("Race");
		Engine.Frame();
		Assert.Equal(1, ProgressHandler.instance.currentLevel);
		Assert.Same(levels.levels[0].trackPath, RaceManager.instance.pathContainer);
		// This wins at level 1 after the reset or the first launch.
		GameObject.FindGameObjectWithTag("Player").GetComponent<Statistics>().rank = 1;
		RaceManager.instance.raceCompleted = true;
		Engine.Frame();
		Assert.Equal((2, 2), (PlayerPrefs.GetInt("progress"), PlayerPrefs.GetInt("currentLevel")));
	}

	[Fact]
	public void gameGuiLabelsTheLevelPausesResetsTheCarAndGoesOn()
	{
		PlayerPrefs.SetInt("currentLevel", 3);
		GameGUI gui = load<GameGUI>("Race");
		Engine.Run(0.6f);
		Assert.Equal("Level 3", gui.levelNumberLabel.text);
		gui.pauseGameMobile();
		Assert.True(RaceManager.instance.racePaused);
		gui.pauseGameMobile();
		Assert.False(RaceManager.instance.racePaused);
		Transform car = GameObject.FindGameObjectWithTag("Player").transform;
		Vector3 start = car.position;
		car.position = new Vector3(50, 0, 50);
		gui.resetPlayerCar();
		Assert.Equal(start, car.position);
		gui.nextLevelButtonIsPressed();
		Engine.Frame();
		Assert.Equal("LoadingRace", Application.loadedLevelName);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void houseAdSlidesInOnceTheRaceEnds(bool completed)
	{
		HouseAdsAppear ad = load<HouseAdsAppear>("Race");
		Vector3 start = ad.houseAdsThing.position;
		Engine.Run(1);
		Assert.Equal(start, ad.houseAdsThing.position);
		RaceManager.instance.raceCompleted = completed;
		RaceManager.instance.raceKO = !completed;
		Engine.Run(10);
		Assert.True(ad.isShown);
		// The comparison is to 2 decimal places because the panel only eases toward its target.
		Assert.Equal(ad.houseAdsLocater.position.y, ad.houseAdsThing.position.y, 2);
	}

	[Fact]
	public void packageSpawnerPutsACokeOnEachMarker()
	{
		PackageSpawner spawner = load<PackageSpawner>("Race");
		Engine.Frame();
		// Each spawned package is expected under the name coke, whatever the prefab's own name.
		GameObject[] boxes = Engine.scene.FindAll(o => o.name == "coke").ToArray();
		Assert.Equal(spawner.packagesLocaters.Count, boxes.Length);
		for (int i = 0; i < boxes.Length; i++)
		{
			Assert.Equal(spawner.packagesLocaters[i].position, boxes[i].transform.position);
			Assert.Equal(spawner.packagesLocaters[i].rotation, boxes[i].transform.rotation);
			Assert.Equal(RigidbodyInterpolation.Interpolate, boxes[i].GetComponent<Rigidbody>().interpolation);
		}
	}

	[Fact]
	public void dataLoaderLoadsTheSavedPlayerCar()
	{
		load<DataLoader>("Race");
		Engine.Frame();
		Assert.Equal("Hatchback", RaceManager.instance.playerCar.name);
		// An empty car name finds no asset, and the playerCar already set must then be left as it
		// is.
		PlayerPrefs.SetString("PlayerCar", "");
		RaceManager race = load<RaceManager>("Race");
		race.playerCar = race.gameObject;
		Engine.Frame();
		Assert.Same(race.gameObject, race.playerCar);
	}
}

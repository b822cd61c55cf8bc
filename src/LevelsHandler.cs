/*
 * Applies per-level race and car settings from an inspector-edited list of Level entries. Awake
 * reads the saved currentLevel (1-based, default 1), and setRace shows only that level's track,
 * spawn points and path, hides the others, and copies the chosen level's path, spawns, race type,
 * laps and racer count into the RaceManager. Start waits for startDelay, finds the tagged player
 * and opponent cars, waits 0.25 s more, then writes the level's torque, top speed, boost and brake
 * power into each Car_Controller. Level holds the values and hands them out as three structs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelsHandler : MonoBehaviour
{
    /// <summary>
    /// One-based level number, so level 1 reads levels[0]; every method here subtracts one before
    /// indexing.
    /// </summary>
    private int currentLevel;
    public RaceManager raceManager;
    public ProgressHandler progressHandler;

    [Space(5)]
    public Car_Controller playerController;

    /// <summary>
    /// Both this array and playerController are replaced in Start by tag lookups, so inspector
    /// assignments do not last.
    /// </summary>
    public Car_Controller[] aiControllers;

    [SerializeField]
    [Header("LEVELS")]
    public List<Level> levels = new List<Level>();

	/// <summary>
	/// Seconds Start waits before looking up tagged cars; cars that appear after that lookup get no
	/// level settings.
	/// </summary>
	[Space(5)]
	[Header("MISC")]
    public float startDelay = 0.5f;

    public void Awake()
    {
        // A missing key gives level 1. setRace runs in Awake, so the RaceManager fields are filled
        // before the Start methods of scene objects run.
        currentLevel = PlayerPrefs.GetInt("currentLevel", 1);
        setRace();
    }


    private IEnumerator Start()
    {
        yield return new WaitForSeconds(startDelay);

        aiControllers = getAIOpponents();
        playerController = getPlayerController();

        // With the default startDelay the strength values are written 0.75 s after this object
        // starts, replacing whatever the cars held.
        yield return new WaitForSeconds(0.25f);

        setPlayerStrength();
        setOpponentsStrength();
    }

    // This method finds and returns all AI controllers from the scene
    private Car_Controller[] getAIOpponents()
    {
        // Each object tagged Opponent needs a Car_Controller, otherwise its slot holds null and
        // setOpponentsStrength fails on it.
        GameObject[] allAIs = GameObject.FindGameObjectsWithTag("Opponent");
        Car_Controller[] _aiControllers = new Car_Controller[allAIs.Length];

        // With no opponents an empty array comes back, so setOpponentsStrength skips its loop.
        if (allAIs.Length > 0)
        {
            for (int i = 0; i < allAIs.Length; i++)
            {
                _aiControllers[i] = allAIs[i].GetComponent<Car_Controller>();
            }
            return _aiControllers;
        }
        else
        {

            Debug.Log("Kill John Lenon");
            return new Car_Controller[0];
        }
    }

    // This method is used to get access to the player's booster script
    private Car_Controller getPlayerController()
    {
        // Requires an object tagged Player with a Car_Controller; if several carry the tag, only
        // one is returned.
        return GameObject.FindGameObjectWithTag("Player").GetComponent<Car_Controller>();
    }

    // This method is used to set up the race the player will participate in
    private void setRace()
    {
        // The saved level must exist in levels, because the lookups after the loop index it
        // directly.
        int levelArrayIndex = currentLevel - 1;

        // Exactly one level's objects end up active: with currentLevel 2 and three levels, index 1
        // is shown and indices 0 and 2 are hidden.
        for (int i = 0; i < levels.Count; i++)
        {
            if(i == levelArrayIndex)
            {
                // Each getLevelRaceSettings call builds a new struct copy from the Level's fields;
                // writing to that copy would not change the Level.
                levels[levelArrayIndex].getLevelRaceSettings().trackObject.gameObject.SetActive(true);
                levels[levelArrayIndex].getLevelRaceSettings().trackSpawnPointContainer.gameObject.SetActive(true);
                levels[levelArrayIndex].getLevelRaceSettings().trackPath.gameObject.SetActive(true);
            }
            else
            {
                levels[i].getLevelRaceSettings().trackObject.gameObject.SetActive(false);
                levels[i].getLevelRaceSettings().trackSpawnPointContainer.gameObject.SetActive(false);
                levels[i].getLevelRaceSettings().trackPath.gameObject.SetActive(false);
                // Only hidden levels also deactivate the parent of their path; the chosen level
                // leaves that parent as it is.
                levels[i].getLevelRaceSettings().trackPath.transform.parent.gameObject.SetActive(false);
            }   
        }

        // track the track path required to calculate racers' positions
        raceManager.pathContainer = levels[levelArrayIndex].getLevelRaceSettings().trackPath;

        // These writes come after the activation loop and give the RaceManager the chosen level's
        // spawn container, race type, lap count and racer count.
        raceManager.spawnpointContainer = levels[levelArrayIndex].getLevelRaceSettings().trackSpawnPointContainer;

        raceManager._raceType = levels[levelArrayIndex].getLevelRaceSettings().raceType;
        raceManager.totalLaps = levels[levelArrayIndex].getLevelRaceSettings().totalLaps;
        raceManager.totalRacers = levels[levelArrayIndex].getLevelRaceSettings().totalRacers;


        Debug.Log("Loaded Race data for level " + currentLevel + ", race type: " + raceManager._raceType);
    }

    // This method is used to set up the AI opponents strength and skill
    private void setOpponentsStrength()
    {
        // Every opponent gets the same four values from the current level; a level cannot set them
        // per car.
        int levelArrayIndex = currentLevel - 1;

        if (aiControllers.Length > 0)
        {
            foreach (Car_Controller opponentController in aiControllers)
            {
                opponentController.engineTorque = levels[levelArrayIndex].getLevelOpponentsSettings().opponentCarTorque;
                opponentController.topSpeed = levels[levelArrayIndex].getLevelOpponentsSettings().opponentCarTopSpeed;
                opponentController.boost = levels[levelArrayIndex].getLevelOpponentsSettings().opponentCarBoost;
                opponentController.brakePower = levels[levelArrayIndex].getLevelOpponentsSettings().opponentBrakePower;
            }
        }

    }

    // This method is used to set up the player's strength and skill
    private void setPlayerStrength()
    {

        // Same index as setRace; the player's four values replace what its Car_Controller had.
        int levelArrayIndex = currentLevel - 1;

        playerController.engineTorque = levels[levelArrayIndex].getLevelPlayerSettings().playerCarTorque;
        playerController.topSpeed = levels[levelArrayIndex].getLevelPlayerSettings().playerCarTopSpeed;
        playerController.boost = levels[levelArrayIndex].getLevelPlayerSettings().playerCarBoost;
        playerController.brakePower = levels[levelArrayIndex].getLevelPlayerSettings().playerBrakePower;
    }

    /// <summary>
    /// Resets every Level to the fixed values in Level.setDefaultValues; track references stay as
    /// they are, and an empty list does nothing.
    /// </summary>
    public void setDefaultValeus()
    {
        if(levels.Count > 0)
        {
            foreach (Level level in levels)
            {
                level.setDefaultValues();
            }
        }
    }

}

/// <summary>
/// Holds the inspector settings for one level. The get* methods only read these fields into structs
/// and change nothing.
/// </summary>
[System.Serializable]
public class Level
{
    [Header("RACE SETTINGS")]
    Transform pathContainer;

    Transform spawnsContainer;

    public RaceManager.RaceType raceType;
    public int totalLaps;
    public int totalRacers;

    public Transform trackPath;
    public Transform trackSpawnPointContainer;
    public Transform trackObject;

    [Header("PLAYER CAR SETTINGS")]
    [Space(10)]
    public float playerCarTorque;
    public float playerCarTopSpeed;
    public float playerCarBoost;
    public float playerBrakePower;

    [Header("OPPONENTS CARS SETTINGS")]
    [Space(10)]
    public float opponentCarTorque;
    public float opponentCarTopSpeed;
    public float opponentCarBoost;
    public float opponentBrakePower;


    public LevelRaceSettings getLevelRaceSettings()
    {
        // All six struct fields must be assigned before return, as C# requires for this unassigned
        // local.
        LevelRaceSettings localLevelRaceSettings;

        localLevelRaceSettings.raceType = this.raceType;
        localLevelRaceSettings.totalLaps = this.totalLaps;
        localLevelRaceSettings.totalRacers = this.totalRacers;

        localLevelRaceSettings.trackPath = this.trackPath;
        localLevelRaceSettings.trackSpawnPointContainer = this.trackSpawnPointContainer;
        localLevelRaceSettings.trackObject = this.trackObject;

        return localLevelRaceSettings;
    }

    public LevelOpponentsSettings getLevelOpponentsSettings()
    {
        LevelOpponentsSettings localLevelOpponentsSettings;

        localLevelOpponentsSettings.opponentCarTorque = this.opponentCarTorque;
        localLevelOpponentsSettings.opponentCarTopSpeed = this.opponentCarTopSpeed;
        localLevelOpponentsSettings.opponentCarBoost = this.opponentCarBoost;
        localLevelOpponentsSettings.opponentBrakePower = this.opponentBrakePower;

        return localLevelOpponentsSettings;
    }

    public LevelPlayerSettings getLevelPlayerSettings()
    {
        LevelPlayerSettings localLevelPlayerSettings;

        localLevelPlayerSettings.playerCarTorque = this.playerCarTorque;
        localLevelPlayerSettings.playerCarTopSpeed = this.playerCarTopSpeed;
        localLevelPlayerSettings.playerCarBoost = this.playerCarBoost;
        localLevelPlayerSettings.playerBrakePower = this.playerBrakePower;

        return localLevelPlayerSettings;
    }

    public void setDefaultValues()
    {
        // The defaults give a three-lap circuit with four racers, with identical player and
        // opponent car values.
        raceType = RaceManager.RaceType.Circuit;
        totalLaps = 3;
        totalRacers = 4;

        playerCarTorque = 1500;
        playerCarTopSpeed = 120;
        playerCarBoost = 250;
        playerBrakePower = 20000;

        opponentCarTorque = 1500;
        opponentCarTopSpeed = 120;
        opponentCarBoost = 250;
        opponentBrakePower = 20000;
    }



    public struct LevelOpponentsSettings
    {

        public float opponentCarTorque;
        public float opponentCarTopSpeed;
        public float opponentCarBoost;
        public float opponentBrakePower;
    }

    public struct LevelPlayerSettings
    {

        public float playerCarTorque;
        public float playerCarTopSpeed;
        public float playerCarBoost;
        public float playerBrakePower;
    }

    public struct LevelRaceSettings
    {

        public RaceManager.RaceType raceType;
        public int totalLaps;
        public int totalRacers;

        public Transform trackPath;
        public Transform trackSpawnPointContainer;
        public Transform trackObject;
    }
}

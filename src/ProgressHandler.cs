/*
 * Stores two PlayerPrefs counters, progress and currentLevel, both defaulting to 1, and exposes
 * itself through the static instance set in Awake. Each frame it polls RaceManager until the race
 * is completed, then evaluates the result once. A first-place finish advances currentLevel, and
 * also advances progress when the player was on the level equal to progress, both only while the
 * level is below 11.
 */
using UnityEngine;

public class ProgressHandler : MonoBehaviour 
{
    [Header("TRACKING PROGRESS")]
    public int playerRank;
      
    private bool isRaceCompleted;
    /// <summary>
    /// Cleared in Start and set on the first completed frame, so a scene evaluates at most one race
    /// result.
    /// </summary>
    private bool wasProgressEvaluated;

    [Header("PROGRESS DATA")]
    public int progress = 1;
    public int currentLevel = 1;

    public static ProgressHandler instance;

    private void Awake()
    {
        instance = this;
        progress = getProgress();
        currentLevel = getCurrentLevel();
    }


    public void Start()
    {
        wasProgressEvaluated = false;
    }

    public void Update()
    {
        trackProgress();
    }

    private void trackProgress()
    {
        isRaceCompleted = RaceManager.instance.raceCompleted;

        if (!wasProgressEvaluated && isRaceCompleted)
        {
            wasProgressEvaluated = true;
            playerRank = GameObject.FindGameObjectWithTag("Player").GetComponent<Statistics>().rank;

            // Example: on level 4 with progress 4, a win stores progress 5 and currentLevel 5;
            // winning level 2 with progress 5 stores only currentLevel 3.
            if(playerRank == 1)
            {
                // Save the round number in the game
                if (getCurrentLevel() == getProgress() && getCurrentLevel() < 11)
                {
                    incrementProgress();
                }

                if (getCurrentLevel() < 11)
                {
                    incrementCurrentLevel();
                }
            }

        }
    }

    public void resetProgress()
    {
        progress = 1;
        currentLevel = 1;
        setProgress(1);
        setCurrentLevel(1);
    }

    public int getProgress()
    {
        return PlayerPrefs.GetInt("progress", 1);
    }

    public int getCurrentLevel()
    {
        return PlayerPrefs.GetInt("currentLevel", 1);
    }

   
    private void incrementCurrentLevel()
    {
        int currentLvl = PlayerPrefs.GetInt("currentLevel", 1);
        currentLvl++;
        PlayerPrefs.SetInt("currentLevel", currentLvl);
    }

    private void setProgress(int _progressValue)
    {
        PlayerPrefs.SetInt("progress", _progressValue);
    }

    private void incrementProgress()
    {
        int currentProgress = PlayerPrefs.GetInt("progress", 1);
        currentProgress++;
        setProgress(currentProgress);
    }

    private void setCurrentLevel(int _levelnumber)
    {
        PlayerPrefs.SetInt("currentLevel", _levelnumber);
    }

 }

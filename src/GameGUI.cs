using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/*******************************************************************************
* 	Here comes some very basic in-game GUI. You may want to improve it with some
* nice custom gfx. For hints, try using the in-editor single-frame "Record" for
*	events like Lap Completed or Checkpoint. Using that you can then take screens
* showing events and plan the layout from there.
******************************************************************************/
public class GameGUI : MonoBehaviour {
    /// <summary>
    /// The level number is appended to whatever text this label already has, so a label reading
    /// "Level" becomes "Level 3".
    /// </summary>
    public Text levelNumberLabel;

    public Car_Controller playerController;

	/// <summary>
	/// Waits half a second before the lookups so the object tagged "Player" can be found; this runs
	/// once, so the label is only appended to once.
	/// </summary>
	public IEnumerator Start( )
	{
        yield return new WaitForSeconds(0.5f);
        playerController = GameObject.FindGameObjectWithTag("Player").GetComponent<Car_Controller>();

        // ProgressHandler keeps the level read at Awake even after a win, so this shows the level
        // being raced.
        levelNumberLabel.text = string.Format("{0} {1}", levelNumberLabel.text, ProgressHandler.instance.currentLevel);
    }

	// This pauses the game on mobile games, for example when the player presses the Home button
	public void pauseGameMobile( )
	{
		// Toggles, so the same button both pauses and resumes.
		RaceManager.instance.racePaused = !RaceManager.instance.racePaused;
	}

	public void resetPlayerCar()
	{
		playerController.Respawn( );
	}

	public void nextLevelButtonIsPressed()
	{
		// Reloading works as "next level" because a win has already advanced "currentLevel" in
		// PlayerPrefs, which LevelsHandler reads again on Awake.
		ScenesHandler.instance.reloadScene( );
	}
}

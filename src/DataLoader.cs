/*
 * On Awake, loads the saved PlayerCar prefab from ResourceFolder into
 * RaceManager.instance.playerCar, unless no name is saved.
 */
using UnityEngine;

public class DataLoader : MonoBehaviour 
{
	public string ResourceFolder = "PlayerCars/";

	private void Awake()
	{
		if (PlayerPrefs.GetString("PlayerCar") == string.Empty)
		{
			return;
		}

		RaceManager.instance.playerCar = (GameObject)Resources.Load(ResourceFolder + PlayerPrefs.GetString("PlayerCar"));
	}
}

/*
 * Keeps the most recently awakened instance in a static field and loads scenes by name or index;
 * reloading opens "LoadingRace".
 */
using UnityEngine;

public class ScenesHandler : MonoBehaviour {

	public static ScenesHandler instance;

	void Awake(){
		instance = this;
	}

	public void loadScene(string _sceneName){
		Application.LoadLevel(_sceneName);
	}

	public void loadScene(int _sceneIndex){
		Application.LoadLevel(_sceneIndex);
	}

	public void reloadScene(){
		Application.LoadLevel("LoadingRace");
	}
}

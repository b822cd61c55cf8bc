using UnityEngine;
using System.Collections;

public class LoadingRaceFromMenu : MonoBehaviour 
{
	public GameObject loading;
	private AsyncOperation async;

	private void Start()
	{
		// A scene left paused may have set timeScale to 0; this resets it so time-based code in
		// this scene runs.
		Time.timeScale = 1.0f;
		StartCoroutine(loadGame());
	}

	private IEnumerator loadGame()
	{
		loading.SetActive(true);
		async = Application.LoadLevelAsync("Race");
		yield return async;
	}

	private void Update()
	{
		// On mobile this loader behaves a bit choppy, probably because the method of loading a scene Asynchroniously impacts the device's performance
		if (loading) loading.transform.Rotate(new Vector3(0,0,async.progress * 5.0f));
	}
}

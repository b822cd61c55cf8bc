/*
 * Spins a loading indicator at a speed re-picked every five frames from a fixed list, then after
 * one second shows the overlay, requests an ad and loads the "Race" scene.
 */
using UnityEngine;
using System.Collections;

public class RaceLoader : MonoBehaviour {

	public GameObject loading;
	public GameObject overlay;

	private int counter = 0;
	private int speed = 0;
	private int countMax = 5;

	private int[] speeds = {10,40,80,140,240};

	// Use this for initialization
	void Start () {
		overlay.SetActive(false);
		// WaitForSeconds runs on scaled time, so a zero scale left over from a pause would stall
		// the load.
		Time.timeScale = 1;
		counter = countMax;
		StartCoroutine(load());
	}
	
	// Update is called once per frame
	void Update () {
		counter--;
		if (counter <= 0){
			counter = countMax;
			speed = speeds[Random.Range(0,speeds.Length)];
		}

		spinTheThing ();
	}

	IEnumerator load(){
		yield return new WaitForSeconds(1);
		overlay.SetActive(true);
		AdsHandler.Instance.LoadAd();
		Application.LoadLevel("Race");
	}

	void spinTheThing(){
		if (loading)
			loading.transform.Rotate(new Vector3(0, 0, Time.deltaTime * speed));
	}
}

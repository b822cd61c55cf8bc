/*
 * Shows a spinner for one second, then turns on the overlay, asks AdsHandler to load an ad and
 * loads the Menu scene. Every fifth frame the spin speed switches to a random entry of speeds, in
 * degrees per second.
 */
using UnityEngine;
using System.Collections;

public class MenuLoader : MonoBehaviour 
{
	public GameObject loading;
	public GameObject overlay;

	private int counter;
	private int speed;

	private int countMax = 5;
	private int[] speeds = { 10, 40, 80, 140, 240 };

	private void Start()
	{
		overlay.SetActive(false);
		Time.timeScale = 1.0f;
		counter = countMax;
		StartCoroutine(load());
	}

	private void Update()
	{
		counter--;

		if (counter <= 0)
		{
			counter = countMax;
			speed = speeds[Random.Range(0, speeds.Length)];
		}

		spinTheThing();
	}

	private IEnumerator load()
	{
		yield return new WaitForSeconds(1f);
		overlay.SetActive(true);
		AdsHandler.Instance.LoadAd();

		Application.LoadLevel("Menu");
	}

	private void spinTheThing()
	{
		// The loader behaves a bit choppy on mobile
		if (loading) loading.transform.Rotate(new Vector3(0,0,Time.deltaTime * speed));
	}

}

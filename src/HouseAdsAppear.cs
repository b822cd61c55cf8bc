/*
 * Once the race is completed or knocked out, slides houseAdsThing toward houseAdsLocater with
 * SmoothDamp each frame, and stops moving it for good once both positions match to two decimals.
 */
using UnityEngine;

public class HouseAdsAppear : MonoBehaviour
{
	public Transform houseAdsThing;
	public Transform houseAdsLocater;
	public bool mustAppear;
	public bool isShown;

	private Vector3 resultPos = Vector3.zero;
	/// <summary>
	/// Carries the SmoothDamp velocity from frame to frame.
	/// </summary>
	private Vector3 resultPosVel = Vector3.zero;

	public void Update()
	{
		showTheThing();
	}

	private void showTheThing()
	{
		mustAppear = RaceManager.instance.raceCompleted || RaceManager.instance.raceKO;

		if (mustAppear && !isShown)
		{
			Vector3 from = houseAdsThing.position;
			Vector3 to = houseAdsLocater.position;

			resultPos = Vector3.SmoothDamp(from, to, ref resultPosVel, 1f);

			houseAdsThing.position = resultPos;

			// Rounding to two decimals lets the move end, since SmoothDamp closes in on the target
			// without reliably reaching it exactly.
			Vector3 approxFrom = new Vector3((float)System.Math.Round(from.x, 2), (float)System.Math.Round(from.y, 2), (float)System.Math.Round(from.z, 2));
			Vector3 approxTo = new Vector3((float)System.Math.Round(to.x, 2), (float)System.Math.Round(to.y, 2), (float)System.Math.Round(to.z, 2));

			if (approxFrom == approxTo)
			{
				isShown = true;
			}
		}
	}
}

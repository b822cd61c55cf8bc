// Stand-in for the racing kit that the game is built on: RaceManager, Car_Controller and Statistics with
// only the members that the scripts use. The racing itself (driving, laps, ranking) is not rebuilt: the
// host or a test sets raceCompleted, raceKO and rank as a race would.
using UnityEngine;

public class RaceManager : MonoBehaviour
{
	public enum RaceType { Circuit }

	public static RaceManager instance;

	public GameObject playerCar;
	public bool racePaused;
	public bool raceCompleted;
	public bool raceKO;
	public Transform pathContainer;
	public Transform spawnpointContainer;
	public RaceType _raceType;
	public int totalLaps;
	public int totalRacers;

	private void Awake()
	{
		instance = this;
	}

	// Time stops while the race is paused.
	private void Update()
	{
		Time.timeScale = racePaused ? 0 : 1;
	}
}

public class Car_Controller : MonoBehaviour
{
	public float engineTorque;
	public float topSpeed;
	public float boost;
	public float brakePower;

	private Vector3 startPosition;
	private Quaternion startRotation;

	private void Start()
	{
		startPosition = transform.position;
		startRotation = transform.rotation;
	}

	// Puts the car back where it stood when its race began.
	public void Respawn()
	{
		transform.position = startPosition;
		transform.rotation = startRotation;
	}
}

public class Statistics : MonoBehaviour
{
	public int rank;
}

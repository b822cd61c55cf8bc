/*
 * Spawns one copy of the package prefab at each locator's position and rotation when the scene
 * starts, after logging an error if locators or prefab are unassigned.
 */
using UnityEngine;
using System.Collections.Generic;

public class PackageSpawner : MonoBehaviour {
	public GameObject packagePrefab;
	public List<Transform> packagesLocaters = new List<Transform>();
	
	
	public void Start () {
		initialize();
		spawnBoxes();
	}

	void initialize(){
		// The return only ends this check.
		if (packagesLocaters.Count == 0 || packagePrefab == null) {
			Debug.LogError("Some of your elemnts are not assigned.. xD");
			return;
		}
	}

	void spawnBoxes(){
		foreach (Transform locater in packagesLocaters) {
			Vector3 loc = locater.position;
			Quaternion rot = locater.rotation;
			GameObject newlyCreatedBox = GameObject.Instantiate(packagePrefab, loc, rot) as GameObject;
			newlyCreatedBox.name = "coke";
			Rigidbody rb =newlyCreatedBox.GetComponent<Rigidbody>();
			// Smooths the box's rendered motion between physics steps.
			rb.interpolation= RigidbodyInterpolation.Interpolate;
		}
	}
}

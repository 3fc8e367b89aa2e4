/*
 * Uses SpawnedObject as a hidden template. Start deactivates it, then a coroutine waits, clones it
 * at the template's pose, activates the clone and starts itself again, so spawning never stops.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Spawner : MonoBehaviour 
{
	public GameObject SpawnedObject;
	public float TimeBetweenSpawnsSeconds = 1f;

	// Use this for initialization
	private void Start ()
	{
		if (SpawnedObject != null)
			SpawnedObject.SetActiveRecursively(false);
		StartCoroutine(SpawnObject(TimeBetweenSpawnsSeconds));
	}

	private IEnumerator SpawnObject(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		// Clones copy the template's inactive state, which is why each clone is activated after it
		// is made.
		GameObject clone = (GameObject)Instantiate(SpawnedObject, 
                                                   SpawnedObject.transform.position, 
                                                   SpawnedObject.transform.rotation);
		clone.SetActiveRecursively(true);		
		StartCoroutine(SpawnObject(waitTime));
	}
}

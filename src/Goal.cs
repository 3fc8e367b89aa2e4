/*
 * On the player's first entry, freezes player control, stops this object's audio, plays the
 * fanfare, reports the win to LevelManager and schedules firework bursts around the entry point.
 * Each burst is a coroutine started at once with a staggered wait, and all bursts share one
 * emitter that is moved before it emits.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Goal : MonoBehaviour
{
	public ParticleEmitter emitter;

	public AudioSource fireworkSound;
	public AudioSource fanfareSound;

	/// <summary>
	/// Stops a second win when the player re-enters.
	/// </summary>
	private bool hasWon_ = false;
	private Vector3 collisionLocation = Vector3.zero;

	public Vector3 offsetLocation = Vector3.zero;

	public int numFireworks = 5;
	public float gapTimeSeconds = 0.3f;
	public float range = 5f;

	private void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("Player") && !hasWon_)
		{
			hasWon_ = true;
			var mover = other.GetComponent<CharacterMotor>();
			mover.canControl = false;
			audio.Stop();
			fanfareSound.Play();
			LevelManager.Instance.Win();

			collisionLocation = other.transform.position + offsetLocation;
			// With numFireworks 5 and gapTimeSeconds 0.3, the bursts fire after 0, 0.3, 0.6, 0.9
			// and 1.2 seconds.
			for (int i = 0; i < numFireworks; i++)
				StartCoroutine(BurstFireworks(i * gapTimeSeconds));
		}
	}

	private IEnumerator BurstFireworks(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		Vector3 spawnLocation = collisionLocation + Random.insideUnitSphere * range; // get random location around player
		emitter.transform.position = spawnLocation;
		emitter.Emit();
		fireworkSound.Play();
	}

	private void Update()
	{		
		// Escape loads scene index 0 at any time, not only after a win.
		if (Input.GetKey(KeyCode.Escape))
		{
			Application.LoadLevel(0);
		}
	}
}

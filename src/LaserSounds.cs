/*
 * Drives a looping audio source from the state of a LaserScript. It plays FireSound when the laser
 * turns on, stops it when the laser turns off, and starts WarmUpSound once in each off phase.
 */
using UnityEngine;

public class LaserSounds : MonoBehaviour 
{
	public LaserScript LaserReference;
	public AudioClip WarmUpSound;
	public AudioClip FireSound;

	private bool isWarming;
	private bool isFiring;

	// Use this for initialization
	private void Start () 
	{
		if (LaserReference == null)
		{
			audio.mute = true;
		}
		else
		{
			audio.mute = false;
			audio.loop = true;
		}
	}
	
	// Update is called once per frame
	private void Update () 
	{
		if (LaserReference == null) return;
		if (LaserReference.IsActive)
		{
			if (isFiring == false)
			{
				isWarming = false;
				audio.clip = FireSound;
				audio.Play();
				isFiring = true;
			}
		}
		else
		{
			if (isFiring)
			{
				audio.Stop();
				isFiring = false;
			}
			// OffTimeRemaining counts up, so with Delay 3 the warm-up starts after 2 seconds of
			// off time.
			if (isWarming == false && LaserReference.Delay - LaserReference.OffTimeRemaining < 1f)
			{
				audio.clip = WarmUpSound;
				audio.Play();
				isWarming = true;
			}
		}
	}
}

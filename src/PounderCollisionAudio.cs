using UnityEngine;

/// <summary>
/// Exposes a collision clip field for assignment in the Inspector.
/// </summary>
public class PounderCollisionAudio : MonoBehaviour {

	public AudioClip CollisionAudio;
	
	private void OnCollisionEnter () {

	}
}

using UnityEngine;

/// <summary>
/// Sends OnCrushed to any Player-tagged object that collides with this one.
/// </summary>
public class KillPlayerOnCollision : MonoBehaviour
{
	private void OnCollisionEnter(Collision info)
	{
		// check for player
		if (info.collider.CompareTag("Player"))
		{
			info.gameObject.SendMessage("OnCrushed");
		}
	}
}

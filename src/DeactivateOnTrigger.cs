/*
 * Deactivates the assigned object and its children when a Player-tagged collider enters. A null
 * target is skipped.
 */
using UnityEngine;

public class DeactivateOnTrigger : MonoBehaviour
{
	public GameObject deactivateObject;

	private void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("Player") && deactivateObject != null)
		{
			deactivateObject.SetActiveRecursively(false);
		}
	}
}

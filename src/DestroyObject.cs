using UnityEngine;

/// <summary>
/// Acts as a kill zone: the player gets OnFallDeath, and every other entering object is destroyed
/// unless it is tagged DontDestroyOnFallout.
/// </summary>
public class DestroyObject : MonoBehaviour
{
	private void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("Player"))
		{
			other.SendMessage("OnFallDeath");
		}
		else if (!other.CompareTag("DontDestroyOnFallout"))
		{
			Destroy(other.gameObject);
		}

	}
}

using UnityEngine;

/// <summary>
/// Scrolls the credits by MoveSpeed per second and asks LevelManager for the main menu once
/// DurationSeconds have passed.
/// </summary>
public class MoveCredits : MonoBehaviour
{
	public Vector3 MoveSpeed = Vector3.up;
	public float DurationSeconds = 10f;

	private float timeStart_;
	private bool isFadingOut_ = false;

	// Use this for initialization
	private void Start ()
	{
		timeStart_ = Time.time;
	}
	
	// Update is called once per frame
	private void LateUpdate ()
	{
		transform.position += MoveSpeed * Time.deltaTime;

		if (!isFadingOut_ && Time.time - timeStart_ > DurationSeconds)
		{
            LevelManager.Instance.MainMenu();
			// The flag makes the menu request happen once while scrolling goes on.
			isFadingOut_ = true;
		}
	}
}

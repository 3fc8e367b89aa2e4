using UnityEngine;

/// <summary>
/// Hides its object on load and shows it again when Activate is called, as LightTrigger does.
/// </summary>
public class SpotlightControl : MonoBehaviour
{
    private bool _activated;

	// Use this for initialization
	private void Awake ()
    {
		gameObject.SetActiveRecursively(false);
	}

    public void Activate()
    {
        gameObject.SetActiveRecursively(true);
    }
}

/*
 * On the first entry by any collider, plays this object's audio and activates each non-null
 * spotlight. Later entries do nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class LightTrigger : MonoBehaviour
{
	public List<SpotlightControl> Spotlights;
    private bool _activated;

    private void OnTriggerEnter()
    {
        if (_activated) return;
        _activated = true;
        audio.Play();
        if (Spotlights == null || Spotlights.Count < 1) return;
        foreach (SpotlightControl spot in Spotlights)
        {
            if (!spot) continue;
            spot.Activate();
        }
    }
}

using UnityEngine;

/// <summary>
/// Faces LookTarget each frame. Without a target, it faces a point 100 units in front of the main
/// camera.
/// </summary>
public class LookAtTarget : MonoBehaviour {

    public Transform LookTarget;

    private void Update()
    {
        if (LookTarget) transform.LookAt(LookTarget);
        else transform.LookAt(Camera.main.transform.TransformPoint(Vector3.forward * 100));
    }
}

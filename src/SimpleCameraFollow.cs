/*
 * Keeps the camera Distance behind Target on z, easing toward it each fixed step and clamping its
 * height with MinY and MaxY.
 */
using UnityEngine;

public class SimpleCameraFollow : MonoBehaviour
{
    public Transform Target;
    public float Distance;
    public float FollowSpeed;

    public float MaxY;
    public float MinY;

    private Transform _trans;

    private void Awake()
    {
        _trans = transform;
    }

	private void FixedUpdate ()
    {
        Vector3 pos = Target.position;
        pos.z -= Distance;
        // Each step closes deltaTime × FollowSpeed of the remaining gap, so a larger FollowSpeed
        // follows more tightly.
        pos = Vector3.Lerp(transform.position, pos, Time.deltaTime * FollowSpeed);
        pos.y = NumUtil.Clamped(pos.y, MinY, MaxY);
        transform.position = pos;
	}
}

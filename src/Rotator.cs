using UnityEngine;

/// <summary>
/// Spins this object by RotateSpeed degrees per second on each axis.
/// </summary>
public class Rotator : MonoBehaviour
{
	public Vector3 RotateSpeed = Vector3.forward;

	private void Update()
	{
		transform.Rotate(RotateSpeed * Time.deltaTime);
	}
	
}

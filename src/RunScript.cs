/*
 * Raises the attached CharacterMotor's forward speed cap on each physics step while horizontal
 * input is held.
 */
using UnityEngine;

public class RunScript : MonoBehaviour {
    public float RunSpeed;

    private CharacterMotor _motor;
    private bool _running;

    public virtual void Awake() {
        _motor = gameObject.GetComponent<CharacterMotor>();
    }

    public virtual void FixedUpdate() {
        _running = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
        
        // Only axis values beyond 0.02 count; with RunSpeed 5 and a 0.02 s step, the cap rises by
        // 0.1 per step.
        if (Mathf.Abs(Input.GetAxis("Horizontal")) > 0.02f) {
           _motor.movement.maxForwardSpeed += Time.deltaTime * RunSpeed;
        }
    }
}

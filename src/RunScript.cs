using System;
using UnityEngine;

[System.Serializable]
public partial class RunScript : MonoBehaviour {
    public float RunSpeed;

    private CharacterMotor _motor;
    private bool _running;

    public RunScript() {
    }

    public virtual void Awake() {
        _motor = gameObject.GetComponent<CharacterMotor>();
    }

    public virtual void FixedUpdate() {
        _running = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
        
        var getAxis = Input.GetAxis("Horizontal");
        
        // Axis values up to 0.02 either way count as no input, so slight stick drift never raises
        // speed.
        if (!(Mathf.Abs(getAxis) <= 0.02f)) {
           // Grows by RunSpeed per second of input, with no cap or reset here.
           _motor.movement.maxForwardSpeed = _motor.movement.maxForwardSpeed + Time.deltaTime * RunSpeed;
        }
    }

    public virtual void Main() {
    }
}

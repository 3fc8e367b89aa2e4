using UnityEngine;

/// <summary>
/// The player's motor: walks with the horizontal axis, falls, stands on the ground found by a ray
/// below it, and jumps with the Jump button. Sends OnJump and OnLand to its object.
/// </summary>
public class CharacterMotor : MonoBehaviour
{
    [System.Serializable]
    public class CharacterMotorMovement
    {
        public float maxForwardSpeed = 3f;
        public float gravity = 20f;
        public float jumpSpeed = 8f;

        [HideInInspector]
        public Vector3 velocity;
    }

    /// <summary>
    /// How far below the feet the ground is still found, so small steps down keep it standing.
    /// </summary>
    private const float GroundSkin = 0.05f;

    public bool canControl = true;
    public CharacterMotorMovement movement = new CharacterMotorMovement();

    private bool _grounded = true;

    public bool IsGrounded()
    {
        return _grounded;
    }

    private void FixedUpdate()
    {
        Vector3 velocity = movement.velocity;
        velocity.x = canControl ? Input.GetAxis("Horizontal") * movement.maxForwardSpeed : 0;
        if (canControl && _grounded && Input.GetButton("Jump"))
        {
            velocity.y = movement.jumpSpeed;
            _grounded = false;
            SendMessage("OnJump", SendMessageOptions.DontRequireReceiver);
        }
        velocity.y -= movement.gravity * Time.deltaTime;

        // The ray starts inside the player's own box, which it does not hit, and reaches the feet
        // plus this step's fall.
        Vector3 position = transform.position;
        float feet = collider ? collider.size.y / 2 - collider.center.y : 0;
        bool wasGrounded = _grounded;
        RaycastHit hit;
        _grounded = false;
        if (velocity.y <= 0 && Physics.Raycast(position, Vector3.down, out hit, feet - velocity.y * Time.deltaTime + GroundSkin))
        {
            _grounded = true;
            position.y = hit.point.y + feet;
            velocity.y = 0;
        }
        else position.y += velocity.y * Time.deltaTime;
        position.x += velocity.x * Time.deltaTime;

        transform.position = position;
        movement.velocity = velocity;
        if (_grounded && !wasGrounded) SendMessage("OnLand", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Stops control and motion and hands the rigidbodies under the player to physics.
    /// </summary>
    public void SwitchToRagdoll()
    {
        canControl = false;
        movement.velocity = Vector3.zero;
        enabled = false;
        foreach (Rigidbody body in GetComponentsInChildren<Rigidbody>()) body.isKinematic = false;
    }
}

/*
 * Drives a Rigidbody2D from the cross-platform input axes. Update turns the heading toward the
 * stick direction by at most turnAngle degrees per frame, and FixedUpdate sets the velocity along
 * that heading.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class TestRigidBody : MonoBehaviour
{
    private Rigidbody2D body2D;

    private float angle;
    private float targetAngle;

    public float moveSpeed = 2;
    public float turnAngle = 5;
    // Use this for initialization
    void Start()
    {
        this.body2D = this.GetComponent<Rigidbody2D>();

    }

    // Update is called once per frame
    void Update()
    {
        Vector2 axis = new Vector2(CrossPlatformInputManager.GetAxis("Horizontal"), CrossPlatformInputManager.GetAxis("Vertical"));
        if (axis.magnitude > Mathf.Epsilon)
        {
            this.targetAngle = Mathf.Atan2(axis.y, axis.x) * Mathf.Rad2Deg;

            // DeltaAngle takes the shortest signed path, so going from 170 to -170 gives 20, not
            // -340.
            float deltaAngle = Mathf.DeltaAngle(this.angle, this.targetAngle);

            deltaAngle = Mathf.Clamp(deltaAngle, -this.turnAngle, this.turnAngle);

            this.angle += deltaAngle;
        }

    }

    void FixedUpdate()
    {
        Vector2 velocity = new Vector2(Mathf.Cos(this.angle * Mathf.Deg2Rad), Mathf.Sin(this.angle * Mathf.Deg2Rad));
        this.body2D.velocity = velocity * this.moveSpeed;
        // The body's rotation is offset 180 degrees from the heading.
        this.body2D.rotation = this.angle + 180;
    }
}

/*
 * Steers a rigidbody toward destPosition on the horizontal plane. Update derives a clamped target
 * direction, turns the body toward a blend of target and current motion, and banks it while the
 * angle to the target closes. FixedUpdate turns that target direction into velocity changes. The
 * two loops share targetDirection, angle and lastAngle, so each angle drop is measured between the
 * last physics step and the current frame. Subclasses decide IsHead, and non-head motors copy the
 * heading of ShipT9.head whenever that one reports stop; nonUpdate freezes both loops.
 */
using UnityEngine;

public class Motor : MonoBehaviour
{
    public enum STATE
    {
        STOP,
        MOVE
    }
    public STATE state = STATE.STOP;
    public float speed = 12f;
    public float snappyness = .5f;
    public float angle = 0.0f;
    public bool nonUpdate = false;
    private bool floating = true;
    /// <summary>
    /// epsilon + 1, that is 4 degrees, is the largest per-step angle drop that still triggers
    /// banking.
    /// </summary>
    private float epsilon = 3.0f;

    Vector3 movementDirection;
    Vector3 facingDirection;
    public Vector3 targetDirection;
    public Vector3 movingDirection;
    public Vector3 headingDirection;

    public Vector3 destPosition;
    public bool stop = false;

    float lastAngle = 0.0f;

    /// <summary>
    /// The base version throws, so every motor must be a subclass that overrides this, because
    /// Update and FixedUpdate call it every frame.
    /// </summary>
    public virtual bool IsHead()
    {
        throw new System.Exception("this function shoudn't be called");
    }

    /// <summary>
    /// Update recomputes state from speed on its next run, so this STOP lasts only until then
    /// unless nonUpdate is set; passing true also zeroes the velocity.
    /// </summary>
    public void Stop(bool tf = false)
    {
        state = STATE.STOP;

        if (tf)
        {
            this.rigidbody.velocity = Vector3.zero;
        }
    }

    /// <summary>
    /// Returns squared speed, so callers compare it against squared thresholds.
    /// </summary>
    public float Velocity()
    {
        return this.rigidbody.velocity.sqrMagnitude;
    }

	void Awake()
    {
	
	}

    void Start()
    {
        destPosition = transform.position;
    }

	// Update is called once per frame
	void Update()
    {
        if (nonUpdate)
        {
            return;
        }

        // A squared speed of 10 is a speed of about 3.16.
        if (Velocity() <= 0.1f * 100)
        {
            state = STATE.STOP;
        }
        else
        {
            state = STATE.MOVE;
        }

        targetDirection = destPosition - this.transform.position;
        targetDirection.y = 0;
        // Normalized only when longer than 1, so within one unit of the destination the direction
        // shrinks and the target velocity slows with it.
        if (targetDirection.sqrMagnitude > 1)
        {
            targetDirection.Normalize();
        }

        movingDirection = this.rigidbody.velocity;
        movingDirection.y = 0;
        if (movingDirection.sqrMagnitude > 1)
        {
            movingDirection.Normalize();
        }

        angle = Vector3.Angle(movingDirection, targetDirection);
        if (targetDirection.sqrMagnitude > 0.1f)
        {
            // Weights by angle: at 0 degrees the heading equals movingDirection, at 180 it equals
            // targetDirection, and at 90 it is an even mix before normalizing.
            headingDirection = (angle / 180f) * targetDirection + ((180f - angle) / 180f) * movingDirection;
            headingDirection.Normalize();
            this.transform.rotation = Quaternion.RotateTowards(this.transform.rotation, Quaternion.LookRotation(headingDirection), 150.0f * Time.deltaTime);
        }
        // While the head reports stop, followers snap to its heading at up to 500 degrees per
        // second.
        if (!IsHead() && ShipT9.head.stop)
        {
            headingDirection = ShipT9.head.headingDirection;
            this.transform.rotation = Quaternion.RotateTowards(this.transform.rotation, Quaternion.LookRotation(ShipT9.head.headingDirection), 500.0f * Time.deltaTime);
        }

        // lastAngle is written in FixedUpdate, so a positive gap means the angle to the target
        // shrank since the last physics step; gaps between 0.3 and 4 degrees, more than 2 units
        // out, roll the body around its local z at 100 degrees per second toward the side isLeft
        // picks.
        float angleGap = lastAngle - angle;
        if (angleGap > 0.3f
            && angleGap < epsilon+1f
            && Vector3.Distance(targetDirection, headingDirection) > 0.3
            && Vector3.Distance(destPosition, transform.position) > 2f)
        {
            if (isLeft(transform.position, this.rigidbody.velocity, destPosition))
            {
                this.transform.Rotate(0, 0, 100.0f * Time.deltaTime);
            }
            else
            {
                this.transform.Rotate(0, 0, -100.0f * Time.deltaTime);
            }
        }
    }

    /// <summary>
    /// Lets a subclass run this steering after setting destPosition itself, as MotorFollow does.
    /// </summary>
    public void HigherUpdate()
    {
        this.Update();
    }

    void DecreaseVelocity(Vector3 deltaVelocity)
    {
    }

    void FixedUpdate()
    {
        if (nonUpdate)
        {
            return;            
        }

        Vector3 targetVelocity = targetDirection * speed;


        Vector3 deltaVelocity = targetVelocity - this.rigidbody.velocity;

        // With gravity enabled, vertical correction is left to gravity.
        if (this.rigidbody.useGravity)
        {
            deltaVelocity.y = 0;
        }

        float destDistance = Vector3.Distance(destPosition, transform.position);

        // Head only: inside 5 units an extra push is scaled by 2.5 - d/2, for example 0.5 at d = 4
        // and 2.0 at d = 1.
        if (IsHead() && destDistance < 1f * 5f)
        {
            this.rigidbody.AddForce(deltaVelocity *snappyness * (1 + 1.5f - destDistance / 2), ForceMode.VelocityChange);
        }

        // Inside 1 unit this block and the one above both run: velocity is cut by snappyness and
        // the remaining correction is scaled by distance, so it fades to zero at the destination.
        if (IsHead() && destDistance < 1f * 1)
        {
            this.rigidbody.AddForce(-this.rigidbody.velocity * snappyness, ForceMode.VelocityChange);

            this.rigidbody.AddForce(deltaVelocity * snappyness * destDistance, ForceMode.VelocityChange);
            stop = true;
        }
        else
        {
            float frameBalance = 1;
            // Below a speed of about 5.48 (squared 30) the correction is doubled.
            if (this.rigidbody.velocity.sqrMagnitude < 30)
            {
                frameBalance = 2;
            }
            this.rigidbody.AddForce(deltaVelocity * snappyness * frameBalance, ForceMode.VelocityChange);
            stop = false;
        }

        // Saved for the angle-gap check in the next Update.
        lastAngle = angle;
    }

    /// <summary>
    /// Signed angle between the two directions after their components along axis are dropped; the
    /// sign is negative when their cross product points against axis.
    /// </summary>
    static float AngleAroundAxis(Vector3 dirA, Vector3 dirB, Vector3 axis)
    {
        dirA = dirA - Vector3.Project(dirA, axis);
        dirB = dirB - Vector3.Project(dirB, axis);

        float angle = Vector3.Angle(dirA, dirB);
        return angle * (Vector3.Dot(axis, Vector3.Cross(dirA, dirB)) < 0 ? -1 : 1);
    }

    public bool isLeft(Vector3 currentPosition, Vector3 velocity, Vector3 destPosition)
    {
        return isLeftDot(currentPosition, currentPosition + velocity, destPosition);
    }
    public bool isLeftDot(Vector3 currentPosition, Vector3 futurePosition, Vector3 destPosition)
    {
        // Uses only x and z, so height is ignored.
        return 0 < ccw(currentPosition.x, currentPosition.z, futurePosition.x, futurePosition.z, destPosition.x, destPosition.z);
    }
    public float ccw(float xx1, float zz1, float xx2, float zz2, float xx3, float zz3)
    {
        // Twice the signed area of the triangle, positive when the third point lies
        // counterclockwise of the first-to-second line with x right and z up, which is to its left
        // seen from above.
        return xx1 * zz2 + xx2 * zz3 + xx3 * zz1 - zz1 * xx2 - zz2 * xx3 - zz3 * xx1;
    }

    /// <summary>
    /// Only stores the destination; the next Update picks it up.
    /// </summary>
    public void MoveTo(Vector3 worldPosition)
    {
        destPosition = worldPosition;
    }
}

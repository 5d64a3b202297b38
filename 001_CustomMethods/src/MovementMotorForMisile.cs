/*
 * Flies a rigidbody along curving paths toward destPosition at a fixed speed. Each Update picks
 * the side the destination lies on and pushes sideways toward it, or away from it if it sits
 * inside the turning circle. It then rescales velocity to maxVelocity along the body's own
 * horizontal direction. All physics runs in Update scaled by Time.deltaTime, and facingDirection
 * carries from one frame to the next.
 */
using UnityEngine;

public class MovementMotorForMisile : MonoBehaviour
{
    Vector3 movementDirection;
    /// <summary>
    /// This starting value only feeds the first frame's left and right vectors before velocity
    /// replaces it.
    /// </summary>
    Vector3 facingDirection = new Vector3(1, 0, 0);

    Vector3 destPosition;

    public float speed = 15;
    public float snappyness = 1;
    public float turningSmoothing = 0.15f;
    public float turnRate = 1.0f;
    public float maxVelocity = 5;
    public float radiusFactor = 1.6f;

    public static MovementMotorForMisile Create(GameObject target, float speed, float snappyness, float turningSmoothing)
    {
        MovementMotorForMisile mm = target.AddComponent<MovementMotorForMisile>();
        mm.speed = speed;
        mm.snappyness = snappyness;
        mm.turningSmoothing = turningSmoothing;

        return mm;
    }

    void Awake()
    {

	}

	void Start()
	{
        destPosition = transform.position;
	}

    /// <summary>
    /// Flattens to the xz plane and substitutes +z when no horizontal part is left, so Normalize
    /// never gets a zero vector.
    /// </summary>
    private void xzNormalize(ref Vector3 velocity)
    {
        velocity.y = 0;
        if (velocity.x == 0 && velocity.z== 0)
        {
            velocity.z = 1;
        }

        velocity.Normalize();
    }
	
	// Update is called once per frame
    void Update()
    {
        // Built from last frame's facingDirection; facing +z, left is (-1, 0, 0) and right is (1,
        // 0, 0).
        Vector3 left = Vector3.Cross(facingDirection, Vector3.up);
        Vector3 right = Vector3.Cross(facingDirection, Vector3.down);
        // With the defaults, 5 * 1 * 1.6 = 8 units.
        float radius = maxVelocity * turnRate * radiusFactor;

        facingDirection = this.rigidbody.velocity;
        xzNormalize(ref facingDirection);

        if (this.rigidbody.velocity == Vector3.zero)
        {
            // At rest the body slowly turns to face the world origin.
            transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(Vector3.zero - transform.position), 30 * Time.deltaTime);
        }
        else
        {
            transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(rigidbody.velocity), 200 * Time.deltaTime);
        }

        Debug.Log("left : " + left);
        Debug.Log("velocity:" + facingDirection);
        Debug.Log("Dest : " + destPosition);

        Vector3 ac;
        if (isLeft(rigidbody.transform.position, facingDirection, destPosition))
        {
            ac = left;
        }
        else
        {
            ac = right;
        }
        xzNormalize(ref ac);

        // r is the center of the turning circle on the chosen side; a destination inside that
        // circle reverses the push.
        Vector3 r = transform.position + ac * radius;
        float dist = Vector3.Distance(destPosition, r);
        // Example: a destination 3 units to the left is 5 units from a center 8 units to the left,
        // and 5 < 8, so the push flips right and the path swings wide.
        if (dist < radius)
        {
            ac.x = -ac.x;
            ac.z = -ac.z;
        }

        // The push is maxVelocity * turnRate per second, which is 5 with the defaults.
        rigidbody.AddForce(ac * maxVelocity * turnRate * Time.deltaTime, ForceMode.VelocityChange);
        facingDirection = this.rigidbody.velocity;
        xzNormalize(ref facingDirection);

        // Aims for a horizontal velocity of maxVelocity along the current direction; the velocity
        // term also cancels vertical speed, so with snappyness 1 the result is exactly maxVelocity
        // and flat.
        Vector3 deltaVelocity = facingDirection * maxVelocity - rigidbody.velocity;
        rigidbody.AddForce(deltaVelocity * snappyness, ForceMode.VelocityChange);
    }

    void FixedUpdate()
    {
    }

    /// <summary>
    /// Signed angle between the directions after their components along axis are removed.
    /// </summary>
    static float AngleAroundAxis(Vector3 dirA, Vector3 dirB, Vector3 axis)
    {
        dirA = dirA - Vector3.Project(dirA, axis);
        dirB = dirB - Vector3.Project(dirB, axis);

        float angle = Vector3.Angle(dirA, dirB);
        return angle * (Vector3.Dot(axis, Vector3.Cross(dirA, dirB)) < 0 ? -1 : 1);
    }

    public void MoveTo(Vector3 worldPosition)
    {
        destPosition = worldPosition;
    }

    public bool isLeft(Vector3 currentPosition, Vector3 velocity, Vector3 destPosition)
    {
        return isLeftDot(currentPosition, currentPosition + velocity, destPosition);
    }
    public bool isLeftDot(Vector3 currentPosition, Vector3 futurePosition, Vector3 destPosition)
    {
        return 0 < ccw(currentPosition.x, currentPosition.z, futurePosition.x, futurePosition.z, destPosition.x, destPosition.z);
    }
    /// <summary>
    /// Positive means the destination lies left of the velocity line, seen from above with x and z
    /// only.
    /// </summary>
    public float ccw(float xx1, float zz1, float xx2, float zz2, float xx3, float zz3)
    {
        return xx1 * zz2 + xx2 * zz3 + xx3 * zz1 - zz1 * xx2 - zz2 * xx3 - zz3 * xx1;
    }
}

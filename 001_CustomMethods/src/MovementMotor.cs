/*
 * Drives a rigidbody straight toward destPosition. Update derives a direction and turns to face
 * it, and FixedUpdate applies a velocity change toward that direction times speed. With motorType
 * -1 the body settles and turns kinematic near the destination until the next MoveTo.
 */
using UnityEngine;

public class MovementMotor : MonoBehaviour
{
    Vector3 movementDirection;
    Vector3 facingDirection;
    public int motorType;
    /// <summary>
    /// Static, so once any -1 motor reaches its target every instance has its velocity zeroed each
    /// physics step, until a -1 MoveTo clears it.
    /// </summary>
    public static bool stop = false;

    public bool nonUpdate = false;


    Vector3 destPosition;

    public float speed = 15;
    float snappyness = 1;

    public static MovementMotor Create(GameObject target, float speed, float snappyness, int motorType)
    {
        MovementMotor mm = target.AddComponent<MovementMotor>();
        mm.speed = speed;
		mm.snappyness = snappyness;
        mm.motorType = motorType;

        return mm;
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

        movementDirection = destPosition - transform.position;

        // Normalized only beyond one unit, so speed tapers inside that range.
        if (movementDirection.sqrMagnitude > 1)
        {
            movementDirection.Normalize();
        }

        facingDirection = destPosition - transform.position;
        facingDirection.Normalize();
        // y is cleared after normalizing, so the vector can be shorter than 1; the zero check
        // keeps LookRotation from getting a zero vector when the body stands on its destination.
        facingDirection.y = 0;

        if (facingDirection != Vector3.zero)
        {
            transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(facingDirection), 100 * Time.deltaTime);
        }
    }

    void FixedUpdate()
    {
        if (nonUpdate)
        {
            return;
        }

        Vector3 targetVelocity = movementDirection * speed;


        Vector3 deltaVelocity = targetVelocity - rigidbody.velocity;

        if (rigidbody.useGravity)
        {
            // With gravity on, no vertical correction is applied; gravity drives the vertical
            // motion.
            deltaVelocity.y = 0;
        }

		// Within 0.7 units a -1 motor becomes kinematic, so physics no longer moves it.
		if(motorType == -1 && Vector3.Distance(transform.position, destPosition) < 0.7f)
		{
			rigidbody.AddForce(new Vector3(0,0,0), ForceMode.Acceleration);
			rigidbody.isKinematic = true;
			stop = true;
		}
		else if(stop)
		{
			rigidbody.velocity = new Vector3(0, 0, 0);
		}
		else
		{
        	rigidbody.AddForce(deltaVelocity * snappyness, ForceMode.VelocityChange);
		}

    }

    public void MoveTo(Vector3 worldPosition)
    {
        destPosition = worldPosition;
		if(motorType == -1)
		{
			stop = false;
			rigidbody.isKinematic = false;
		}
    }
}

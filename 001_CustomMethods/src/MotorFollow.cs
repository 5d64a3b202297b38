/*
 * Keeps a motor in formation with ShipT9.head: each frame it places destPosition behind and to one
 * side of the head, then runs the shared Motor steering.
 */
using UnityEngine;

public class MotorFollow : Motor
{
	public Motor head;
	public int side;

    float backDistance = 3f;
    float sideDistance = 2.5f;

	public override bool IsHead()
	{
		return false;
	}

    public static MotorFollow Create(GameObject target, int side)
    {
        // Reads ShipT9.head at creation time, and that must already be set, since Update reads
        // head every frame.
        MotorFollow motor = target.AddComponent<MotorFollow>();
        motor.head = ShipT9.head;
        motor.side = side;

        return motor;
    }

    public static MotorFollow Create(GameObject target, float speed, float snappyness, int side)
	{
		MotorFollow motor  = MotorFollow.Create(target, side);
		motor.speed = speed;
		motor.snappyness = snappyness;

		return motor;
	}

    void Update()
    {
        if (nonUpdate)
        {
            return;
        }
        state = head.state;

        Vector3 dest = head.headingDirection;
        // Falls back to its own velocity, and skips steering entirely when both are near zero.
        if (dest.sqrMagnitude < 0.1)
        {
            dest = rigidbody.velocity;
            if (dest.sqrMagnitude < 0.001)
            {
                return;
            }
        }
        dest.Normalize();
        dest *= -1;
        dest *= backDistance;
        // side scales the offset: with the head at the origin facing +z, side 1 gives (-2.5, 0,
        // -3), -1 mirrors it to +2.5, and 0 stays directly behind.
        Vector3 left = Vector3.Cross(dest, Vector3.down);
        left.Normalize();
        left *= sideDistance;
        destPosition = head.rigidbody.transform.position + dest + (left * side);
        HigherUpdate();
    }
}

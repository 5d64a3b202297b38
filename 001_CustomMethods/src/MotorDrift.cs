/*
 * Motor that always acts as head, attached through factories that add the component and optionally
 * set speed and snappyness.
 */
using UnityEngine;

public class MotorDrift : Motor
{
	public override bool IsHead()
	{
		return true;
	}

	public static MotorDrift Create(GameObject target)
	{
		MotorDrift motor = target.AddComponent<MotorDrift>();
		
		return motor;
	}

	public static MotorDrift Create(GameObject target, float speed, float snappyness)
	{
		MotorDrift motor  = MotorDrift.Create(target);
		motor.speed = speed;
		motor.snappyness = snappyness;
		
		return motor;
	}
}

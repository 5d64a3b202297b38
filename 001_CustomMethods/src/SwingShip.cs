/*
 * Rocks a ship around its z axis with a sine wave, with the amplitude shrinking as the ship speeds
 * up. The factor 4 × (1.5 − speed/max) gives 6° at rest and 2° at full speed. A random start phase
 * keeps ships out of step. Nothing happens until SetMotor supplies the motor.
 */
using UnityEngine;

public class SwingShip : MonoBehaviour {
	private Quaternion q;
	private Vector3 v;
	private BoatControl motor;
	private float start;
	public SwingShip() { }

	public void SetMotor (BoatControl control) {
		motor = control;
	}
	
	
	// Use this for initialization
	void Start () {
		start = Random.Range(0.1f, 0.9f);
	}
	
	// Update is called once per frame
	void Update () {
		if(motor == null)
		{
			return;
		}
		q = gameObject.transform.rotation;
		v = q.eulerAngles;
		v.z = Mathf.Sin((start + Time.time)  * 1.5f) * 4f * (1.5f - motor.GetCurrentSpeed() / motor.GetMaxSpeed());
		
		gameObject.transform.rotation = Quaternion.Euler(v.x, v.y, v.z);
	}
}

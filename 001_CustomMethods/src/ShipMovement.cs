/*
 * Each frame, the mouse's offset from the screen center turns the object and sets its speed along
 * its up axis.
 */
using UnityEngine;

public class ShipMovement : MonoBehaviour {

	Vector3 velocity=new Vector3();

	float ShipAcceleration=5.0f;
	float ShipDeceleration=1.5f;
	float ShipRotateSpeed=50.0f;
	void Start () {
	
	}

	void Update () {
		// Gives -1 to 1, e.g. 0.5 at three-quarters width.
		float PosX=(Input.mousePosition.x-(Screen.width*0.5f))/Screen.width*2;
		float PosY=(Input.mousePosition.y-(Screen.height*0.5f))/Screen.height*2;
		Debug.Log("Rotate : "+PosX+" , Throtle : "+PosY);
		transform.RotateAround(transform.forward, PosX * Time.deltaTime);
		velocity = transform.up * (100.0f*PosY);

		transform.position+=velocity* Time.deltaTime;
	}
}

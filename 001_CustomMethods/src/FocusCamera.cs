/*
 * Orbits the camera around target at a fixed distance and pitch. While the left mouse button is
 * held, horizontal mouse movement changes the yaw, and LateUpdate places the camera after other
 * objects have moved.
 */
using UnityEngine;

public class FocusCamera : MonoBehaviour {
	public Transform target; 
	bool mouseDrag = false;
	float distance = 7;
	float xSpeed = 10;
	float x = 17;
	float y = 35;
	
	void Start() {
        Vector3 angles = transform.eulerAngles;
        // Yaw starts from the camera's current heading.
        x = angles.y;
		
		if(rigidbody){
			rigidbody.freezeRotation = true;
		}
    }
	
	void LateUpdate(){
		MoveCamera();
		
	}
	
	void MoveCamera(){
		if (target){
			if(Input.GetMouseButtonDown(0)){
				mouseDrag = true;
			}
			if(Input.GetMouseButtonUp(0)){
				mouseDrag = false;
			}
			if(mouseDrag){
				Debug.Log(Input.GetAxis("Mouse X"));
				x -= Input.GetAxis("Mouse X") * xSpeed;
			}
			
			Quaternion rotation = Quaternion.Euler(y, x, 0f);
			Vector3 position = rotation * new Vector3(0.0f, 0.8f, -distance) + target.position;
			
			transform.rotation = rotation;
			transform.position = position;
			
		}
	}
}

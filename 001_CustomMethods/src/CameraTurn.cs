/*
 * Orbits the camera once around a target while isTurn is set, then stops itself and resets the
 * yaw.
 */
using UnityEngine;

public class CameraTurn : MonoBehaviour 
{
    public Transform target;

    public bool isTurn;

    float ySpeed = 0.0f;

    float x = 0.0f;
    float y = 0.0f;

    float distance = 10.0f;
    float xSpeed = 250.0f;
    float yMinLimit = -20f;
    float yMaxLimit = 80f;

	void Start () 
    {
        var angles = transform.eulerAngles;
        x = angles.y;
        y = angles.x;        

        // Make the rigid body not change rotation
        if (rigidbody)
        {
            rigidbody.freezeRotation = true;
        }
	}
	
	void LateUpdate () 
    {
        if (isTurn == false) return;
        
        if (x < 360)
        {
            // Adds 0.5 * 250 * 0.02 = 2.5 degrees each frame, so a full turn from 0 takes 144
            // frames, whatever the frame time.
            x += 0.5f * (xSpeed * 0.02f);
            // This term is multiplied by zero, so pitch stays at its starting value, clamped to
            // -20..80.
            y -= 0.0f * (ySpeed * 0.02f);
            y = ClampAngle(y, yMinLimit, yMaxLimit);

            Quaternion rotation = Quaternion.Euler(y, x, 0);            

            // Places the camera distance units behind the target and 3 units up, in the rotated
            // frame.
            Vector3 position = rotation * new Vector3(0.0f, 3.0f, -distance) + target.position;

            transform.rotation = rotation;
            transform.position = position;
        }
        else
        {
            isTurn = false;
            x = 0.0f;
        }
	}

    static float ClampAngle(float angle, float min, float max)
    {
        if (angle < -360f)
            angle += 360f;
        if (angle > 360f)
            angle -= 360f;
        return Mathf.Clamp(angle, min, max);
    }
}

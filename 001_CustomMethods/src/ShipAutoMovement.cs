/*
 * Orbits this object around target at a fixed distance and fixed height, one full turn every
 * 1/xSpeed seconds. When focus is set, it also places the main camera 4 units back along world Z.
 */
using UnityEngine;

public class ShipAutoMovement : MonoBehaviour
{
    //for move
    public Transform target;
    public float distance = 20.0f;
    public float xSpeed = 0.1f;
    public float ySpeed = 0.1f;

    private float x;
    private float y;
    
    private Vector3 camOrigin;
    private float elapsedTime;
    public bool focus;

    public void SetFocus(bool tf)
    {
        focus = tf;
    }

    void Start()
    {
        var angles = transform.eulerAngles;
        x = angles.y;
        y = angles.x;

        if (rigidbody)
        {
            rigidbody.freezeRotation = true;
        }
    }

    void LateUpdate()
    {
        elapsedTime += Time.deltaTime;
        
        if (target)
        {
            // The angle is derived from total elapsed time rather than from the previous x. At 0.1
            // that is 36 degrees per second, or one turn every 10 s.
            x = elapsedTime * 360f * xSpeed;
            // With both limits at zero this always yields 0, so the orbit stays level.
            y = ClampAngle(y, 0f, 0f);

            Quaternion rotation = Quaternion.Euler(y, x, 0);

            // The height is fixed at -0.22 instead of following the target's y.
            Vector3 position = rotation * new Vector3(0.0f, 0.0f, -distance) + new Vector3(target.position.x, -0.22f, target.position.z);
            // The model's own rotation uses pitch -90 and a yaw offset of 270, separate from the
            // orbit rotation that places it.
            Quaternion uprightrotation = Quaternion.Euler(-90f, 270f + x, 0);

            transform.rotation = uprightrotation;
            transform.position = position;
            
            if(focus){
            	position = position + new Vector3(0, 0, -4);
            	Camera.main.transform.position = position;
            }
        }
    }

    static float ClampAngle (float angle, float min, float max)
    {
        if (angle < -360)
            angle += 360;
        if (angle > 360)
            angle -= 360;
        return Mathf.Clamp(angle, min, max);
    }
}

using UnityEngine;

/// <summary>
/// Orbits the world origin about Y at 20 degrees per second.
/// </summary>
public class PreCameraScript : MonoBehaviour {
	
    // Use this for initialization
    void Start () {
        
    }
    
    // Update is called once per frame
    void Update () {
        transform.RotateAround(Vector3.zero, Vector3.up, 20 * Time.deltaTime);        
    }
    
    /// <summary>
    /// LookAt runs after Update's rotation, so the camera faces the origin each frame.
    /// </summary>
    void LateUpdate()
    {
        transform.LookAt(Vector3.zero);	
    }
}

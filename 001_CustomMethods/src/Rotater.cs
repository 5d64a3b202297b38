using UnityEngine;

public class Rotater : MonoBehaviour {
    public Vector3 speed;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// Rotates by speed degrees every frame, not per second, so the turn rate depends on the
		// frame rate.
		transform.Rotate(new Vector3(speed.x, speed.y, speed.z));
	}
}

using UnityEngine;

public class Buoyancy : MonoBehaviour 
{
	public GameObject[] buoyancyPoints;
	
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
        Vector3 pos = transform.position;

        // Offset is added each frame, so bob size depends on frame rate.
        pos.y += Mathf.Sin(Time.time) * 0.001f;

        transform.position = pos;
	}
	
	void FixedUpdate()
	{
	}
}

/*
 * Flies this camera along a path, then blends it into the main camera and destroys it. Play labels
 * the stage-name object, snaps to the first position and look point and starts running; Update
 * moves between consecutive destinations over times[index] seconds while LateUpdate slerps the
 * rotation toward lookAts[index]. After the last leg, or on Fin, finalize blends position, field
 * of view and rotation toward mainCam and destroys the object once flyingTime reaches 1; OnDestroy
 * then hides the stage name.
 */
using UnityEngine;
using System.Collections.Generic;

public class StageCam : MonoBehaviour {
	// transforms
	Camera cam ;										// cam this obj
	public Camera mainCam ; 							// main cam
	public GameObject stageName; 						// stage

    public List<Vector3> destinations;	           // cam positions      
    public List<Vector3> lookAts;						// look points

    public List<float> times;							// delay time

	private float flyingTime = 0;
	/// <summary>
	/// Starts at 1 because each leg runs from destinations[index-1] to destinations[index]; lookAts
	/// and times must have as many entries as destinations, and there must be at least two
	/// destinations.
	/// </summary>
	private int index = 1;	// current position of camera : 0 ~ positions.Count -1
	
	private bool running = false;
	private bool finalize = false;

    void Awake()
    {
        // Replaces any lists set in the Inspector, so entries must be added in code before Play.
        destinations = new List<Vector3>();
        lookAts = new List<Vector3>();
        times = new List<float>();
    }
	// Use this for initialization
	void Start () {
		cam = gameObject.GetComponent<Camera>();
	}
	
	public float TotalTime()
	{
		float total = 0;
		foreach( float time in times )
		{
			total += time;
		}
		return total;
	}
	
	// Update is called once per frame
	void LateUpdate () {
		if(finalize)
		{
			transform.rotation = Quaternion.Lerp(
				transform.rotation ,
				mainCam.transform.rotation,
				flyingTime / 2);
			if(flyingTime >= 1)
			{
				Destroy(gameObject); 
			}
		}
		
		if(!running)
			return;
		Quaternion newRotation = Quaternion.LookRotation( lookAts[index] - transform.position );
		transform.rotation = Quaternion.Slerp(
			transform.rotation, 
			newRotation, 
			Time.deltaTime * 3.0f);
	}
	
	void OnDestroy()
	{
		if(stageName)
			stageName.SetActive(false);
	}
	
	public void Play(string name)
	{
		running = true;
		stageName.transform.Find("Label").GetComponent<UILabel>().text = name;
		transform.position = destinations[0];
		transform.LookAt(lookAts[0]);
	}
	
	public void Fin(){
		flyingTime = 0;
		running = false;
		finalize = true;
	}
	
	void Update () {
		if(finalize)
		{
			flyingTime += Time.deltaTime;
			// Lerping from the current position each frame closes a growing share of the gap: at
			// flyingTime 0.5 each frame moves a quarter of the remaining distance.
			cam.transform.position = Vector3.Lerp(transform.position , mainCam.transform.position , flyingTime / 2);
			cam.fieldOfView = Mathf.Lerp(cam.fieldOfView , mainCam.fieldOfView, flyingTime / 2);
		}
		
		if(!running)
			return;
		
		flyingTime += Time.deltaTime;
		// Example: with times[1] = 2 and flyingTime 1, the camera sits halfway between
		// destinations[0] and destinations[1].
		cam.transform.position = Vector3.Lerp( destinations[index-1] , destinations[index] , flyingTime/times[index] );
		
		if(flyingTime >= times[index]){
			index += 1;
			flyingTime = 0;
			// After the last leg, finalize starts with flyingTime already reset to 0.
			if(index >= destinations.Count)
			{
				finalize = true;
				running = false;
			}
		}
	}
}

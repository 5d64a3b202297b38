/*
 * An on-screen View button enables one camera and disables the other three, then advances the
 * index through 1, 2, 3, 0 and back to 1.
 */
using UnityEngine;

public class ShipShowBoxContoller : MonoBehaviour {
	
	public Camera[] cameras ; 
	int cameraIndex = 1 ; 
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnGUI()
	{
		
		if( GUI.Button(new Rect(30,800, 100, 50), "View" ) )
		{
			TurnOnCamera(cameraIndex);
			Debug.Log(cameraIndex);
			if( cameraIndex == 3)
				cameraIndex = 0 ;
			else
				cameraIndex++ ;
		}
	}
	
	
	void TurnOnCamera( int index )
	{
		cameras[index].enabled = true ;  
		Debug.Log(index) ; 
		
		for( int i = 0; i < 4; i++)
		{
			// The loop reaches four cameras, so the array needs at least four.
			if(i != cameraIndex )
				cameras[i].enabled = false ; 
		}
	}
}

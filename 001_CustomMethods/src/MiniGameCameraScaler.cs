/*
 * Copies the viewport rect of the object named "GUI Camera", shrinks and repositions it, and
 * applies it to this object's own camera once at start; without that object nothing changes.
 */
using UnityEngine;

public class MiniGameCameraScaler : MonoBehaviour {
	
	private Camera camera;
	// Use this for initialization
	void Start () {
		
		GameObject guiCameraObject = GameObject.Find("GUI Camera");
		camera = guiCameraObject != null ? guiCameraObject.camera : null;
		
		if(camera == null)
			return;
		
		
		Camera otherCamera = GetComponent<Camera>();
		
		
		if(camera!=null)
		{	
			
			Rect rect = camera.rect;
			
			rect.width = rect.width * 0.8f;
			rect.height = rect.height * 0.68f;
			// Example: a full-screen rect of 1×1 becomes 0.8×0.68, giving x = 0.1 and y = (1 -
			// 0.68) / 2 × 0.75 = 0.12, so the view is centred horizontally and sits below vertical
			// centre.
			rect.x = (1-rect.width)/2;
			rect.y = (1-rect.height)/2 * 0.75f;
			
			Debug.Log("(1-rect.height)/2" + "  " + (1-rect.height)/2);
			
			otherCamera.rect = rect;
			
			
		}
		
	}
}

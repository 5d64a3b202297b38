/*
 * Shows the frame rate on an NGUI label, averaging per-frame rates over each updateInterval
 * seconds. Start also caps the target at 60 frames per second and disables the component when no
 * label is set.
 */
using UnityEngine;

/**
 * HUD로 FPS를 체크하는 Class.
 */
public class NGUIHUDFPS : MonoBehaviour
{
	//현재의 Frame값을 표시할 LabelText
	public UILabel labelText;
	float accum = 0;
	int frames = 0;
	float timeleft;
	public float updateInterval = 0.5f;
	
	void Start ()
	{
		Application.targetFrameRate = 60;
		
		if (!labelText) {
			Debug.Log ("UtilityFramesPerSecond needs a GUIText component!");
			enabled = false;
			return;
		}
		
		timeleft = updateInterval;
	}
	
	void Update ()
	{
		timeleft -= Time.deltaTime;
		// Each frame adds timeScale / deltaTime, so frames of 0.02 s at time scale 1 add 50 each
		// and average 50; a time scale of 0 shows 0.
		accum += Time.timeScale / Time.deltaTime;
		++frames;
		
		if (timeleft <= 0.0) {
			float fps = accum / frames;
			
			string sFPS = System.String.Format ("{0:F2} FPS", fps);
			labelText.text = sFPS;
			// Resetting all three values starts a fresh averaging window.
			timeleft = updateInterval;
			accum = 0.0f;
			frames = 0;
		}
	}
}

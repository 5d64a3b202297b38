using UnityEngine;

public class ColorAnimator : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () 
	{	
		// Red channel cycles 0..255 with frame count, wrapping every 256 frames.
		Color32 color = new Color32((byte)(Time.frameCount % 256), 255, 255, 255);

		Debug.Log (color);
		gameObject.renderer.material.color = color;
	}
}

/*
 * Animates a loading screen each frame: the child LoadingGlow pulses its alpha and the child
 * Indicator spins.
 */
using UnityEngine;

public class LoadingController : MonoBehaviour {

	private Sprite loadingGlow;
	private GameObject indicator;
	private float glowSpeed = 2.00f;
	private float glowScale = 0.40f;
	private float indicatorSpeed = 0.50f;
	
	// Use this for initialization
	void Awake () 
	{
		loadingGlow	= gameObject.transform.FindChild("LoadingGlow").GetComponent<Sprite>();
		indicator	= gameObject.transform.FindChild("Indicator").gameObject;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(loadingGlow != null)
		{
			Color glowColor		= loadingGlow.renderer.material.color;
			// Alpha follows sin(time × 2) × 0.4, so it ranges from -0.4 to 0.4 with a period of
			// about 3.14 s; at 0.785 s it peaks at 0.4.
			float color_for_img	= Mathf.Sin(Time.time * glowSpeed) * glowScale;
			glowColor.a 		= color_for_img;
			
			loadingGlow.renderer.material.SetColor("_Color", glowColor);
		}
		
		if(indicator != null)
		{
			var tempRotation     = indicator.transform.rotation;
			// Turns 0.5 degrees per frame, so the speed depends on frame rate: 30 degrees per
			// second at 60 fps.
			tempRotation.eulerAngles -= new Vector3( 0, 0, indicatorSpeed );
			indicator.transform.rotation = tempRotation;
		}
	}
}

/*
 * Grows the popup horizontally from 0.1 to full width after showing its text. time advances five
 * units per second, so the growth takes about 0.2 seconds and stops once scale.x reaches 1.
 */
using UnityEngine;

public class LinePopup : MonoBehaviour {
	
	public string text = string.Empty;
	public GameObject display;
	public UILabel label;
	public UISprite icon;
	
	float speed = 5f;
	
	float time;

	// Use this for initialization
	void Start () {
		label.text = text;
		
		Vector3 scale = gameObject.transform.localScale;
		scale.x = 0.1f;
		gameObject.transform.localScale = scale;
	}
	
	// Update is called once per frame
	void Update () {
		
		Vector3 scale = gameObject.transform.localScale;
		if(scale.x < 1)
		{
			scale.x = Mathf.Lerp(0.1f, 1f, time);
			gameObject.transform.localScale = scale;
		}
		
		time += Time.deltaTime * speed;
	}
}

/*
 * Opens the reveal scene by fading the camera in from black. Over two seconds, the shining ship
 * and effect fade out while the card effect fades in.
 */
using UnityEngine;

public class GatchaSlotController : MonoBehaviour {
	public float fadeTime = 0.2f;
	public GameObject shiningEffect;
	public GameObject shiningShip;
	public GameObject cardEffect;
	public GameObject normalShip;
	// Use this for initialization
	void Start () {
		iTween.CameraFadeAdd();
		iTween.CameraFadeFrom(1, 0.5f);
		iTween.FadeTo(shiningShip, iTween.Hash("alpha" ,0, "time" , 2, "easeType" , iTween.EaseType.easeInCubic ));
		iTween.FadeTo(shiningEffect, iTween.Hash("alpha" ,0, "time" , 2, "easeType" , iTween.EaseType.easeInCubic ));
		iTween.FadeTo(cardEffect, iTween.Hash("alpha" ,1, "time" , 2, "easeType" , iTween.EaseType.easeInCubic ));
	}
	
	// Update is called once per frame
	void Update () {
		// Spins at 5 degrees per second, wrapping back to 0 every 72 seconds.
		shiningEffect.transform.rotation = Quaternion.AngleAxis(Time.time % 72f * 5, Vector3.back);
	}
}

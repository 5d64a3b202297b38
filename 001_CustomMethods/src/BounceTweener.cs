/*
 * Hides the sprite, waits delay seconds and shows it again. It then loops forever, snapping the
 * object to y -80 and bouncing it down to y -95 over 0.9 seconds, with a 1.1-second cycle that
 * leaves about 0.2 seconds of rest.
 */
using UnityEngine;
using System.Collections;

public class BounceTweener : MonoBehaviour {
	
	public float delay = 1.5f;		
	void Start() {
		
		gameObject.GetComponent<Sprite>().Hide(true);
		StartCoroutine(Bounce());
	}
	
	IEnumerator Bounce( ) 
	{
		yield return new WaitForSeconds(delay);
		
		gameObject.GetComponent<Sprite>().Hide(false);
		
		while(true)
		{
			gameObject.transform.localPosition = new Vector3(250, -80, -1);
			
			iTween.MoveTo(gameObject, iTween.Hash(
				"time"   ,0.9f,
				"islocal",true,
				"position"   ,new Vector3(250, -95, -1),
				"easetype","easeOutBounce"
				));
			
			yield return new WaitForSeconds(1.1f);
		}
	}
}

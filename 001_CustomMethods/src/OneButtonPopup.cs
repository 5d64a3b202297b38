/*
 * Slides a one-button message panel in from the left and out again, and runs an OK callback once
 * per press. Show and Hide resize input colliders on the panel and on every camera not tagged
 * NGUICamera: full 640 by 960 boxes while shown, zero-sized boxes once hidden.
 */
using UnityEngine;
using System;

public class OneButtonPopup : MonoBehaviour {

	public event Action OKFunction = null;
	public UILabel label;
	BoxCollider box;

	void Awake ()
	{
		gameObject.transform.localPosition = new Vector3 (-1000f ,gameObject.transform.position.y ,-30f); 
		gameObject.transform.localScale = new Vector3 (1,1,1);
	}

	public void Show(string content)
	{
					// Restarting from x -1000 makes every slide-in start from the same place,
					// since Hide only moves the panel to -640.
					Vector3 vec = gameObject.transform.localPosition;
					vec.x = -1000f;
					gameObject.transform.localPosition = vec;
					label.text = content;
					iTween.MoveTo(gameObject, iTween.Hash ("x",0, "time",0.5f, "isLocal", true));

					// Setting Box Collider
					if (box == null) {
						// The panel's own collider is added on the first Show and reused
						// afterwards.
						box = gameObject.AddComponent<BoxCollider> ();
					} else {
						box = gameObject.GetComponent<BoxCollider> ();
					}

					box.size = new Vector3 (640, 960, 1);
					box.center = new Vector3 (0, 0, 1);

					foreach (Camera cam in Camera.allCameras) {
							if (cam.CompareTag ("NGUICamera")) {
									continue;
							}

							BoxCollider b = cam.gameObject.GetComponent<BoxCollider> ();

							if (b == null) {
									b = cam.gameObject.AddComponent<BoxCollider> ();
							}


							b.center = cam.transform.forward;
							b.size = new Vector3 (640, 960, 1);
					}
	}

	public void Hide()
	{
					iTween.MoveTo(gameObject,iTween.Hash("x",-640,"time",0.5f, "isLocal", true));
					// Hide assumes Show ran first, because box is only created there.
					box.size = new Vector3 (0, 0, 0);

					foreach (Camera cam in Camera.allCameras) {
							if (cam.CompareTag ("NGUICamera")) {
									continue;
							}
								
							BoxCollider b = cam.gameObject.GetComponent<BoxCollider> ();
							
							if (b == null) {
								continue;
							}
							
							b.size = new Vector3 (0, 0, 0);
					}
	}
	
	public void OKAction()
	{
		Hide ();
		// The callback runs after Hide starts; End clears it before the call, so a second press
		// only runs a handler added since.
		Action ok = OKFunction;
		End ();
		if (ok != null) {
			ok();
		}
	}
	
	public void End()
	{
		OKFunction = null;
	}
}

/*
 * Slides a two-button confirm panel in from the left, runs the OK or Cancel callback, then slides
 * the panel out and destroys it. While the panel is shown, a 640 by 960 collider sits on the panel
 * and on every camera not tagged NGUICamera; Hide shrinks them all to zero.
 */
using UnityEngine;
using System;

public class TwoButtonPopup : MonoBehaviour {

	public Action OKFunction = null;
	public Action CancelFunction = null;

	public UILabel label;

	BoxCollider box;

	void Awake ()
	{
					gameObject.transform.localPosition = new Vector3 (-1000f ,gameObject.transform.localPosition.y ,-30f); 
					gameObject.transform.localScale = new Vector3 (1,1,1);
	}

	// Update is called once per frame
	void Update () {
	}

	public void Show(string content)
	{
					// Each Show restarts the slide from x -1000, while Hide only moves the panel
					// to -640.
					Vector3 vec = gameObject.transform.localPosition;
					vec.x = -1000f;
					gameObject.transform.localPosition = vec;
					label.text = content;
					iTween.MoveTo(gameObject, iTween.Hash ("x",0, "time",0.5f, "isLocal", true));

					// Setting Box Collider
					if (box == null) {
							box = gameObject.AddComponent<BoxCollider> ();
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
					box.size = new Vector3 (0, 0, 0);

					foreach (Camera cam in Camera.allCameras) {
							if (cam.CompareTag ("NGUICamera")) {
									continue;
							}
							
							cam.gameObject.GetComponent<BoxCollider> ().size = new Vector3 (0, 0, 0);
					}
	}

	public void OKAction()
	{
		Hide ();
		// The callback runs before End, which clears both callbacks and so drops any handler set
		// inside it.
		if (OKFunction != null) {
			OKFunction();
		}
		End ();
	}

	public void CancelAction()
	{
		Hide ();
		if (CancelFunction != null) {
						CancelFunction ();
				}
		End ();
	}

	public void End()
	{
		OKFunction = null;
		CancelFunction = null;
		
		if (gameObject != null) {
			// The 0.3 second delay lets part of the 0.5 second slide-out play before the object
			// goes, so each popup is used only once.
			Destroy (gameObject, 0.3f);	
		}
	}
}

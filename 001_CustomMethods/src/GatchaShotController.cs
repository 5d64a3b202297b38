/*
 * Drives a slingshot-style launch scene. Pressing picks the left, middle or right cannon by screen
 * third, dragging down pulls that cannon down, and releasing past a threshold springs it back and
 * drops a bomb along a named iTween path. When the bomb lands it is hidden, an explosion plays,
 * the island spins away and the camera starts zooming in. The end of the explosion animation loads
 * the next scene and fades the camera out. The iTween oncomplete callbacks name methods of this
 * object as strings, so BombComplete, CameraIn and CameraFadeOutComplete must keep their names.
 */
using UnityEngine;
using Fenvilin.Paging;
public class GatchaShotController : MonoBehaviour {
	public float shotTime = 0.2f;
	public float canceledShotTime = 0.1f;
	/// <summary>
	/// Largest downward pull of the cannon in local units, compared one to one against pointer
	/// pixels.
	/// </summary>
	public float maxOfStretch = 100f;
	/// <summary>
	/// Minimum downward drag, in pixels, for a release to fire rather than cancel.
	/// </summary>
	public float thresholdOfStretch = 10f;
	public float fallTime = 1f;
	public GameObject middleCannon;
	public GameObject leftCannon;
	public GameObject rightCannon;
	public GameObject island;
	public GameObject cam;
	public GameObject middleBoom;
	public GameObject leftBoom;
	public GameObject rightBoom;
	public GameObject bomb;
	public GameObject explosion;
	public GameObject camera;
	string bombPathType = "BombFall";
	string nextScene = "GatchaSelect";
	Vector3 startingMousePosition = new Vector3(0,0,0);
	Vector3 currentMousePosition = new Vector3(0,0,0);
	Vector3 middleCannonOrigin = new Vector3(0,-200,0);
	Vector3 leftCannonOrigin = new Vector3(0,-200,0);
	Vector3 rightCannonOrigin = new Vector3(0,-200,0);
	Vector3 cannonOrigin = new Vector3(0,-200,0);
	Vector3 currentcannonPosition = new Vector3(0,-200,0);
	Vector3 startingcannonPosition = new Vector3(0,-300,0);
	GameObject cannon;
	GameObject boom;
	// Use this for initialization
	void Start () {
		bombDone = false;
		middleCannonOrigin = middleCannon.transform.localPosition;
		rightCannonOrigin= rightCannon.transform.localPosition;
		leftCannonOrigin = leftCannon.transform.localPosition;
	}
	bool bombDone;
	/// <summary>
	/// Once CameraIn sets bombDone, the orthographic size shrinks by one every frame, so the zoom
	/// speed follows the frame rate.
	/// </summary>
	void LateUpdate(){
		if(bombDone){
			Camera camera = this.camera.GetComponent<Camera>();
			camera.orthographicSize--;	
		}
	}
	void HideBomb () {
		bomb.GetComponent<PackedSprite>().Hide(true);
		iTween.MoveTo ( bomb,iTween.Hash("x",241.2594,"y",537.6622,"time",0.2));
	}
	void Explose () {
		PackedSprite eff = explosion.GetComponent<PackedSprite>();
		eff.Hide(false);
		eff.PlayAnim(0);
		eff.SetAnimCompleteDelegate(ExplosionComplete);
	}
	void CameraFadeOut () {
		iTween.CameraFadeAdd();
		iTween.CameraFadeTo(iTween.Hash("amount",1, "time",0.4f, "onCompleteTarget" , this.gameObject, "oncomplete" , "CameraFadeOutComplete") );
	}
	void ChangeScene () {
		LoadingManager.LoadScene(LoadingManager.LoadType.UI, nextScene);
	}
	void FarAwayIsland () {
		iTween.RotateBy(island,iTween.Hash("z", 300, "time", 10,"easeType",iTween.EaseType.easeInQuad));
		iTween.MoveTo (island, iTween.Hash("position",new Vector3(4000, 2500, 0) , "time", 10,"easeType",iTween.EaseType.linear));
	}
	void CameraIn () {
		bombDone = true;
	}
	/// <summary>
	/// CameraIn runs when the 0.5 s move started here completes.
	/// </summary>
	void BombComplete () {
		HideBomb ();
		Explose ();
		FarAwayIsland ();
		iTween.MoveTo(bomb,iTween.Hash("x",241.2594,"y",537.6622,"time",0.5f, "onCompleteTarget" , this.gameObject, "oncomplete" , "CameraIn"));
	}
	void ExplosionComplete (SpriteBase sprite) {
		ChangeScene ();
		CameraFadeOut ();
	}
	void CameraFadeOutComplete () {
	}
	// Update is called once per frame
	void Update () {
		if(CheckClickStarts ()) {
			// Screen thirds choose the cannon: on a 960-pixel-wide screen, a press at x below 320
			// picks left, above 640 picks right, and anything else picks middle.
			if(startingMousePosition.x < Screen.width/3) {
				cannon = leftCannon;
				cannonOrigin = leftCannonOrigin;
				boom = leftBoom;
			}
			else if(startingMousePosition.x > Screen.width *2 /3){
				cannon = rightCannon;
				cannonOrigin = rightCannonOrigin;
				boom = rightBoom;
			}else {
				cannon = middleCannon;
				cannonOrigin = middleCannonOrigin;
				boom = middleBoom;
			}
		}
		if(CheckClickInMiddle ()) {
				// Only downward drags move the cannon, and the offset is clamped, so a 150-pixel
				// drag with maxOfStretch 100 lowers it by 100. Dragging upward keeps the last
				// position.
				if(currentMousePosition.y <= startingMousePosition.y) {
					float tempY = currentMousePosition.y-startingMousePosition.y;
					if(tempY < -1 * maxOfStretch) {
						tempY = -1 * maxOfStretch;
					}
					currentcannonPosition = cannonOrigin;
					currentcannonPosition.y += tempY;
				}
					
			cannon.transform.localPosition = currentcannonPosition;
		}
		if(CheckClickEnds ()) {
			float diffY = currentMousePosition.y - startingMousePosition.y;
			// With a threshold of 10, a release only 5 pixels below the start just springs the
			// cannon back in canceledShotTime.
			if (diffY < -1*thresholdOfStretch) {
				iTween.MoveTo (cannon,iTween.Hash("x", cannonOrigin.x, "y", cannonOrigin.y,"time",shotTime,"easeType","spring"));
				iTween.ShakePosition(cam, new Vector3(3,7,0), 0.6f);
				PackedSprite boomed = boom.GetComponent<PackedSprite>();
				if(boomed != null) {
					boomed.PlayAnim(0);
				}
				bomb.GetComponent<PackedSprite>().Hide(false);
				iTween.MoveTo (bomb, iTween.Hash("path",iTweenPath.GetPath(bombPathType) ,"time", fallTime,"easeType",iTween.EaseType.easeInCubic, "onCompleteTarget" , this.gameObject, "oncomplete" , "BombComplete"));
			}else {
				iTween.MoveTo (cannon,iTween.Hash("x", cannonOrigin.x, "y", cannonOrigin.y,"time",canceledShotTime,"easeType","spring"));
			}
		}
	}
	/// <summary>
	/// Mouse input is checked before touch. A touch also seeds currentMousePosition, so a tap
	/// without movement has zero drag.
	/// </summary>
	private bool CheckClickStarts () {
		if(Input.GetMouseButtonDown(0)){
			startingMousePosition = Input.mousePosition;
			return true;
		} if(Input.touchCount > 0 ) {
			Touch theTouch = Input.GetTouch(0);
            if(theTouch.phase == TouchPhase.Began) {
				startingMousePosition = theTouch.position;
				currentMousePosition = theTouch.position;
				return true;
			}
		}
		return false;
	}
	private bool CheckClickInMiddle () {
		if(Input.GetMouseButton(0)){
			currentMousePosition = Input.mousePosition;
			return true;
		}
		if(Input.touchCount > 0 ){
			Touch	theTouch = Input.GetTouch(0);
            if(theTouch.phase == TouchPhase.Moved) {
				currentMousePosition = theTouch.position;
				return true;
			}
		}
		return false;
	}
	private bool CheckClickEnds () {
		if(Input.GetMouseButtonUp(0)){
			return true;
		}
		if(Input.touchCount > 0 ) {
			Touch	theTouch = Input.GetTouch(0);
            if(theTouch.phase == TouchPhase.Ended) {
				return true;
			}
		}
		return false;
	}
}

/*
 * Moves the main camera toward a target object and back. ZoomIn and ZoomInOut record the page's
 * origin from DockData, the camera's current position and the target; LateUpdate then lerps toward
 * target plus offset, with time rising by zoomSpeed per second. ZoomIn ends by calling
 * OnCompleteZoomIn on the DockController of the object set through SetDockMain; ZoomInOut calls
 * its delegate with "zoomin" once, waits stopTime seconds, then starts the return leg. The return
 * leg lerps from the origin toward the target as time falls to zero, snaps to the origin, reports
 * "zoomout" in ZoomInOut mode and resets the zoom state in Dispose.
 */
using UnityEngine;
using System;

public class ZoomCamera : MonoBehaviour {
	private GameObject dockMain;
	
	public Vector3 target;
	
	Vector3 currentPosition;
	Vector3 originPosition;
	
	Vector3 offset;
	
	int currentPage;
	
	Transform transCamera;
	Vector3 position;
	float time;
	bool isCameraMoveBack;
	bool isCameraMove;
	
	Vector3 basicOffset = new Vector3(-9.05580f, 9.91447f, 7.764255f);
	Vector3 updateOffeset = new Vector3(-7.57376f, 9.365771f, 6.798862f);
	
	float zoomSpeed = 9f;
	float stopTime;
	
	bool zoomInOut;
	
	bool zoomDel = true;
	Action<string> zoomInOutDelegate;
	
	// Use this for initialization
	void Start () {
		transCamera = Camera.mainCamera.transform;
		
		originPosition = DockData.GetCameraPosition(currentPage);
		
		currentPosition = originPosition;
	}
	
	void LateUpdate () {
		if(isCameraMove) {
			if(time < 1) {
				// Example: at zoomSpeed 9, time goes from 0 to 1 in about 0.11 s.
				position = Vector3.Lerp(currentPosition, offset + target, time);
				transCamera.position = position;
				time += Time.deltaTime * zoomSpeed;
			} else {
				transCamera.position = offset + target;
				currentPosition = transCamera.position;
				
				if(zoomInOut) {
					// 한번만 딜리게이트 호출
					if(zoomDel) {
						zoomInOutDelegate("zoomin");
						// Dispose sets this back to true at the end of the return leg.
						zoomDel = false;
					}
					
					if(stopTime > 0) {
						stopTime -= Time.deltaTime;
					} else {
						isCameraMove = false;
						MoveBack();
					}
				} else {
					isCameraMove = false;
					dockMain.GetComponent<DockController>().OnCompleteZoomIn();
				}
			}
		}
		
		if(isCameraMoveBack) {
			if(time > 0) {
				// After a completed forward leg, time starts at or above 1 and counts down to 0.
				position = Vector3.Lerp(originPosition, offset + target, time);
				transCamera.position = position;
				time -= Time.deltaTime * zoomSpeed;
			} else {
				transCamera.position = originPosition;
				currentPosition = transCamera.position;
				
				if(zoomInOut) {
					zoomInOutDelegate("zoomout");
				}
				
				isCameraMoveBack = false;
				
				Dispose();
			}
		}
	}
	
	public void SetDockMain(GameObject go) {
		this.dockMain = go;
	}
	
	void Move() {
		isCameraMove = true;
	}
	
	void MoveBack() {
		isCameraMoveBack = true;
	}
	
	// 줌 아웃
	public void ZoomOut() {
		MoveBack();
	}
	
	// 줌 인
	public void ZoomIn(GameObject go, int currentPage) {
		zoomSpeed = 7f;
		offset = basicOffset;
		StartZoom(go, currentPage);
	}
	
	// 줌 인 아웃
	public void ZoomInOut(GameObject go, int currentPage, float stopTime, Action<string> del) {
		// 줌인할때랑 다른 값이여야 한다.
		zoomSpeed = 5f;
		 
		zoomInOut = true;

		offset = updateOffeset;
		StartZoom(go, currentPage);
		
		// LateUpdate reads these only after StartZoom has returned, so they are set before the
		// movement uses them.
		this.stopTime = stopTime;
		zoomInOutDelegate = del;
	}
	
	void StartZoom(GameObject go, int currentPage) {
		this.currentPage = currentPage;
		originPosition = DockData.GetCameraPosition(currentPage);
		currentPosition = transCamera.position;
		time = 0;
		
		target = go.transform.position;
		
		Move();
	}
	
	void Dispose() {
		zoomInOut = false;
		zoomDel = true;
		stopTime = 0;
		
		zoomInOutDelegate = null;
	}
}

using UnityEngine;

/// <summary>
/// This isn't necessarily the best approach, but it does work.
/// The idea is that this script will help determine the needed
/// orthographic size of the camera in order to match the scale of the
/// dimensions of the root in the scene.
///
/// Based on StackOverflow code:
/// http://stackoverflow.com/questions/4497890/how-can-i-figure-out-the-resolution-of-an-orthographic-unity-camera
///
/// Additional calculations are made to take things such as shrinking
/// the window or changing modes in Unity into account.
/// The end result is a rect on the screen that exactly matches the
/// dimensions of the root, yet the objects managed by this script can
/// be positioned on top of game world objects.
/// </summary>

[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
[ExecuteInEditMode]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;

	Camera mCam;

	void Start ()
	{
		mCam = camera;
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);
			// The rect is in normalized viewport units, and screen y grows upward, so the
			// bottom-right marker gives the rect's bottom edge. For example, tl (100,500) and br
			// (300,200) on a 1000x1000 screen give x 0.1, y 0.2, width 0.2, height 0.3.
			Rect rect = new Rect(tl.x / Screen.width, br.y / Screen.height, (br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);
			// Orthographic size scales with the rect's height fraction, so the content keeps one
			// scale. fullSize is the size when the rect spans the full screen height.
			float hs = fullSize * rect.height;

			// Values are written only when they change, which avoids reassigning them every frame.
			if (rect != mCam.rect)
			{
				mCam.rect = rect;
			}

			if (mCam.orthographicSize != hs)
			{
				mCam.orthographicSize = hs;
			}
		}
	}
}

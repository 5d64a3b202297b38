/*
 * Fits the camera's viewport to a 640:960 aspect ratio. On a screen that is relatively taller it
 * adds bars above and below, and on one that is wider it adds bars at the sides. A solid black
 * background camera is created once to fill those bars. Screens of exactly 640x1136 are left
 * untouched.
 */
using UnityEngine;

public class CameraScaler : MonoBehaviour
{
    public Camera gameCamera; // game camera object

	static float TargetAspect = (640f / 960f); // target ratio

    // Use this for initialization
    void Start()
    {
		if (Screen.width == 640 && Screen.height == 1136)
		{
			// 기준
		}
		else
		{
			float currentAspect = (float) Screen.width / (float) Screen.height;
			// Below 1 the screen is narrower than the target, e.g. 720x1440 gives 0.5/0.667 =
			// 0.75, so the height becomes 0.75 and y becomes 0.125.
			float scaleHeight = currentAspect / TargetAspect;	
			
			Camera mainCamera = gameObject.GetComponent<Camera>();

			if (scaleHeight < 1.0f)
			{
				Rect rect = mainCamera.rect;
				
				rect.width = 1.0f;
				rect.height = scaleHeight;
				rect.x = 0;
				rect.y = (1.0f - scaleHeight) / 2.0f;
				
				mainCamera.rect = rect;
			}
			else // add pillarbox
			{
				// E.g. 768x1024 gives 0.75/0.667 = 1.125, so the width becomes 0.889 and x becomes
				// 0.056, centring the view.
				float scaleWidth = 1.0f / scaleHeight;
				
				Rect rect = mainCamera.rect;
				
				rect.width = scaleWidth;
				rect.height = 1.0f;
				rect.x = (1.0f - scaleWidth) / 2.0f;
				rect.y = 0;
				
				mainCamera.rect = rect;
			}
			
			if (currentAspect != TargetAspect)
			{
				GameObject backgroundGameObject = GameObject.Find("ScalerBGCamera");
				
				if (backgroundGameObject == null)
				{
					backgroundGameObject = new GameObject("ScalerBGCamera");
					Camera backgroundCamera = backgroundGameObject.AddComponent<Camera>();
					backgroundCamera.clearFlags = CameraClearFlags.SolidColor;
					backgroundCamera.backgroundColor = new Color(0f, 0f, 0f, 1f);
					// An empty culling mask and a depth of -1000 make this camera draw only black
					// first, behind every other camera.
					backgroundCamera.cullingMask = 0;
					backgroundCamera.depth = -1000f;
				}
			}
			
			if (gameCamera != null)
			{
				gameCamera.gameObject.SetActiveRecursively(true);
			}
		}
	}
}

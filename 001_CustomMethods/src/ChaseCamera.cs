/*
 * Keeps a camera at a fixed offset and angle from a target. The offset and angle are picked by a
 * view mode. Create attaches the component to the camera, stores it in a static field and snaps
 * the camera to the Default view. Changing the view resets a timer, and LateUpdate then eases the
 * camera toward the new pose until the timer reaches the mode's duration. After that it holds the
 * pose exactly. A shake pauses the following, and when it ends the timer restarts so the camera
 * eases back. Zoom narrows the field of view each frame until it reaches 15.
 */
using UnityEngine;

public class ChaseCamera : MonoBehaviour 
{
	public enum ChaseCameraMode
	{
		Default,
		Bird,
		Bird2,
        Bird3,
        Bird4,
        Top,
        BOSS
	};
	
	/// <summary>
	/// Holds the component made by the latest Create call, replacing any earlier one.
	/// </summary>
	public static ChaseCamera chaseCam;
	
	public ChaseCameraMode viewMode;
		
	public Camera cam;
	public GameObject target;
	public bool zoom = false;
	
	/// <summary>
	/// Indexed by (int)viewMode, so the entries must stay in the same order and number as the enum
	/// members; the same rule applies to the rotations below.
	/// </summary>
	private Vector3[] cameraViewPositions = {
		new Vector3( -11, 30,  -28 ), 
        new Vector3(-13, 33, -30),
		new Vector3( -13, 21,  -30 ),                                   
        new Vector3(-6, 12, -13),
		new Vector3( -10, 12,  -21 ),
        new Vector3(0, 150, 0),        
        new Vector3( -11, 30,  -28 ),
	};
	
	private Quaternion[] cameraViewRotations = {
		( Quaternion.Euler( 45, 20, 0) ),
        (Quaternion.Euler(45, 25, 0)),
        (Quaternion.Euler(30, 25, 0)),
        (Quaternion.Euler(30, 25, 0)),
		(Quaternion.Euler( 30, 25, 0 )),
        (Quaternion.Euler(90, 0, 0)),                
		(Quaternion.Euler( 45, 20, 0 )),
	};
	
	private float elapsed = 0.0f;
	private float targetTime;
	
	
    private bool shaking = false;
	
	public static ChaseCamera Create(Camera camera, GameObject target)
	{
		chaseCam = camera.gameObject.AddComponent<ChaseCamera>();
		chaseCam.Init(camera, target);
		return chaseCam;	
	}
	
	public Camera GetCamera()
	{
		return this.cam;
	}
	
	public void Init(Camera camera, GameObject target)
	{
		this.cam = camera;
		this.SetTarget(target);
		this.SetCameraView(ChaseCameraMode.Default);
		// Snaps at once; the easing in LateUpdate applies only to later view changes.
		this.ResetPosition();
	}
	
	// Use this for initialization
	void Start () 
	{
		
	}
	
	public void SetTarget( GameObject obj ) {target = obj;}
	
	// Update is called once per frame
	void Update () 
	{
		elapsed += Time.deltaTime;

        if (zoom == true)
        {
            // Lowers the field of view by 7 degrees per second, e.g. from 60 it reaches 15 in
            // about 6.4 seconds.
            cam.fieldOfView -= 7.0f * Time.deltaTime;
            if (cam.fieldOfView <= 15.0f)
            {
                zoom = false;
            }
        }
	}
	
	/// <summary>
	/// Resets the position.
	/// </summary>
	public void ResetPosition()
	{
		this.cam.transform.position = target.transform.position + cameraViewPositions[ (int)viewMode ];
		this.cam.transform.rotation = cameraViewRotations[ (int)viewMode ];
	}
	
	/// <summary>
	/// Sets the camera view.
	/// </summary>
	/// <param name="mode">Mode.</param>
	public void SetCameraView( ChaseCameraMode mode )
	{
		this.elapsed = 0.0f;
		this.targetTime = 2.0f;
		this.viewMode = mode;

        if (mode == ChaseCameraMode.BOSS)
        {
            // BOSS eases over 10 seconds instead of the usual 2.
            this.targetTime = 10.0f;
        }
	}
	
    public void Shake()
    {
        iTween.ShakePosition(gameObject, iTween.Hash(
            "name", "shaking",
            "amount", new Vector3(0.4f, 0.7f, 0f),
            "time", 0.6f,
            "onstart", "OnShakeStart",
            "oncomplete", "OnShakeEnd"
            ));
    }

    private void OnShakeStart()
    {
        shaking = true;
    }

    private void OnShakeEnd()
    {
        shaking = false;
        // Restarting the timer makes LateUpdate ease back from the shaken position instead of
        // jumping.
        elapsed = 0.0f;        
    }

    public ChaseCameraMode GetCameraView()
    {
        return viewMode;
    }
	// 카메라 효과 출력은 카메라 이동 이후에 출력됨.
	void LateUpdate()
	{
		if (this.shaking == true) return;

		if (this.cam != null && this.target != null )
		{
			if(elapsed < targetTime)
			{
				// The lerp starts each frame from the current pose, and the fraction keeps
				// growing, so the movement speeds up toward the end. The rotation is blended as
				// Euler angles, which can take the long way around when an angle wraps past 360.
				this.cam.transform.position = Vector3.Lerp(this.cam.transform.position,  target.transform.position + cameraViewPositions[(int)viewMode], elapsed/targetTime);
				this.cam.transform.rotation = Quaternion.Euler(Vector3.Lerp(this.cam.transform.rotation.eulerAngles, cameraViewRotations[(int)viewMode].eulerAngles, elapsed/targetTime));
			}
			else
			{
				this.cam.transform.position = target.transform.position + cameraViewPositions[(int)viewMode];
				this.cam.transform.rotation = cameraViewRotations[(int)viewMode];
			}
		}
	}
}

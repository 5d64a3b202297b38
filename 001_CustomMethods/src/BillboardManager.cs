using UnityEngine;

/// <summary>
/// Static holder for the game camera and the billboard camera; Init must run before GetUpdate.
/// </summary>
public class BillboardManager : MonoBehaviour {
	
	/// 현재 카메라는 게임화면 상에 나타나는 Camera
	private static Camera currentCam; 
	/// <summary>
	/// Created once by InitCamera; later Init calls keep the same billboard camera.
	/// </summary>
	private static Camera billboardCam = null;
	
	private static bool initialized = false;
	
	/// 현재 카메라를 반환.
	public static Camera GetCurrentCamera()
	{
		return currentCam;
	}
	
	public static Camera GetBillboardCamera()
	{
		return billboardCam;
	}


    private static void InitCamera()
	{
		if (billboardCam == null)
		{
			billboardCam = ResourceManager.InstantiateCamera("Billboard");
		}
	}
	
	// 따로 카메라를 매니저에 설정하지 않으면 현재 씬의 main카메라로 BillboardManager 초기화
	public static void Init()
	{
		Init(Camera.main);
	}
	
	// 초기화
	public static void Init(Camera currentCamera)
	{
		InitCamera();
		SetCurrentCamera(currentCamera);
		
		initialized = true;
	}
	
	// BillboardManager가 참조할 Camera를 현재 카메라로 설정
	public static void SetCurrentCamera(Camera cam)
	{
		currentCam = cam;
	}
	
	public static Vector3 GetUpdate(Vector3 position)
	{
		// Returns Vector3.zero until Init has created the billboard camera.
		if (billboardCam != null)
		{
			// World point goes through the current camera's viewport into billboard camera space,
			// so billboards line up with the game view; z is flattened to 0.
			Vector3 pos = billboardCam.ViewportToWorldPoint(currentCam.WorldToViewportPoint(position));
			pos.z = 0;
			return pos;
		}
		
		return Vector3.zero;
	}
	
	public static void AddToBillboard(GameObject obj)
	{
		obj.layer = LayerMask.NameToLayer("Billboard");
	}
	
	void Awake() {
		
	}
	
	// Use this for initialization
	void Start () {
				
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	void LateUpdate()
	{
	}
}

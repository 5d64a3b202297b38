/*
 * Gives static access to two loading overlays, a normal one and a force one, each created lazily
 * on its own GameObject that survives scene loads. Show and ShowForce record loadingType and call
 * Init on the matching instance; Init builds the prefab once, parents it to the UICamera-tagged
 * object, activates it and blocks input on every camera. Hide, HideForce and HideAuto call Stop,
 * which hides the bar and restores input. A retry-popup flag makes Show return early until
 * RetryShow or HideRetryPopup clears it; RetryShow reopens whichever type loadingType last
 * recorded.
 */
using UnityEngine;

/** 
* 로딩 바를 보여줍니다. (서버와 통신할 때 사용)
* ServerLoading.Show();
* ServerLoading.Hide();
* 
*/
public class ServerLoading : MonoBehaviour {
	
	/// <summary>
	/// While true, Show returns at once; ShowForce ignores it.
	/// </summary>
	private static bool isRetryPopup;
	
	private static ServerLoading instance;
    /// <summary>
    /// A separate instance with its own GameObject and bar, so the force overlay is shown and
    /// hidden independently of the normal one.
    /// </summary>
    private static ServerLoading instanceForce ;        // add force show 

	/// <summary>
	/// Each instance keeps its own prefab copy, created on its first Init and reused afterwards.
	/// </summary>
	private GameObject loadingbar;

    private enum LoadingType
    {
        NORMAL,
        FORCE
    }
    /// <summary>
    /// Records which instance was shown most recently. HideAuto and RetryShow use it to pick Hide
    /// or ShowForce.
    /// </summary>
    private static LoadingType loadingType = LoadingType.NORMAL;

    /// <summary>
    /// Lazily creates the normal instance; Awake then applies DontDestroyOnLoad to it.
    /// </summary>
    private static ServerLoading Instance
    {
        get {
            if (instance == null)
            {
                // loadingType is set when an instance is first created, and again by Show and
                // ShowForce on every call.
                loadingType = LoadingType.NORMAL;
                instance = (new GameObject("ServerLoading")).AddComponent<ServerLoading>();
            }
            return instance;
        }
    }

    private static ServerLoading InstanceForce
    {
        get {

            if (instanceForce == null)
            {
                // Even a first HideForce call creates this instance and switches loadingType to
                // FORCE.
                loadingType = LoadingType.FORCE; 
                instanceForce = (new GameObject("ServerLoadingForce")).AddComponent<ServerLoading>();
            }
            return instanceForce;
        }
    }

    public static void RetryShow()
    {
        // The flag is cleared first, or Show would return without doing anything.
        HideRetryPopup();
        
        switch( loadingType )
        {
            case LoadingType.NORMAL: Show(); break;
            case LoadingType.FORCE: ShowForce(); break;
        }

    }

	public static void Show () {
        
		// Returns before touching loadingType, so a suppressed Show leaves the previous type in
		// place.
		if( isRetryPopup ) return;
		loadingType = LoadingType.NORMAL;
		// loadingType must be set before Init, which reads it to name the bar.
		Instance.Init();
    }

    public static void ShowForce()
    {
        loadingType = LoadingType.FORCE;
        InstanceForce.Init();
    }

    public static void HideAuto()
    {
        switch (loadingType)
        {
            case LoadingType.NORMAL: Hide(); break;
            case LoadingType.FORCE: HideForce(); break;
        }
    }
	
	public static void Hide(){
		Instance.Stop();
    }

    public static void HideForce()
    {
        InstanceForce.Stop();
    }


    public static void ShowRetryPopup()
    {
        // Hides whichever overlay loadingType points to, then makes later Show calls return early.
        HideAuto();

        isRetryPopup = true;
    }
    public static void HideRetryPopup()
    {
        isRetryPopup = false;
    }


    void Awake()
    {
        DontDestroyOnLoad(this);
    }

	public void Init()
	{
		if(loadingbar == null)
		{
            loadingbar = ResourceManager.InstantiatePrefab(
                ResourceManager.ResourceType.COMMON,
                "ServerLoading");
		}

        switch (loadingType)
        {
            case LoadingType.NORMAL: loadingbar.name = "ServerLoading"; break;
            case LoadingType.FORCE: loadingbar.name = "ServerLoadingForce"; break;
        }

        // Requires an object tagged UICamera in the scene when Init runs.
        GameObject camera = GameObject.FindGameObjectWithTag("UICamera");
        loadingbar.transform.parent = camera.transform;
        // Local z comes from the camera's world z: a camera at z -10 gives local z -110.
        loadingbar.transform.localPosition = new Vector3(0, 0, camera.transform.position.z - 100);
		loadingbar.transform.localScale = Vector3.one;
        
        loadingbar.SetActive(true);

        // Input stays blocked on every camera until Stop calls EnableRaycast.
        BlockRaycast();

	}
	
	public void Stop()
	{
		// Stop before any Init does nothing, so input is only restored after a bar was shown.
		if(loadingbar != null)
        {
			loadingbar.SetActive(false);
            EnableRaycast();
        }


	}

    // block camera raycast 
    void BlockRaycast()
    {
        // For each camera, disables its UICamera and either adds a 5 by 5 by 1 box collider
        // centred 2 units ahead or re-enables an existing one; added colliders stay on the camera
        // and are only disabled later.
        foreach (Camera cam in Camera.allCameras)
        {
            if(cam.GetComponent<UICamera>() != null) 
                cam.GetComponent<UICamera>().enabled = false;

            BoxCollider boxCollider = cam.GetComponent<BoxCollider>(); 
            if (boxCollider == null)
            {
                boxCollider = cam.gameObject.AddComponent<BoxCollider>();
                boxCollider.center = new Vector3(0, 0, 2f);
                boxCollider.size = new Vector3(5f, 5f, 1f);
            }
            else
            {
                boxCollider.enabled = true;
            }
        }
    }

    void EnableRaycast()
    {
        // Re-enables the UICamera on every camera and disables any box collider found there,
        // whether or not BlockRaycast added it.
        foreach (Camera cam in Camera.allCameras)
        {
            if (cam.GetComponent<UICamera>() != null)
                cam.GetComponent<UICamera>().enabled = true;

            BoxCollider boxCollider = cam.GetComponent<BoxCollider>();
            if (boxCollider != null)
            {
                boxCollider.enabled = false;   
            }
        }
    }
}

/*
 * Shows and hides a loading bar through static calls. The calls go to one instance that is created
 * on first use and kept across scene loads. Show parents the bar under the object tagged UICamera
 * every time, so it follows that camera into new scenes.
 */
using UnityEngine;

public class DataLoading : MonoBehaviour
{
	static DataLoading instance;
    private static DataLoading Instance
    {
		get 
		{
			if (instance == null)
			{
				// Calling Stop before Show also creates the instance, but the bar stays null, so
				// nothing is deactivated.
				instance = new GameObject("DataLoading").AddComponent<DataLoading>();
			}
			return instance;
		}
	}

    void Awake()
    {
        DontDestroyOnLoad(this);
    }

    GameObject loadingbar = null;
    public void Init()
    {
        if (loadingbar == null)
        {
			// Instantiated only once; later calls reuse the same bar.
			loadingbar = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.COMMON, "DataLoading");
		}

        GameObject camera = GameObject.FindGameObjectWithTag("UICamera");

        loadingbar.transform.parent = camera.transform;
        // Sets the local z from the camera's world z minus 100.
        loadingbar.transform.localPosition = new Vector3(0.0f, 0.0f, camera.transform.position.z - 100.0f);
        loadingbar.transform.localScale = Vector3.one;

        loadingbar.SetActive(true);
    }

    public static void Show()
    {
		Instance.Init();
    }
	
	public static void Stop()
	{
		if (Instance.loadingbar != null) 
		{
			Instance.loadingbar.SetActive(false);
		}
	}	
}

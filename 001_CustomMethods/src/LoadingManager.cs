/*
 * Loads scenes behind a fading overlay and a progress bar. LoadScene stores the type and starts a
 * coroutine on the lazily created SceneManager prefab, which survives scene loads. The coroutine
 * fades the overlay in and starts an async load with activation held back. Update feeds the slider
 * and releases activation, and once loading finishes the overlay fades out.
 */
using UnityEngine;
using System.Collections;

public class LoadingManager : MonoBehaviour {

	public enum LoadType
	{
	    UI,
		Battle,
        NOBACKGROUND
	}

	public DataLoadingController dataLoadingController;

	public UISprite fadeBackground;

	private static  LoadType loadType;

	private static  LoadingManager m_Instance = null;
	
	private static LoadingManager Instance
	{
		get
		{
			if(m_Instance == null)
			{	
				m_Instance = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.COMMON,
				                                               "SceneManager").GetComponent<LoadingManager>();
			}
			
			return m_Instance;
		}
	}

	private AsyncOperation async;

	private bool load;
	private int progress;

	// value for fade
	private float 		   fadeSpeed;

	void Awake()
	{
		this.fadeSpeed = 2f;

		DontDestroyOnLoad(this);
    }

	public static void LoadScene (LoadType type, string sceneName)
	{
		loadType = type;
		Instance.LoadDisplay(sceneName);
	}

	// Update is called once per frame
	void Update () 
	{
		if (async != null && load == true)
		{
			progress = Mathf.RoundToInt(async.progress * 100);
			dataLoadingController.sliderBar.sliderValue = async.progress;

			Debug.Log ("async : "+progress);
			// Unity halts progress at 0.9 while allowSceneActivation is false, so 90 marks the
			// point where the load waits for activation; without this release the coroutine would
			// never resume.
			if (progress >= 90) 
			{
				load = false;
				async.allowSceneActivation = true;
			}

		}
	}

	private void LoadDisplay (string sceneName)
	{
		StartCoroutine(StartFadeOut(sceneName));
	}

	private IEnumerator StartFadeOut(string sceneName) 
	{
		var alpha = 0f;

		dataLoadingController.Show();

        // NOBACKGROUND skips hiding the UI camera and both fades, and goes straight to the load.
        if (loadType != LoadType.NOBACKGROUND)
        {
            Camera guiCamera = GameObject.FindGameObjectWithTag("UICamera").camera;
            guiCamera.active = false;

            while (alpha < 1f)
            {
                yield return new WaitForFixedUpdate();

                // At fadeSpeed 2 the alpha rises from 0 to 1 in about 0.5 s.
                alpha += Time.deltaTime * fadeSpeed;
                fadeBackground.alpha = alpha;
            }
        }
		
		async = Application.LoadLevelAsync(sceneName);
		load = true;
		
		async.allowSceneActivation = false;
		
		// Resumes only after Update has allowed activation and the scene has finished loading.
		yield return async;

        if (async.isDone)
		{
			dataLoadingController.Stop();

            if (loadType != LoadType.NOBACKGROUND)
            {
                alpha = 1f;

                while (alpha > 0f)
                {
                    yield return new WaitForFixedUpdate();

                    alpha -= Time.deltaTime * fadeSpeed;
                    fadeBackground.alpha = alpha;
                }
            }
		}
	}
}

/*
 * Runs the title scene's login flow. Awake copies inspector settings into GameData and GameConfig,
 * subscribes to LoginManager events, and on iPhone or Android starts the MyJalsato login, whose
 * "Login" event passes the user id and OAuth tokens to LoginManager; other platforms get an OnGUI
 * id field and button. Consumer keys are picked from the sandbox flag, target store and language
 * code. LoginManager events then drive the notice popup, asset loading and, on "Done", loading of
 * MainForNGUI, after which Update shows the combined version text.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Jalsato;

public class Title3DController : MonoBehaviour
{
	private float  glowSpeed = 2.0f;
	private GameObject startbutton;
	private UISprite startbuttonGlow;

	private bool logged = false;

	/// <summary>
	/// Server version received with the "Done" event and shown after the client version.
	/// </summary>
	private string svr_version = "0";

	public string serverURL = "http://203.0.113.10/gateway.php";
	public bool developmentBuild = true;
	public bool skipFTE = true;
	private string id = "test@players.example";

    private bool showLoginGUI = false;
    private bool gameStart = false;

	public TargetStoreTypes targetStore;
	public string version;
	public bool jalsatoSandBox;

	public GameObject VersionObject;

	public Main3DController mainController;	
	
	private bool dismissed = false;		//Check whether the user press close button

	private GameObject noticePopupObject;
	private bool gameContinue = false;
	private bool buttonPressed = false;

	/// <summary>
	/// Text after the first ';' of a notice; when non-empty, dismissing the notice opens it with
	/// Application.OpenURL and quits.
	/// </summary>
	private string popupAction = string.Empty;
	/// <summary>
	/// World x of the popup at Awake, used to slide it back out of view.
	/// </summary>
	private float noticeHiddenX;

    public void Awake()
	{
		LoginStateAwake();

		// notice popup
		noticePopupObject = GameObject.Find("GameNotice");
		if(noticePopupObject != null)
		{
			// Only the first UIEventListener found in the popup is wired to ButtonDelegate.
			noticePopupObject.GetComponentInChildren<UIEventListener>().onClick += ButtonDelegate;
			noticeHiddenX = noticePopupObject.transform.position.x;
		}
		else
		{
			Debug.Log("GameNotice i null");
		}

		
		// The loading indicator stays up until a notice is shown or login completes.
		ServerLoading.Show();
		GlobalUtilManager.Instance.Create();
    }
	
	private void LoginStateAwake()
	{
		GalreviaLocalNotification.SetLocalNotificationForReturnUser();

		// Default id is a random number, an underscore and the current Unix seconds, plus a fixed
		// suffix; it fills the desktop login field.
		id = Random.Range(100000000,int.MaxValue) + "_" + (int)((System.DateTime.UtcNow - new System.DateTime(1970, 1, 1)).TotalSeconds) + "@players.example";

		GameData.DevelopmentBuild = developmentBuild;
		GameData.SkipFTE = skipFTE;

		GameData.TargetStore = targetStore;
		GameConfig.jalsatoSandBox = jalsatoSandBox;

		LoginManager.OnValueChanged += OnLoginChanged;

		GameConfig.currentStore = targetStore;

		// Mobile builds log in through MyJalsato; every other platform uses the OnGUI form.
		if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
		{
			MyJalsato.OnValueChanged += MyJalsatoChanged;
		
			MyJalsato.Initialize();
			Jalsato.Platform.SetNotificationEnabled(true);
			Jalsato.Platform.SetLocalNotificationEnabled(true);
			MyJalsato.Login();
		}
		else
		{
			showLoginGUI = true;
		}
		
		
		// The sandbox flag overrides the store choice. For APPSTORE and GOOGLEPLAY only the "kr"
		// and "jp" codes set keys; any other code leaves the keys unchanged.
		if(GameConfig.jalsatoSandBox)
		{
			GameConfig.jalsatoConsumerKey = "SANDBOX_CONSUMER_KEY";
			GameConfig.jalsatoConsumerSecret = "SANDBOX_CONSUMER_SECRET";
		}
		else
		{
			switch (GameConfig.currentStore)
			{
			case TargetStoreTypes.APPSTORE :
				if(L.GetLanguageCode() == "kr")
				{
					GameConfig.jalsatoConsumerKey = "APPSTORE_KR_CONSUMER_KEY";
					GameConfig.jalsatoConsumerSecret = "APPSTORE_KR_CONSUMER_SECRET";
				}
				else if (L.GetLanguageCode() == "jp")
				{
					GameConfig.jalsatoConsumerKey = "APPSTORE_JP_CONSUMER_KEY";
					GameConfig.jalsatoConsumerSecret = "APPSTORE_JP_CONSUMER_SECRET";
				}
				break;
			case TargetStoreTypes.TSTORE :
				GameConfig.jalsatoConsumerKey = "TSTORE_CONSUMER_KEY";
				GameConfig.jalsatoConsumerSecret = "TSTORE_CONSUMER_SECRET";
				break;
			case TargetStoreTypes.GOOGLEPLAY :
				if(L.GetLanguageCode() == "kr")
				{
					GameConfig.jalsatoConsumerKey = "GOOGLEPLAY_KR_CONSUMER_KEY";
					GameConfig.jalsatoConsumerSecret = "GOOGLEPLAY_KR_CONSUMER_SECRET";
				}
				else if (L.GetLanguageCode() == "jp")
				{
					GameConfig.jalsatoConsumerKey = "GOOGLEPLAY_JP_CONSUMER_KEY";
					GameConfig.jalsatoConsumerSecret = "GOOGLEPLAY_JP_CONSUMER_SECRET";
				}
				break;
			}
		}
						
		
		Debug.Log("start setting version : "+version);
		Debug.Log("start setting server URL : "+serverURL);
		Debug.Log("start setting store : "+ GameConfig.currentStore);
		Debug.Log("start setting language : "+ L.GetLanguageCode());
		Debug.Log("start setting development build : "+ developmentBuild);
		Debug.Log("start setting skip FTE : "+ skipFTE);
		Debug.Log("start setting jalsato sandbox : "+ GameConfig.jalsatoSandBox);
		Debug.Log("start setting jalsato consumer : "+ GameConfig.jalsatoConsumerKey);


	}

	IEnumerator StartPromotion()
	{
		// Waits one second before configuring the tracking calls below.
		yield return new WaitForSeconds(1.0f);
		//aders
		AdTracking.SetConfig("AllDevice", true);
		AdTracking.Track("AD_TRACKING_APP_KEY","greeappAPP_ID:");
		
		//smaad
		string smaadInstanceKey= Smaad.InitWithFlag(true);
		Smaad.SetRedirectScheme(smaadInstanceKey,  "greeappAPP_ID:", "SMAAD_AD_ID", "STORE_APP_ID");
		Smaad.DoConv(smaadInstanceKey);
	}

	private void ShowNoticePopup(string text)
	{
		ServerLoading.Hide();
		
		if(noticePopupObject)
		{
			// A notice of the form "text;link" is split at each ';': part 0 is shown, part 1
			// becomes popupAction, and any further parts are dropped.
			if(text.Contains(";"))
			{
				string[] contentsAndLink = text.Split(';');
				popupAction = contentsAndLink[1];
				noticePopupObject.transform.FindChild("TextList").GetComponentInChildren<UILabel>().text = contentsAndLink[0];
			}
			else
			{		
				noticePopupObject.transform.FindChild("TextList").GetComponentInChildren<UILabel>().text = text;	
			}
			// Slides the popup to world x 0, as islocal is not passed, over 0.3 seconds.
			iTween.MoveTo(noticePopupObject, iTween.Hash("x", 0 , "time", 0.3f));
		}
	}
	
	private void HideNoticePopup()
	{
		// Only a LoadNoticeOK notice continues to asset loading; a cancel or URL notice stays on
		// screen.
		if(gameContinue)
		{
			gameContinue = false;
			iTween.MoveTo(noticePopupObject, iTween.Hash("x", noticeHiddenX, "time", 0.3f));
			LoadAssets();
		}
			
		// Checked after the continue branch, so an OK notice that carries a link still opens the
		// link and quits.
		if(!popupAction.Equals(string.Empty))
		{
			Application.OpenURL(popupAction);
			Application.Quit();
		}
	
	}

    void OnGUI()
	{
		if(!showLoginGUI)
			return;

        // Field and button are 320 wide, centred horizontally at y 300 and 350; the id is sent as
        // both login arguments with fixed token strings.
        id = GUI.TextField(new Rect((Screen.width - 320) / 2, 300, 320, 40), id);
        if (GUI.Button(new Rect((Screen.width - 320) / 2, 350, 320, 40), "Login"))
		{
			NetworkManager.GameServerUrl = serverURL;
			
			LoginManager.Login(id, id, "token", "secret", version);
            showLoginGUI = false;

        }

		
	}


	void MyJalsatoChanged(string type, object obj)
	{
		switch (type)
		{
		case "Login" :
			NetworkManager.GameServerUrl = serverURL;
			LoginManager.Login(MyJalsato.user.id,MyJalsato.user.id,MyJalsato.GetOAuthAccessToken(),MyJalsato.GetOAuthAccessTokenSecret(),version);
			showLoginGUI = false;
			break;
		}
	}

	private void LoadAssets()
	{
		LoginManager.LoadAsset();	
	}

	void OnLoginChanged(string type, object obj)
	{
		switch (type)
		{
		case "LoadNoticeOK" :
			gameContinue = true;
			ShowNoticePopup((string)obj);
			break;
		case "LoadNoticeCancel":
			gameContinue = false;
			ShowNoticePopup((string)obj);
			break;
		case "LoadNoticeURL":
			ShowNoticePopup((string)obj);
			break;
		case "LoadNoticePass":
			LoadAssets();
			break;
		case "Done" :
			Debug.Log("Done DownLoad");
			L.Init(L.GetLanguageCode());
			logged = true;
			// obj must be the server version string here, or the cast throws.
			svr_version = (string)obj;
			Player.GetPlayer().RegenStartTime -= 3;
			GameData.state = GameState.PLAY;
			ServerLoading.Hide();
			LoadingManager.LoadScene(LoadingManager.LoadType.NOBACKGROUND,"MainForNGUI");
			break;
		}
	}


	private void OnDestroy()
	{
		// Both handlers are removed from the class-level events so they are not called on a
		// destroyed object.
		if (!dismissed)
		{
			MyJalsato.DismissTitleBar();
		} 
		MyJalsato.OnValueChanged -= MyJalsatoChanged;
		LoginManager.OnValueChanged -= OnLoginChanged;
	}

    // Update is called once per frame
    void Update()
    {
		// Before login the label reads "Login required."; afterwards version "1.2" with server
		// version "5" gives "Ver. 1.2.5".
		if(!logged)
		{
			VersionObject.GetComponent<UILabel>().text = "Login required.";
			return;
		}
		VersionObject.GetComponent<UILabel>().text = "Ver. " + version + "." + svr_version;


        if (startbuttonGlow != null)
        {
			float alpha = Mathf.Sin(Time.time * glowSpeed);
			startbuttonGlow.alpha = alpha;
        }
		
    }

	void ButtonDelegate(GameObject obj)
	{
		string objectName = obj.name;
		switch (objectName)
		{
		// Clicking either the notice text or the OK button closes the notice.
		case "TextList":
		case "BtnOK":
			Debug.Log("BtnOK");
			HideNoticePopup();
			break;			
		}
		
	}
}

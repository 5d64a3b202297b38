/*
 * Runs the 3D town screen. On wake it wires up the bottom toolbar and chooses a start route from
 * GameData.state: the login notice and load, normal play, or a return straight into the gacha
 * view. A click reaches here through a raycast in Update, a tag, or the toolbar, and it sets
 * selectedPath. CameraMove then flies the camera along a named iTween path while movePoint tweens
 * to the spot that LateUpdate keeps the camera aimed at. When the camera arrives,
 * OnCompleteCameraMove hands control to the matching sub-controller and passes CameraMoveBack as
 * the callback that replays the path in reverse and restores the town. The flags isNotice,
 * isCameraMoving, isLoading and isPopup are shared by these steps and gate input, and a separate
 * fly-over chains five path tweens by their oncomplete names while LateUpdate eases the field of
 * view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Main3DController : MonoBehaviour
{
    /// <summary>
    /// Fly values are the long sightseeing legs and the rest are the short click-to-building trips.
    /// GetCameraMovePath turns each value into an iTweenPath name, and GetCameraMoveTargetPath
    /// turns it into a look target.
    /// </summary>
    private enum PathType
    {
        FlyPalace,
        FlySocialTree,
        FlyShop,
        FlyGacha,
        FlyMyDock,
        MyDock,
        Palace,
        Shop,
        Gacha,
        SocialTree,
    }

    private GameObject background;
    /// <summary>
    /// The camera looks at this object every LateUpdate while isStart is set. It is tweened
    /// alongside the camera, so the view pans toward the destination during a move.
    /// </summary>
    public GameObject movePoint;
    /// <summary>
    /// Look target for the MyDock trip, used there instead of the position of objMydock.
    /// </summary>
    public Transform myDockPoint;
    public Transform cameraCenterPoint;
    public Transform defaultCameraPoint;

    public GameObject objMain;
    public GameObject objMydock;
    public GameObject objPalace;
    public GameObject objGacha;
    public GameObject objShop;
    public GameObject objSocialTree;

    public GameObject movingTree;

    /// <summary>
    /// The "Port" child of objMain. It holds the Main, Assist1 and Assist2 anchors where ShowFleet
    /// places ships.
    /// </summary>
    private GameObject port;

    public GameObject mainBottomToolBar;

    public NoticeController noticeBar;
    public GameObject titleMain;
    public GameObject socialMain;
    public GameObject dockMain;
    public GameObject palaceMain;
    public GameObject shopMain;
    public GameObject inventoryMain;
    public GameObject gachaMain;
    public GameObject friendMain;
    public GameObject hud;

    /// <summary>
    /// Seconds for each leg of the fly-over; FlyITween passes it as the iTween time.
    /// </summary>
    private float flyMovingDuration = 60.0f;
    /// <summary>
    /// Last chosen destination. CameraMoveBack and both completion handlers read it to pick the
    /// reverse path and the teardown, so it must not change until the return trip ends.
    /// </summary>
    private PathType selectedPath;

    /// <summary>
    /// Invoked with no null check when the MyDock move completes, so it must be assigned before a
    /// dock trip finishes.
    /// </summary>
    public System.Action cameraStop;

    public string noticeText;

    /// <summary>
    /// Set after the first flowers request, so later tree visits skip the server call and only move
    /// the camera.
    /// </summary>
    private bool flowerAttached = false;

    private OptionPopup optionPopup;

    private Hashtable cameraMove;
    private Hashtable cameraMoveBack;

    private RaycastHit hit;

    /// <summary>
    /// Set when a move begins. Update ignores clicks until a return trip or a stop-fly clears it.
    /// </summary>
    private bool isCameraMoving;

    /// <summary>
    /// While true, LateUpdate keeps the camera turned toward movePoint.
    /// </summary>
    private bool isStart = false;
    private bool isLoading = false;
    /// <summary>
    /// True while a full-screen UI such as options, friends, inventory or gacha is open. It blocks
    /// clicks, camera aiming and the FOV easing.
    /// </summary>
    private bool isPopup = false;
    [HideInInspector]
    public bool isNotice = false;
    /// <summary>
    /// FOV easing state. TweenFov fills it and LateUpdate advances it, with fovTime running from 0
    /// to 1.
    /// </summary>
    private bool changeFov;
    private float fovTime;
    private float fovDuration;
    private float targetFov;
    private float currentFov;

    private GameObject noticePopupObject;
    private GameObject bgBlack;

	static System.Action<bool> firstGetRewardCallback = null;
	static Dictionary<string, int> firstGetMap = null;
	static Dictionary<string, int> firstSendMap = null;
    static bool firstContextPopup = false;

    void Awake()
    {
        // port must be found here because ShowFleet and the dock trip use it.
        port = objMain.transform.FindChild("Port").gameObject;
        
        // GameObject.Find returns only active objects, so the backdrop is looked up while still
        // active and is turned off further down.
        bgBlack = GameObject.Find("PopupBgBlack");

        GameObject op = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.COMMON, "OptionPopup");
        op.transform.parent = gameObject.transform;
        op.transform.localPosition = new Vector3(640, 0, -300);
        op.transform.localScale = new Vector3(1, 1, 1);
        optionPopup = op.GetComponent<OptionPopup>();

        bgBlack.SetActive(false);

        // Every UIEventListener under the toolbar reports to ButtonDelegate, which dispatches on
        // the clicked object's name.
        UIEventListener[] listener = mainBottomToolBar.GetComponentsInChildren<UIEventListener>();
        foreach (UIEventListener obj in listener)
        {
            obj.onClick += ButtonDelegate;
        }

        Debug.Log("GameState : " + GameData.state);
        // LOGIN shows the notice and calls Load, which switches the state to PLAY. PLAY shows the
        // first-time guide and starts the town. GACHA builds the town and then puts the camera
        // straight into the gacha view. Any other state does nothing here.
        switch (GameData.state)
        {
            case GameState.LOGIN:

                noticePopupObject = GameObject.Find("SystemNotice");
                // The OK button in the notice also goes through ButtonDelegate, which hides the
                // popup.
                noticePopupObject.GetComponentInChildren<UIEventListener>().onClick += ButtonDelegate;

                ShowNoticePopup();

                Load();
                break;
            case GameState.PLAY:
                FTEManager.ShowFTE("Worldmap", "FTEWorldmap", null, 100, 250, true);
                FTEManager.ShowFTEArrow(new Vector3(0, -240, 0), Vector3.zero);

                StartCoroutine(StartMain());
                break;
            case GameState.GACHA:
                Debug.Log("GameState Gacha");

                StartCoroutine(StartMainGachaMenu());                
                break;
        }
	}

    void Start()
    {
        // The reward is offered only when the ending popup flag is set and the reward flag is not
        // yet set.
        if (Player.GetPlayer().GetEnding("endingpopup") && !Player.GetPlayer().GetEnding("endingreward")) {
            NotifyPopup.Show(gameObject, "LbEndingReward", NotifyPopup.eDialogStyle.NOTIFY_OK, GetEndingReward, 330);
        }
    }

    /// <summary>
    /// tf is the dialog answer, and only a confirmation calls the server. The local flag and the MC
    /// are updated only after the server returns true, so a failed call leaves the offer to appear
    /// again on the next Start.
    /// </summary>
    void GetEndingReward(bool tf) {
        if (tf) {
            NetworkManager.CallWithLoadingProgress<bool>(
                (bool ret) => {if(ret) { 
                    Player.GetPlayer().SetEnding("endingreward", "done");
                    Player.GetPlayer().AddMC(GameData.GetEndingReward());
                }}
            , "PlayerService.addEndingReward");
        }
    }
    /// <summary>
    /// Setup shared by every start route: it loads the friend lists and the sub-controllers, clears
    /// isLoading, aims the camera at the center, rebuilds the fleet, registers ClickedTag for tag
    /// clicks, then starts the reward, the music and the event markers.
    /// </summary>
    void DefaultLoad()
    {
        Player.GetPlayer().LoadFriends();
        Player.GetPlayer().LoadIgnoreFriends();

        hud.GetComponent<MainTopController>().Load();
        dockMain.GetComponent<DockController>().Load(this);
        socialMain.GetComponent<SocialTreeController>().Load(this);
        noticeBar.Load();

        isLoading = false;

        Camera.mainCamera.transform.LookAt(cameraCenterPoint);

        ShowFleet();

        MainTagManager.SetAction(ClickedTag);

        Jump();
        StartCoroutine(UpdateEventNotice());
    }

    IEnumerator StartMain()
    {
        // Waiting one frame lets other objects run Awake and Start before the controllers are
        // loaded.
        yield return null;

        DefaultLoad();
    }

    /// <summary>
    /// Return from the gacha scene. The town is built, then the camera is placed at the end of
    /// GachaPath with no tween. isPopup is set before the gacha UI loads so that Update ignores
    /// clicks, and CameraMoveBack clears it again for the Gacha path.
    /// </summary>
    IEnumerator StartMainGachaMenu()
    {
        yield return null;

        DefaultLoad();

        MainTagManager.Hide();
        DisappearBottomButtons();

        selectedPath = PathType.Gacha;
        isPopup = true;

        movePoint.transform.position = GetCameraMoveTargetPath(selectedPath);
        Vector3[] paths = GetCameraMovePath(selectedPath);

        // The last path point is where a forward move would end, so the view matches a finished
        // CameraMove.
        Camera.mainCamera.gameObject.transform.position = paths[paths.Length - 1];

        Camera.mainCamera.transform.LookAt(movePoint.transform);

        gachaMain.GetComponent<GachaController>().Load(CameraMoveBack);
    }

    /// <summary>
    /// Called on the login route. Setting PLAY lets Update accept input and sends later loads of
    /// this scene down the PLAY branch.
    /// </summary>
    public void Load()
    {
        MyJalsato.DismissTitleBar();
        SoundManager.PlayUISfx("4_1");
        Player.GetPlayer().RegenStartTime -= 3;

        GameData.state = GameState.PLAY;

        StartCoroutine(StartMain());
    }

    /// <summary>
    /// Turns every BoxCollider under obj on or off, inactive ones included. The notice popup uses
    /// it on this whole object so that nothing behind the popup can be clicked.
    /// </summary>
    private void EnableButton(GameObject obj, bool enable)
    {
        BoxCollider[] colls = obj.GetComponentsInChildren<BoxCollider>(true);
        foreach (BoxCollider coll in colls)
        {
            coll.enabled = enable;
        }
    }

    /// <summary>
    /// An empty notice returns before the backdrop appears. Text with ';' shows only the part
    /// before the first ';', so "A;B" shows "A".
    /// </summary>
    void ShowNoticePopup()
    {
        noticeText = GameData.GetGameNotice();
        if (noticeText.Length == 0)
            return;

        bgBlack.SetActive(true);

        if (noticePopupObject)
        {
            if (noticeText.Contains(";"))
            {
                string[] notices = noticeText.Split(';');
                noticePopupObject.transform.FindChild("TextList").GetComponentInChildren<UILabel>().text = notices[0];
            }
            else
            {
                noticePopupObject.transform.FindChild("TextList").GetComponentInChildren<UILabel>().text = noticeText;
            }

            // The popup slides in to x 0; HideNoticePopup slides it back out to x -620.
            iTween.MoveTo(noticePopupObject, iTween.Hash("x", 0, "time", 0.3f));

            EnableButton(gameObject, false);
            isNotice = true;
        }
    }

    /// <summary>
    /// Colliders come back and isNotice clears only in OnHideNoticePopup, after the 0.3 s slide, so
    /// input stays blocked while it animates.
    /// </summary>
    void HideNoticePopup()
    {
        iTween.MoveTo(noticePopupObject, iTween.Hash("x", -620, "time", 0.3f, "oncompletetarget", gameObject, "oncomplete", "OnHideNoticePopup"));
        bgBlack.SetActive(false);
    }

    void OnHideNoticePopup()
    {
        EnableButton(gameObject, true);
        isNotice = false;
    }

	/// <summary>
	/// Waits 2 s, then sends any stored mini-game gold above zero. GP is added and the stored gold
	/// zeroed only when the server reports success, so after a failure the gold stays stored for
	/// the next try.
	/// </summary>
	private IEnumerator SendRewardMiniGame()
	{
		yield return new WaitForSeconds(2.0f);

		int gold = MiniGamePref.GetGold();
		
		Debug.Log ("minigame gold : " + gold);
		if(gold > 0)
		{			
			NetworkManager.CallWithLoadingProgress
				((bool tf)=>{ if (tf) { 
				Debug.Log("success sendrewardMiniGame");
							Player.GetPlayer().AddGP(gold);
							MiniGamePref.SaveGold(0);//미니게임보상 0으로 초기화
						}
				}
				,"PlayerService.launchFirstTime",gold);	
		}
	}

    private void Jump()
    {
		StartCoroutine(SendRewardMiniGame());
		
        MainTagManager.Show();

        SoundManager.PlayBgm("A_Town");
    }

    /// <summary>
    /// Click picking on mouse release. Each early return drops clicks during login, the notice,
    /// camera travel, scene loading or a popup.
    /// </summary>
    void Update()
    {
        if (GameData.state == GameState.LOGIN)
            return;

        if (isNotice)
            return;

        if (isCameraMoving)
            return;

        if (isLoading)
            return;

        if (isPopup)
            return;

        if (Input.GetMouseButtonUp(0))
        {
            Ray ray = Camera.mainCamera.ScreenPointToRay(Input.mousePosition);

            if (isCameraMoving)
                return;

            if (PurchaseStarDialog.IsShow())
                return;

            // The nearest hit decides. The "MainObject" tag routes through SelectObject by the
            // object's name, and the tree and fruit tags open the social tree.
            if (Physics.Raycast(ray, out hit))
            {
                Debug.Log("obj Clicked" + hit.collider.tag);
                if (hit.collider.tag == "MainObject")
                {
                    SelectObject(hit.collider.gameObject);
                }
                if (hit.collider.tag == "SocialTree" || hit.collider.tag == "SocialFruit")
                {
                    SelectSocialTree();
                }
            }
        }
    }

    /// <summary>
    /// LateUpdate runs after every Update in the frame, so the camera is aimed at where movePoint
    /// ended up this frame.
    /// </summary>
    void LateUpdate()
    {
        if (movingTree != null)
        {
            Vector3 pos = movingTree.transform.localPosition;
            // Bob height is sin(t)/20, so it swings between -0.05 and 0.05. It sits above the
            // guards, so the tree keeps moving during popups and loading.
            pos.y = Mathf.Sin(Time.time) / 20.0f;

            movingTree.transform.localPosition = pos;
        }

        if (isLoading)
            return;

        if (isPopup)
            return;

        if (isStart)
        {
            Camera.mainCamera.transform.LookAt(movePoint.transform);
        }

        // fovTime grows by deltaTime/fovDuration, so with a 5 s duration at 60 fps it gains about
        // 0.0033 per frame and reaches 1 after about 5 s. The else branch then snaps to targetFov
        // and stops.
        if (changeFov)
        {
            if (fovTime < 1.0f)
            {
                if (Camera.mainCamera != null)
                {
                    float fov = Mathf.Lerp(currentFov, targetFov, fovTime);
                    Camera.mainCamera.fieldOfView = fov;
                    fovTime += Time.deltaTime / fovDuration;
                }
            }
            else
            {
                fovTime = 0;
                changeFov = false;
                currentFov = Camera.mainCamera.fieldOfView;
                Camera.mainCamera.fieldOfView = targetFov;
            }
        }
    }

    /// <summary>
    /// Dispatches on the clicked GameObject's name; a name not listed only plays the sound.
    /// </summary>
    void ButtonDelegate(GameObject obj)
    {
        SoundManager.PlayUISfx("1_1");
        switch (obj.name)
        {
            case "BtnFriend":
                Debug.Log("BtnFriend");
                StartPopup();

                friendMain.GetComponent<FriendController>().Load(OnCompletePopupBack);
                break;
            case "BtnInventory":
                Debug.Log("BtnInventory");
                StartPopup();

                inventoryMain.GetComponent<InventoryController>().Load(OnCompletePopupBack);
                break;
            case "BtnWorldMap":
                // Setting isLoading before the scene load stops Update and most of LateUpdate and
                // makes OnCompleteCameraMoveBack return early.
                isLoading = true;

                SceneParam.lastAction = "MainForNGUI";
                LoadingManager.LoadScene(LoadingManager.LoadType.UI, "WorldMap");

                Debug.Log("BtnWorldMap");
                break;
            case "BtnOption":
                // ClosePopup only clears isPopup; the tags and toolbar were never hidden for
                // options.
                isPopup = true;
                optionPopup.Show(ClosePopup);

                Debug.Log("BtnOption");
                break;
            case "BtnOK":
                Debug.Log("BtnOK");
                HideNoticePopup();
                break;
                
        }
    }

    /// <summary>
    /// Goes on only while the tag overlay is shown, and the clicked object's name picks the path.
    /// </summary>
    void SelectObject(GameObject go)
    {
        isCameraMoving = true;
        Debug.Log(go.name);
        if (!MainTagManager.show)
            return;

        MainTagManager.Hide();

        OnCompleteScale(go.name);
    }

    /// <summary>
    /// Server reply for the first tree visit. It starts the camera move, then adds one child per
    /// flower under SocialTree/Tree at the flower's position, with a 0.5 by 0.5 by 0.2 box collider
    /// and a Flower_2 model. An empty list only moves the camera.
    /// </summary>
    void OnFlowerList(List<SocialFlower> flowers)
    {
        DisappearBottomButtons();
        CameraMove();

        int count = flowers.Count;
        Debug.Log("OnFlowerList");
        Debug.Log("count : " + flowers.Count);

        foreach (SocialFlower flower in flowers)
        {
            Debug.Log(flower.id);
            Debug.Log(flower.GetPosition());
            GameObject go = new GameObject(flower.id.ToString());
            go.transform.parent = GameObject.Find("SocialTree").transform.FindChild("Tree");
            go.transform.localPosition = flower.GetPosition();
            go.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.2f);
            go.tag = "SocailFlower";
            GameObject flower2 = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.SOCIALTREE, "Flower_2");
            flower2.transform.parent = go.transform;
            flower2.transform.localPosition = Vector3.zero;
            flower2.transform.localScale = new Vector3(1, 1, 1);
        }
    }

    /// <summary>
    /// The tree UI is shown by a coroutine that yields at least one frame. On the first visit the
    /// camera waits for the flowers reply; later visits move at once.
    /// </summary>
    void SelectSocialTree()
    {
        SoundManager.PlayUISfx("7_1");

        MainTagManager.Hide();

        isCameraMoving = true;
        selectedPath = PathType.SocialTree;

        StartCoroutine(LoadSocialTree());

        if (!flowerAttached)
        {
            NetworkManager.CallWithLoadingProgress<List<SocialFlower>>(OnFlowerList, "FriendRelationService.FlowersOf", Player.GetPlayer().ID);
            flowerAttached = true;
        }
        else
        {
            DisappearBottomButtons();
            CameraMove();
        }
    }

    /// <summary>
    /// Public entry that skips the tag check and tag hiding done by SelectObject.
    /// </summary>
    public void DirectSelect(string objName)
    {
        isCameraMoving = true;
        OnCompleteScale(objName);    
    }

    /// <summary>
    /// For a name not listed, selectedPath keeps its previous value and the move below follows that
    /// earlier path.
    /// </summary>
    void OnCompleteScale(string objName)
    {
        switch (objName)
        {
            case "MyDock":
                SoundManager.PlayUISfx("8_1");
                selectedPath = PathType.MyDock;
                // The port is hidden while the dock is open; OnCompleteCameraMoveBack shows it
                // again and rebuilds the fleet.
                port.SetActive(false);
                StartCoroutine(LoadMyDock());
                break;
            case "Palace":
                SoundManager.PlayUISfx("5");
                selectedPath = PathType.Palace;
                break;
            case "Shop":
                SoundManager.PlayUISfx("13_1");
                selectedPath = PathType.Shop;
                break;
            case "Gacha":
                SoundManager.PlayUISfx("9_1");
                selectedPath = PathType.Gacha;
                break;
        }
        DisappearBottomButtons();

        CameraMove();
    }

    /// <summary>
    /// Registered with MainTagManager in DefaultLoad; the tree has its own handler, and every other
    /// name goes through the building switch.
    /// </summary>
    private void ClickedTag(string objName)
    {
        MainTagManager.Hide();
        if (objName.Equals("SocialTree"))
        {
            SelectSocialTree();
        }
        else
        {
            OnCompleteScale(objName);
        }
    }

    /// <summary>
    /// Clears the anchors first. Fleet slot 0 goes to Main, slot 1 to Assist1 and slot 2 to
    /// Assist2. Ids of zero or below are skipped, and so are ids with no ship property.
    /// </summary>
    void ShowFleet()
    {
        Debug.Log("ShowFleet");
        InitFleetPosition();

        List<long> fleet = Player.GetPlayer().Fleet();

        Player.FleetPosition pos = Player.FleetPosition.Main;

        GameObject ship;

        for (int i = 0; i < fleet.Count; i++)
        {
            if (fleet[i] > 0 && fleet[i] != 0)
            {
                ShipProperty sp = Player.GetPlayer().FindShipProperty(fleet[i]);
                if (sp != null)
                {
                    ship = sp.CreateGameObject();

                    switch (i)
                    {
                        case 0:
                            ship.transform.parent = port.transform.FindChild("Main");
                            pos = Player.FleetPosition.Main;
                            break;
                        case 1:
                            ship.transform.parent = port.transform.FindChild("Assist1");
                            pos = Player.FleetPosition.AssistantFirst;
                            break;
                        case 2:
                            ship.transform.parent = port.transform.FindChild("Assist2");
                            pos = Player.FleetPosition.AssistantSecond;
                            break;
                    }

                    ship.name = ship.GetComponent<ShipDecorator>().name;

                    Quaternion rot = ship.transform.rotation;
                    // A fixed yaw of 60 degrees in world space, whatever the anchor's rotation.
                    rot.eulerAngles = new Vector3(0, 60.0f, 0);
                    ship.transform.rotation = rot;

                    ship.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
                    ship.transform.localPosition = Vector3.zero;

                    GameObject AreaEffect = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.MYDOCK, "ShipUnder");
                    AreaEffect.transform.parent = ship.transform;
                    AreaEffect.transform.localPosition = new Vector3(0, 0.35f, 0);

                    // The floater is added to each anchor only once and starts from the anchor's
                    // local y; later rebuilds reuse it.
                    if (ship.transform.parent.gameObject.GetComponent<DisplayShipFloating>() == null)
                        ship.transform.parent.gameObject.AddComponent<DisplayShipFloating>().Init(ship.transform.parent.localPosition.y);
                }

            }
        }
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so the old ships still exist while ShowFleet
    /// adds new ones in the same frame.
    /// </summary>
    private void InitFleetPosition()
    {
        foreach (Transform ship in port.transform.FindChild("Main"))
        {
            Destroy(ship.gameObject);
        }
        foreach (Transform ship in port.transform.FindChild("Assist1"))
        {
            Destroy(ship.gameObject);
        }
        foreach (Transform ship in port.transform.FindChild("Assist2"))
        {
            Destroy(ship.gameObject);
        }
    }

    /// <summary>
    /// Removes only the first child of each anchor.
    /// </summary>
    private void ClearDisplayFleet()
    {
        if (port.transform.FindChild("Main").childCount != 0)
            Destroy(port.transform.FindChild("Main").GetChild(0).gameObject);
        if (port.transform.FindChild("Assist1").childCount != 0)
            Destroy(port.transform.FindChild("Assist1").GetChild(0).gameObject);
        if (port.transform.FindChild("Assist2").childCount != 0)
            Destroy(port.transform.FindChild("Assist2").GetChild(0).gameObject);
    }

    IEnumerator LoadMyDock()
    {				
		// Waits for the next fixed step before turning on the dock UI.
		yield return new WaitForFixedUpdate();
		dockMain.SetActive(true);
		dockMain.GetComponent<DockController>().Show();		
    }

    IEnumerator LoadSocialTree()
    {
        yield return new WaitForSeconds(0.0f);

        socialMain.GetComponent<SocialTreeController>().Show();
    }

    /// <summary>
    /// Public exit from a menu. It refreshes the markers, brings the toolbar back after 0.3 s and
    /// sends the camera back along the reverse path.
    /// </summary>
    public void DeSelectMenu()
    {
        Debug.Log("DeSelectMenu");

		StartCoroutine(UpdateEventNotice());
        StartCoroutine(FastFlyInButtons());

        CameraMoveBack();
    }

    IEnumerator FastFlyInButtons()
    {
        yield return new WaitForSeconds(0.3f);

        AppearBottomButtons();
    }

    #region Fly Town

    /// <summary>
    /// While set, OnCompleteCameraMoveBack returns before restoring the town.
    /// </summary>
    public void StartLoading()
    {
        isLoading = true;
    }

    /// <summary>
    /// Starts the sightseeing chain FlyMyDock, FlyPalace, FlyGacha, FlyShop, FlySocialTree, then
    /// OnCompleteFly. Each leg takes flyMovingDuration seconds and names the next step as its
    /// iTween oncomplete.
    /// </summary>
    IEnumerator FlyTown()
    {
        yield return new WaitForSeconds(0.3f);

        FlyITween(PathType.FlyMyDock, "OnCompleteFlyMydock", flyMovingDuration);
    }

    public void StopFlyTown()
    {
        StopFlyTown("Center");
    }

    /// <summary>
    /// Stops the camera tween and every coroutine on this component, pending marker updates
    /// included, and eases the FOV back to 28 over 1 s. "Center" returns the camera to the default
    /// point and "Palace" starts the palace trip; any other name only restores the FOV and the
    /// toolbar.
    /// </summary>
    public void StopFlyTown(string targetName)
    {
        isStart = true;
        iTween.Stop(Camera.mainCamera.gameObject);

        StopAllCoroutines();

        TweenFov(28.0f, 1.0f);

        if (targetName == "Center")
        {
            iTween.MoveTo(Camera.mainCamera.gameObject, iTween.Hash("position", defaultCameraPoint.position, "time", 1, "oncompletetarget", gameObject, "oncomplete", "OnCompleteStopFly"));

            iTween.MoveTo(movePoint, iTween.Hash("position", cameraCenterPoint.position, "time", 0.5f));
        }
        else if (targetName == "Palace")
        {

            DirectSelect("Palace");
        }

        AppearBottomButtons();        
    }

    /// <summary>
    /// Maps the enum to a named iTweenPath in the scene; the returned points are in travel order.
    /// </summary>
    Vector3[] GetCameraMovePath(PathType type)
    {
        string pathName = string.Empty;
        switch (type)
        {
            case PathType.FlyMyDock:
                pathName = "FlyMyDockPath";
                break;
            case PathType.FlyGacha:
                pathName = "FlyGachaPath";
                break;
            case PathType.FlyPalace:
                pathName = "FlyPalacePath";
                break;
            case PathType.FlyShop:
                pathName = "FlyShopPath";
                break;
            case PathType.FlySocialTree:
                pathName = "FlySocialTreePath";
                break;
            case PathType.MyDock:
                pathName = "MyDockPath";
                break;
            case PathType.Palace:
                pathName = "PalacePath";
                break;
            case PathType.Gacha:
                pathName = "GachaPath";
                break;
            case PathType.Shop:
                pathName = "ShopPath";
                break;
            case PathType.SocialTree:
                pathName = "SocialTreePath";
                break;
        }

        return iTweenPath.GetPath(pathName);
    }

    /// <summary>
    /// Picks where movePoint should go, which is the spot the camera faces on arrival.
    /// </summary>
    Vector3 GetCameraMoveTargetPath(PathType type)
    {
        Vector3 target = Vector3.zero;
        switch (type)
        {
            case PathType.FlyMyDock:
                target = objMydock.transform.position;
                break;
            case PathType.FlyGacha:
                target = objGacha.transform.position;
                break;
            case PathType.FlyPalace:
                target = objPalace.transform.position;
                break;
            case PathType.FlyShop:
                target = objShop.transform.position;
                break;
            case PathType.FlySocialTree:
                target = objSocialTree.transform.position;
                break;
            case PathType.MyDock:
                target = myDockPoint.position;
                break;
            case PathType.Palace:
                target = objPalace.transform.position;
                break;
            case PathType.Gacha:
                target = objGacha.transform.position;
                break;
            case PathType.Shop:
                target = objShop.transform.position;
                break;
            case PathType.SocialTree:
                target = objSocialTree.transform.position;
                break;
        }

        return target;
    }

    /// <summary>
    /// Reversed copy, so [A,B,C] becomes [C,B,A] and the return retraces the forward move.
    /// </summary>
    Vector3[] GetCameraMoveBackPath(PathType type)
    {
        Vector3[] path = GetCameraMovePath(type);
        Vector3[] backPath = new Vector3[path.Length];

        for (int i = 0; i < path.Length; i++)
        {
            backPath[i] = path[path.Length - 1 - i];
        }

        return backPath;
    }

    /// <summary>
    /// Both tweens last 2 s, so the camera and its look target arrive together. OnStartMove sets
    /// isStart so that LateUpdate aims the camera on the way.
    /// </summary>
    void CameraMove()
    {
        iTween.MoveTo(Camera.mainCamera.gameObject, iTween.Hash("path", GetCameraMovePath(selectedPath), "onstarttarget", gameObject, "onstart", "OnStartMove", "onupdatetarget", gameObject, "onupdate", "UpdateCameraMove", "oncompletetarget", gameObject, "oncomplete", "OnCompleteCameraMove", "time", 2.0f));
        iTween.MoveTo(movePoint, iTween.Hash("position", GetCameraMoveTargetPath(selectedPath), "time", 2.0f));
    }

    /// <summary>
    /// The callback handed to sub-controllers. For Gacha it clears isPopup before the tween, so
    /// LateUpdate resumes aiming during the return.
    /// </summary>
    void CameraMoveBack()
    {
        Debug.Log("CameraMoveBack");
        Debug.Log("selectedPath : " + selectedPath.ToString());

        switch (selectedPath)
        {
            case PathType.Gacha:
                isPopup = false;
                break;
        }
        iTween.MoveTo(movePoint, iTween.Hash("position", cameraCenterPoint.position, "time", 2.0f));
        iTween.MoveTo(Camera.mainCamera.gameObject, iTween.Hash("path", GetCameraMoveBackPath(selectedPath), "onstarttarget", gameObject, "onstart", "OnStartMove", "oncompletetarget", gameObject, "oncomplete", "OnCompleteCameraMoveBack", "time", 2.0f));
    }

    void OnStartMove()
    {
        Debug.Log("OnStartMove : " + isStart);

        isStart = true;
        isCameraMoving = true;
    }

    /// <summary>
    /// Hands control to the sub-controller for the path. MyDock instead hides the notice bar, calls
    /// cameraStop and clears isStart so the camera stops tracking movePoint. SocialTree has no case
    /// here because LoadSocialTree shows its UI.
    /// </summary>
    void OnCompleteCameraMove()
    {
        switch (selectedPath)
        {
            case PathType.Palace:
                palaceMain.GetComponent<PalaceController>().Load(CameraMoveBack, UpdateEvent);
                break;
            case PathType.Shop:
                shopMain.GetComponent<ShopController>().Load(CameraMoveBack);
                break;
            case PathType.Gacha:
                isPopup = true;
                GameData.state = GameState.GACHA;
                gachaMain.GetComponent<GachaController>().Load(CameraMoveBack);
                break;
            case PathType.MyDock:
                noticeBar.Hide();
                cameraStop();
                isStart = false;
                break;
        }

        Debug.Log("OnCompleteCameraMove");
    }

    void OnCompleteStopFly()
    {
        Debug.Log("OnCompleteStopFly");

        MainTagManager.Show();
        
        isStart = false;
        isLoading = false;
        isCameraMoving = false;
    }

    /// <summary>
    /// Returns early if a scene load has started, leaving the flags as they are. MyDock rebuilds
    /// the fleet so the port shows the current ships. isCameraMoving is cleared last, which lets
    /// clicks through again.
    /// </summary>
    void OnCompleteCameraMoveBack()
    {
        if (isLoading)
        {
            return;
        }

        MainTagManager.Show();
        noticeBar.Show();

        isStart = false;

        switch (selectedPath)
        {
            case PathType.MyDock:
                dockMain.GetComponent<DockController>().SelectModeOff();
                dockMain.SetActive(false);
                port.SetActive(true);
                ShowFleet();
                break;
            case PathType.Palace:
                AppearBottomButtons();
                break;
            case PathType.Shop:
                AppearBottomButtons();
                break;
            case PathType.Gacha:
                GameData.state = GameState.PLAY;
                AppearBottomButtons();
                break;
        }
        isCameraMoving = false;
    }

    void SavedFleet(bool isSuccess)
    {
        Debug.Log("SavedFleet : " + isSuccess);
    }

    /// <summary>
    /// Final leg: a 10 s linear return to the default point while the FOV eases back to 28 over 5
    /// s.
    /// </summary>
    void OnCompleteFly()
    {
        TweenFov(28.0f, 5.0f);

        iTween.MoveTo(Camera.mainCamera.gameObject, iTween.Hash("position", defaultCameraPoint.position, "easetype", iTween.EaseType.linear, "onstarttarget", gameObject, "onstart", "OnStartMove", "time", 10));
        iTween.MoveTo(movePoint, iTween.Hash("position", cameraCenterPoint.position, "time", 10));		
    }

    /// <summary>
    /// Widens the FOV to 90 over 5 s. The camera uses the given time with linear easing, while
    /// movePoint takes 10 s.
    /// </summary>
    void FlyITween(PathType type, string onComplete, float time)
    {
        TweenFov(90.0f, 5.0f);

        iTween.MoveTo(Camera.mainCamera.gameObject, iTween.Hash("path", GetCameraMovePath(type), "easetype", iTween.EaseType.linear, "onstarttarget", gameObject, "onstart", "OnStartMove", "oncompletetarget", gameObject, "oncomplete", onComplete, "time", time));
        iTween.MoveTo(movePoint, iTween.Hash("position", GetCameraMoveTargetPath(type), "time", 10));		
    }

    /// <summary>
    /// Starts from the camera's current FOV, so easing 28 to 90 over 5 s gives 59 at fovTime 0.5.
    /// </summary>
    void TweenFov(float targetFov, float duration)
    {
        this.targetFov = targetFov;
        fovDuration = duration;
        fovTime = 0;
        currentFov = Camera.mainCamera.fieldOfView;
        changeFov = true;
    }

    /// <summary>
    /// Restarts the current easing from the camera's present FOV after one fixed step, keeping the
    /// same target and duration.
    /// </summary>
    IEnumerator RestartFov()
    {
        fovTime = 1;
        yield return new WaitForFixedUpdate();

        fovTime = 0;
        currentFov = Camera.mainCamera.fieldOfView;
        changeFov = true;
    }

    void OnCompleteFlyMydock()
    {
        FlyITween(PathType.FlyPalace, "OnCompleteFlyPalace", flyMovingDuration);
    }

    void OnCompleteFlyPalace()
    {
        FlyITween(PathType.FlyGacha, "OnCompleteFlyGacha", flyMovingDuration);
    }

    void OnCompleteFlyGacha()
    {
        FlyITween(PathType.FlyShop, "OnCompleteFlyShop", flyMovingDuration);
    }

    void OnCompleteFlyShop()
    {
        FlyITween(PathType.FlySocialTree, "OnCompleteFly", flyMovingDuration);
    }

    void DisappearBottomButtons()
    {
        // The toolbar slides out to local x 640 after a 0.2 s delay; AppearBottomButtons brings it
        // back to 0 with no delay.
        iTween.MoveTo(mainBottomToolBar, iTween.Hash("x", 640, "isLocal", true, "delay", 0.2f, "time", 0.5f));
    }

    void AppearBottomButtons()
    {
        iTween.MoveTo(mainBottomToolBar, iTween.Hash("x", 0, "isLocal", true, "time", 0.5f));
    }

    private void UpdateEvent()
    {
        StartCoroutine(UpdateEventNotice());
    }

    /// <summary>
    /// Event markers. The "NewShip" effect over the dock is created once and then shown or hidden.
    /// The "NewCompleteQuest" effect on the palace is created while a quest can be completed and
    /// destroyed otherwise.
    /// </summary>
    private IEnumerator UpdateEventNotice()
    {
        yield return new WaitForFixedUpdate();
        
        if (EventManager.IsNewShip())
        {
            GameObject AreaEffect = GameObject.Find("NewShip");
            if (AreaEffect == null)
            {
                AreaEffect = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.EFFECT, "Area");
                AreaEffect.transform.parent = objMydock.transform;
                AreaEffect.transform.localPosition = new Vector3(0, 0, -2.0f);
                AreaEffect.transform.localEulerAngles = Vector3.zero;
                AreaEffect.name = "NewShip";
            }
            AreaEffect.SetActive(true);
        }
        else
        {
            GameObject AreaEffect = GameObject.Find("NewShip");
            if (AreaEffect)
            {
                AreaEffect.SetActive(false);
            }
        }

        if (EventManager.PossibleCompleteQuest() != null)
        {
            GameObject AreaEffect = GameObject.Find("NewCompleteQuest");
            if (AreaEffect == null)
            {
                AreaEffect = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.EFFECT, "Area");
                AreaEffect.transform.parent = objPalace.transform;
                AreaEffect.transform.localPosition = Vector3.zero;
                AreaEffect.transform.localEulerAngles = Vector3.zero;
            }
            AreaEffect.name = "NewCompleteQuest";
        }
        else
        {
            GameObject destroyObject = GameObject.Find("NewCompleteQuest");
            if (destroyObject != null)
            {
                Destroy(destroyObject);
            }
            if (GameObject.Find("NewCompleteQuest") != null)
            {
                Destroy(GameObject.Find("NewCompleteQuest"));
            }
        }
    }

    private void ClosePopup()
    {
        isPopup = false;
    }

    /// <summary>
    /// Opens a menu: it blocks clicks and hides the tags and toolbar. OnCompletePopupBack undoes
    /// all three.
    /// </summary>
    private void StartPopup()
    {
        isPopup = true;

        MainTagManager.Hide();
        DisappearBottomButtons();
    }

    private void OnCompletePopupBack()
    {
        ClosePopup();
        MainTagManager.Show();
        AppearBottomButtons();
    }	
	
	#endregion
}

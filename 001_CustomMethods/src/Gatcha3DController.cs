/*
 * Runs a 3D gacha draw: the player drags one of three cannon cylinders back and releases it to
 * fire. A bomb then flies to a box, the boxes vanish and the received ship is revealed with a
 * detail popup. Start reads the gacha kind stored in PlayerPrefs, locates the scene objects under
 * the matching group and caches each cylinder's rest position in shipProps. Update turns the mouse
 * drag into pull-back and, on release, either springs the cylinder back or calls Fire. Fire
 * charges currency, starts the server request and launches iTween moves whose completion callbacks
 * chain through coroutines to the reveal, which waits on selectedShip being set by the network
 * callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Gatcha3DController : MonoBehaviour
{
    /// <summary>
    /// Filled in Start from children named "Cylinder1", "Cylinder2" and so on; its length drives
    /// that loop, so cannons, boxes and cannonEffectPositions are indexed with the same range.
    /// </summary>
    public GameObject[] ships;
    public GameObject[] cannons;
    public GameObject treasure;
    private GameObject bomb;
    /// <summary>
    /// Indexed by the cannon index from whichCannon; bomb holds whichever one the current shot
    /// launched.
    /// </summary>
    public GameObject[] bombs;
    public GameObject goBackButton;
    public GameObject[] boxes;
    public GameObject disappearingGroup;
    public GameObject cannonEffect;
    public GameObject bombEffect;
    public GameObject lightEffect;
    /// <summary>
    /// Compared with the downward pointer travel in pixels since the grab; a release below it
    /// counts as weak, and the cylinder springs back without firing.
    /// </summary>
    public float thresholdOfStretch;
    /// <summary>
    /// Duration in seconds of the spring tween that returns a cylinder to its rest position.
    /// </summary>
    public float recoverTime;
    private bool weakStretch;
    public GameObject[] cannonEffectPositions;
    public GameObject[] bombEffectPositions;
    public GameObject[] lightEffectPositions;
    private GameObject tabbedObject;
    private GameObject monster;
    private bool mouseDown;
    private bool shipSelected;
    private bool shieldVisible;
    private Vector3 firstTabMousePosition;
    private Vector3 firstTabOffset;
    private bool cannonScene;
    public GameObject cannonPoint;
    private GameObject cylinder;
    /// <summary>
    /// Keyed by a cylinder's instance ID and by strings built from that ID plus "_index",
    /// "_shotSpot", "_floating" or "_position"; Fire and CylinderRecover read the "_position" entry
    /// as the rest position.
    /// </summary>
    Hashtable shipProps = new Hashtable();
    public GameObject islandCamera;
    public GameObject popup;
    public GameObject moneyText;
    public GameObject cameraFire;
    public GameObject targetSelection;
    public GameObject energyEffect;
    public GameObject movingTreasureIsland;
    public GameObject waterFoam;
    public GameObject gachaObjects;
    /// <summary>
    /// Set in Awake from PlayerPrefs "GachaType"; gachaType() maps it to 1, 2 or 3.
    /// </summary>
    public string currentSceneName = string.Empty;
    /// <summary>
    /// Stays null until the server returns a ship; the reveal polls it before building the treasure
    /// object.
    /// </summary>
    private ShipProperty selectedShip;
    public GameObject dockDetail; 
    public GameObject panelRoot;
    public GameObject bottomMenuBar;
    private GameObject anchorCenter;
    /// <summary>
    /// 1 pays gold, 2 pays SP, 3 pays MC; Update uses 2 and 3 to refresh extraLabel with the
    /// matching balance.
    /// </summary>
    int gachaStyle;
    /// <summary>
    /// Input is ignored until the intro camera tween reports completion through OnGachaMoveEnd.
    /// </summary>
    bool cameraMoveDone;

    public UILabel extraLabel;
    public GameObject fteButton;
    public GameObject oneMoreButton;
    enum GachaType { NORMAL, SOCIAL, COIN };

    public MainTopController topBarController;

    /// <summary>
    /// While true, Update skips all input; set when the purchase dialog opens and cleared by
    /// OnPurchaseMCCancel.
    /// </summary>
    private bool isPopup;
    private Color currentShipColor;
    private RaycastHit hit;
    private Ray ray;
    /// <summary>
    /// Captured in Start before the intro tween and restored by ResetGacha.
    /// </summary>
    Vector3 resetCameraPosition = Vector3.zero;
    string ticketID = string.Empty;

    public static bool intro = true;

    /// <summary>
    /// Maps a cylinder name to a 0-based index; any name other than "Cylinder1" or "Cylinder2"
    /// gives 2, so "Cylinder3" gives 2.
    /// </summary>
    int whichCannon(string cylinderName)
    {
        if (cylinderName.Equals("Cylinder1"))
            return 0;
        else if (cylinderName.Equals("Cylinder2"))
            return 1;
        else
            return 2;
    }

    public void FTEGachaOK()
    {
        NGUITools.SetActive(dockDetail, false);
    }

    /// <summary>
    /// Hooks ButtonDelegate onto every UIEventListener below this object and reads the gacha kind
    /// before Start needs it.
    /// </summary>
    void Awake()
    {
	    UIEventListener[] listener = gameObject.GetComponentsInChildren<UIEventListener> ();

	    foreach (UIEventListener item in listener)
	    {
		    item.onClick += ButtonDelegate;
	    } 

        currentSceneName = PlayerPrefs.GetString("GachaType");

        // Used as the parent for every popup and purchase dialog shown here.
        anchorCenter = transform.FindChild("Anchor_Center").gameObject;
    }

    void Start()
    {
        // The GachaCurrency group is hidden for kinds 1 and 3; for kind 2 its friend background is
        // shown.
        Transform LabelTF = panelRoot.transform.FindChild("GachaCurrency");
        GameObject characterTF = null;
        Transform socialTF = LabelTF.FindChild("ExtraLabel");
        Transform bgTF = LabelTF.FindChild("bg_friend");

        if (topBarController)
            topBarController.Load();

        if (socialTF != null)
        {
            extraLabel = socialTF.GetComponent<UILabel>();
        }

        // For example, "SpecialGacha" gives 2, so the SocialObjects group is activated.
        gachaStyle = gachaType(currentSceneName);
        if (gachaStyle == 1)
        {
            NGUITools.SetActive(LabelTF.gameObject, false);
            characterTF = gachaObjects.transform.FindChild("NormalObjects").gameObject;
        }
        else if (gachaStyle == 2)
        {
            NGUITools.SetActive(bgTF.gameObject, true);
            characterTF = gachaObjects.transform.FindChild("SocialObjects").gameObject;
        }
        else if (gachaStyle == 3)
        {
            NGUITools.SetActive(LabelTF.gameObject, false);
            characterTF = gachaObjects.transform.FindChild("GalreviaStarObjects").gameObject;
        }

        if (characterTF)
        {
            NGUITools.SetActive(characterTF, true);
            disappearingGroup = characterTF.transform.FindChild("DisappearingObjects").gameObject;
            cannonEffect = characterTF.transform.FindChild("Cannons").FindChild("cannon_fire").gameObject;

            // Saved so PostFire can return the cannon_fire effect to its start point after Play
            // has moved it to a cannon.
            initEffectPosition = cannonEffect.transform.position;
            NGUITools.SetActive(cannonEffect, false);
            Transform t = characterTF.transform.FindChild("Cannons").FindChild("ZOffset");

            if (t)
            {
                energyEffect = t.gameObject;
            }
        }

        EventManager.UseDayGacha ();

        mouseDown = false;
        cannonScene = true;

        // Uses 1-based child names: i = 0 finds "Cylinder1", "Cannon1", "Box1" and
        // "Cannon1Position". Rest positions are recorded here, before any drag moves a cylinder.
        for (int i = 0; i < ships.Length; i++)
        {
            ships[i] = characterTF.transform.FindChild("Cannons").FindChild("Cylinder" + (i + 1)).gameObject;
            cannons[i] = characterTF.transform.FindChild("Cannons").FindChild("Cannon" + (i + 1)).gameObject;
            boxes[i] = characterTF.transform.FindChild("DisappearingObjects").FindChild("Box" + (i + 1)).gameObject;
            cannonEffectPositions[i] = characterTF.transform.FindChild("Cannons").FindChild("cannon_fire").FindChild("Cannon" + (i+1) + "Position").gameObject;

            int hashCode = ships[i].GetInstanceID();

            if (!shipProps.ContainsKey(ships[i].GetInstanceID()))
                shipProps.Add(hashCode, ships[i]);
            shipProps.Add(hashCode + "_index", i + 1);
            // GameObject.Find with a "parent/child" path looks up the ShotSpot child under the
            // cylinder's name.
            shipProps.Add(hashCode + "_shotSpot", GameObject.Find(ships[i].name + "/ShotSpot"));
            shipProps.Add(hashCode + "_floating", ships[i].GetComponent<ShipFloating>());
            shipProps.Add(hashCode + "_position", ships[i].transform.position);
        }

        // MoveFrom places the camera at the start of CameraPath3 and moves it back to this saved
        // local position over 0.5 s, then calls OnGachaMoveEnd.
        resetCameraPosition = Camera.main.transform.localPosition;
        iTween.MoveFrom(Camera.main.gameObject, iTween.Hash("path", iTweenPath.GetPath("CameraPath3"),
                                                                    "easetype", "linear",
                                                                    "time", 0.5f,
                                                                    "islocal", true,
                                                                    "oncomplete", "OnGachaMoveEnd",
                                                                    "oncompletetarget", this.gameObject
                                                                    ));
        if (movingTreasureIsland != null)
            ShakeIsland();
        ShowBottomMenuBar(SHOW_GACHAVIEW);
        EnergeEffectOff();
        NGUITools.SetActive(dockDetail, false);
        if (targetSelection != null)
            NGUITools.SetActive(targetSelection, false);
        // SoundPlay picks the first, second or third clip name according to the gacha kind.
        SoundPlay("9_3", "9_3", "9_12");

        FTEManager.ShowFTE("Gacha", "FTEGacha", null, 310, 250, true);
        FTEManager.ShowFTEArrow(new Vector3(0, -90, 0), Vector3.zero);
    }

    /// <summary>
    /// Restores the aiming state for another draw: boxes visible, island camera off, main camera
    /// back on and repositioned, the last treasure destroyed, and selectedShip cleared so the next
    /// reveal waits for a new server result. cameraMoveDone is set at once, so input is accepted
    /// while the intro path replays.
    /// </summary>
    void ResetGacha()
    {
        NGUITools.SetActive(disappearingGroup, true);
        ShowBottomMenuBar(SHOW_GACHAVIEW);
        NGUITools.SetActive(islandCamera, false);

        // The main camera was disabled in WaitAndChangeCamera, and Camera.main only returns an
        // enabled camera, so it is found by tag instead.
        Camera camera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
        camera.enabled = true;

        cannonScene = true;
        cameraMoveDone = true;
        Camera.main.transform.localPosition = resetCameraPosition;
        Destroy(treasure);
        selectedShip = null;

        SoundPlay("9_3", "9_3", "9_12");

        iTween.MoveFrom(Camera.main.gameObject, iTween.Hash("path", iTweenPath.GetPath("CameraPath3"),
                                                                    "easetype", "linear",
                                                                    "time", 0.5f,
                                                                    "islocal", true,
                                                                    "oncomplete", "OnGachaMoveEnd",
                                                                    "oncompletetarget", this.gameObject
                                                                    ));
    }

    /// <summary>
    /// Switches on the parent's name because the listener sits on a child of the button object.
    /// </summary>
    void ButtonDelegate(GameObject obj)
    {
        switch (obj.transform.parent.name)
        {
            case "BtnBack_Center":
                LoadingManager.LoadScene (LoadingManager.LoadType.UI, "MainForNGUI");
                break;

            case "BtnAgain":
                ResetGacha();
                NGUITools.SetActive(dockDetail, false);
                break;

            case "BtnBack_Left":
                LoadingManager.LoadScene (LoadingManager.LoadType.UI, "MainForNGUI");
                    break;
        }
    }

    /// <summary>
    /// SHOW_IDEL hides the bar while a shot plays, SHOW_GACHAVIEW shows only the centre back
    /// button, and SHOW_SHOWVIEW shows Again and the left back button.
    /// </summary>
    void ShowBottomMenuBar(int showType)
    {
        if (showType == SHOW_IDEL)
        {
            bottomMenuBar.SetActive(false);
        }
        else if (showType == SHOW_GACHAVIEW)
        {
            bottomMenuBar.SetActive(true);
            bottomMenuBar.transform.FindChild("BtnAgain").gameObject.SetActive(false);
            bottomMenuBar.transform.FindChild("BtnBack_Left").gameObject.SetActive(false);
            bottomMenuBar.transform.FindChild("BtnBack_Center").gameObject.SetActive(true);
        }
        else if (showType == SHOW_SHOWVIEW)
        {
            bottomMenuBar.SetActive(true);
            bottomMenuBar.transform.FindChild("BtnAgain").gameObject.SetActive(true);
            bottomMenuBar.transform.FindChild("BtnBack_Left").gameObject.SetActive(true);
            bottomMenuBar.transform.FindChild("BtnBack_Center").gameObject.SetActive(false);
        }
    }

    void OnGachaMoveEnd()
    {
        cameraMoveDone = true;
    }

    private void ShakeIsland()
    {
    }

    private const int SHOW_IDEL = 0;
    private const int SHOW_GACHAVIEW = 1;
    private const int SHOW_SHOWVIEW = 2;

    private const int GACHA_RANDOM = 1;
    private const int GACHA_NAMED = 2;

    void OnGUI()
    {
    }

    /// <summary>
    /// Runs after this frame's tweens have moved the camera, keeping it aimed at cannonPoint; once
    /// cannonScene is false, the camera is free for the shake.
    /// </summary>
    void LateUpdate()
    {
        if (cannonScene && Camera.main)
        {
            Camera.main.gameObject.transform.LookAt(cannonPoint.transform.position);
        }
    }

    void Nothing(bool bflag)
    {
    }

    void Update()
    {
        // Balances refresh every frame, even while a popup blocks input.
        if (gachaStyle == 2)
        {
            extraLabel.text = Player.GetPlayer().SP.ToString();
        }
        else if (gachaStyle == 3)
        {
            extraLabel.text = Player.GetPlayer().MC.ToString();
        }

        if (isPopup)
            return;

        if (cannonScene && cameraMoveDone)
        {
            if(Camera.mainCamera == null)
            {
                return;
            }
            ray = Camera.mainCamera.ScreenPointToRay(Input.mousePosition);
            // tabbedObject is cleared on each press, so a new drag starts from a fresh raycast.
            if (Input.GetMouseButtonDown(0))
            {
                mouseDown = true;
                tabbedObject = null;

            }
            if (Input.GetMouseButtonUp(0))
            {
                mouseDown = false;
                if (shipSelected)
                {
                    shipSelected = false;
                    EnergeEffectOff();
                    // A weak pull springs back. Otherwise Fire runs, and when it refuses (full
                    // dock or short currency), the cylinder also springs back. A successful shot
                    // clears cannonScene, stopping input until ResetGacha.
                    if (weakStretch)
                        CylinderRecover(cylinder);
                    else
                    {
                        if (Fire(cylinder) == false)
                            CylinderRecover(cylinder);
                        else
                            cannonScene = false;
                    }
                }
                tabbedObject = null;
                cylinder = null;
            }

            if (mouseDown)
            {
                // While the button is held, the first hit tagged "Ship" becomes the dragged
                // cylinder; shipSelected prevents switching cylinders mid-drag.
                if (Physics.Raycast(ray, out hit))
                {
                    tabbedObject = hit.collider.gameObject;
                    if (tabbedObject.CompareTag("Ship") && !shipSelected)
                    {
                        shipSelected = true;
                        cylinder = tabbedObject;
                        // The cylinder's world position at grab time is the base the pull offset
                        // is subtracted from.
                        firstTabOffset = tabbedObject.transform.position;
                        firstTabMousePosition = Input.mousePosition;
                        int num = whichCannon(tabbedObject.name);
                        cannons[num].gameObject.GetComponent<Animation>().Play("StandBy");
                        if (energyEffect != null)
                        {
                            // The energy effect and its sound only start when the energy object
                            // was found under the Cannons group.
                            Play(energyEffect, cannonEffectPositions, tabbedObject);
                            SoundPlay("9_4", "9_9", "9_13");
                        }
                    }
                }

                if (shipSelected)
                {
                    Vector3 mousePos = Input.mousePosition;
                    mousePos.z = 1;
                    Vector3 realPos = Camera.mainCamera.ScreenToWorldPoint(mousePos);

                    Vector3 mousePosition = Input.mousePosition;

                    // vector3.y is how many pixels the pointer has moved down since the grab.
                    Vector3 vector3 = firstTabMousePosition - mousePosition;
                    // Only travel between 0 and 50 px moves the cylinder: at 25 px it drops 0.17
                    // in y and 0.5 in z. Past 50 px it keeps its last position.
                    if (vector3.y > 0 && vector3.y < 50)
                    {
                        Vector3 nextOffset = firstTabOffset - new Vector3(0.0f, 0.0068f * vector3.y, vector3.y * 0.02f);
                        cylinder.transform.position = nextOffset;
                    }

                    // Recomputed every frame, so only the pull at the moment of release decides
                    // whether the shot is weak.
                    if (vector3.y < thresholdOfStretch)
                        weakStretch = true;
                    else
                        weakStretch = false;
                }

            }
        }
    }

    /// <summary>
    /// Activates the effect and moves it to the slot matching obj's cannon index.
    /// </summary>
    private void Play(GameObject effect, GameObject[] positions, GameObject obj)
    {
        int num = whichCannon(obj.name);
        NGUITools.SetActive(effect, true);
        effect.transform.position = positions[num].transform.position;
    }

    private void SoundPlay(string soundType1, string soundType2, string soundType3)
    {
        int gachaType = this.gachaType(currentSceneName);
        switch (gachaType)
        {
            case 1:
                SoundManager.PlayUISfx(soundType1);
                break;
            case 2:
                SoundManager.PlayUISfx(soundType2);
                break;
            case 3:
                SoundManager.PlayUISfx(soundType3);
                break;
        }
    }

    /// <summary>
    /// Springs the cylinder back to its cached rest position over recoverTime and plays the
    /// cannon's "Bomb" animation.
    /// </summary>
    private void CylinderRecover(GameObject obj)
    {
        Vector3 position = (Vector3)shipProps[obj.GetInstanceID() + "_position"];
        int num = whichCannon(obj.name);
        iTween.MoveTo(obj, iTween.Hash("time", recoverTime, "position", position,
                                       "easetype", "spring"));
        cannons[num].GetComponent<Animation>().Play("Bomb");
    }

    void AddDock()
    {
        AddDockPage(true);
    }

    /// <summary>
    /// When the dock pages are already at the maximum, an OK popup leads to
    /// CancelToAddDockPosition. Otherwise a yes/no popup quotes the MC price of another page.
    /// </summary>
    void AddDockPage(bool bFlag)
    {
        if (DockData.GetTotalPage() >= GameData.GetMaxDock())
        {
            NotifyPopup.Show (anchorCenter, L.Popup (new string[] { "gacha", "dock", "full" }), NotifyPopup.eDialogStyle.NOTIFY_OK, CancelToAddDockPosition, 330);
        }
        else
        {
            string text = string.Empty;
            text = L.Replace(L.Popup(new string[] { "gacha", "adddock" }), new string[] { GameData.GetAddDockMC().ToString() });

            NotifyPopup.Show(anchorCenter, text, NotifyPopup.eDialogStyle.NOTIFY_YESNO, AddDockPosition, 330);
        }
    }

    /// <summary>
    /// Always passes false, so closing the "dock full" notice returns to the main scene.
    /// </summary>
    void CancelToAddDockPosition(bool bflag)
    {
        AddDockPosition(false);
    }

    /// <summary>
    /// On "ok", a page is added without any MC check here; "err" does nothing.
    /// </summary>
    void MCPurchaseOK(string type, object value)
    {
        switch (type)
        {
            case "ok":
                if (!Player.GetPlayer().AddTotalDockPage())
                {
                    Debug.Log("not enought money or dock is full");
                    return;
                }
                break;
            case "err":
                break;
        }
    }

    /// <summary>
    /// Yes with enough MC adds a page and then deducts the price; if adding fails, nothing is
    /// charged. Too little MC opens the purchase dialog and blocks input. No leaves for the main
    /// scene.
    /// </summary>
    void AddDockPosition(bool bFlag)
    {
        if (bFlag)
        {
            if(Player.GetPlayer().MC >= GameData.GetAddDockMC())
            {            
             if (!Player.GetPlayer().AddTotalDockPage())
                {
                    Debug.Log("not enought money or dock is full");
                    return;
                }
                Player.GetPlayer().UseMC(GameData.GetAddDockMC());
            } else
            {
				isPopup = true;
				PurchaseStarDialog.Show(anchorCenter, OnPurchaseMCCancel);
            }
        }
        else
        {
            LoadingManager.LoadScene(LoadingManager.LoadType.UI, "MainForNGUI");
        }
    }

	/// <summary>
	/// Callback of the "need more MC" popup from Fire; yes opens the purchase dialog.
	/// </summary>
	void OnPurchaseMCPopup(bool bFlag)
	{
		if(bFlag)
		{
			isPopup = true;
			PurchaseStarDialog.Show(anchorCenter, OnPurchaseMCCancel);
		}
	}

	void OnPurchaseMCCancel()
	{
		isPopup = false;
	}

    /// <summary>
    /// Each dock page holds 9 ships: with 2 pages, at 18 ships the add-dock flow runs and the shot
    /// is refused. Otherwise the price for the gacha kind is charged before GachaCall, so the
    /// server request only starts after payment. A failed charge shows a shortage popup and returns
    /// false.
    /// </summary>
    bool Fire(GameObject obj)
    {
        if (Player.GetPlayer().Ships.Count >= Player.GetPlayer().GetTotalDockPage() * 9)
        {
            AddDock();
            return false;
        }

        int gachaType = this.gachaType(currentSceneName);

        if ( gachaType == 1 )
        {
            if (!Player.GetPlayer().UseGP(GameData.GetGoldGachaPrice()))
            {
                NotifyPopup.Show(anchorCenter, L.PopupGPShortage(), NotifyPopup.eDialogStyle.NOTIFY_OK, Nothing, 330);
                return false;
            }

            GachaCall(GachaType.NORMAL);
        }
        else if (gachaType == 2)
        {
            if (!Player.GetPlayer().UseSP(GameData.GetSocialGachaPrice()))
            {
                NotifyPopup.Show(anchorCenter, L.PopupSPShortage(), NotifyPopup.eDialogStyle.NOTIFY_OK, Nothing, 330);
                return false;
            }

            GachaCall(GachaType.SOCIAL);
        }
        else if (gachaType == 3)
        {
            if (!Player.GetPlayer().UseMC(GameData.GetCoinGachaPrice()))
            {
                NotifyPopup.Show(anchorCenter, L.PopupMCMore(), NotifyPopup.eDialogStyle.NOTIFY_YESNO, OnPurchaseMCPopup, 330);
                return false;
            }

            GachaCall(GachaType.COIN);
        }

        // Hides the bottom bar for the duration of the shot.
        ShowBottomMenuBar(SHOW_IDEL);

        Transform useEffect = gachaObjects.transform.FindChild("CommonObjects").FindChild("UseEffect");
        if (useEffect != null)
        {
            NGUITools.SetActive(useEffect.gameObject, true);
        }

        SoundPlay("9_5", "9_5", "9_5");
        Play(cannonEffect, cannonEffectPositions, obj);

        // Rest position the cylinder snaps back to in the 0.04 s spring tween below, which then
        // calls PostFire.
        Vector3 objPosition = (Vector3)shipProps[obj.GetInstanceID() + "_position"];

        Vector3 boxPosition;
        int num = whichCannon(obj.name);

        if (targetSelection != null)
        {
            targetSelection.transform.position = bombEffectPositions[num].transform.position;
            NGUITools.SetActive(targetSelection, true);
        }

        bomb = bombs[num];
        boxPosition = boxes[num].transform.position;
        NGUITools.SetActive(bomb, true);

        // The path name is 1-based: cannon index 0 uses "BombPath1".
        string path = "BombPath";
        path = path + (num + 1).ToString();

        // The bomb starts at the path's first point and follows it for 3 s to the matching box; on
        // completion PostBomb triggers the explosion.
        bomb.transform.position = iTweenPath.GetPath(path)[0];
        iTween.MoveTo(bomb, iTween.Hash("x", boxPosition.x,
                                        "y", boxPosition.y,
                                        "z", boxPosition.z,
                                        "time", 3f,
                                        "onCompleteTarget", this.gameObject,
                                        "oncomplete", "PostBomb",
                                        "oncompleteparams", obj,
                                        "path", iTweenPath.GetPath(path),
                                        "easeType", iTween.EaseType.linear));

        iTween.MoveTo(obj, iTween.Hash("time", 0.04f, "position", objPosition,
                                       "easetype", "spring",
                                       "oncomplete", "PostFire",
                                       "oncompleteparams", obj,
                                       "oncompletetarget", this.gameObject));

        cannons[num].GetComponent<Animation>().Play("Bomb");

        return true;
    }

    /// <summary>
    /// Runs about 0.04 s after firing: it shakes the main camera, raises and fades the money text,
    /// returns the cannon effect to its start point and, after one more second, switches to the
    /// island view.
    /// </summary>
    void PostFire(GameObject obj)
    {
        int index = whichCannon(obj.name);
        float effectZpos = 0f;

        if (index == 1)
            effectZpos = -1.773431f;
        else if (index == 2)
            effectZpos = 1.924855f;

        iTween.ShakePosition(Camera.main.gameObject, new Vector3(0.2f, 0.35f, 0f), 0.6f);

        if (moneyText != null)
        {
            iTween.FadeTo(moneyText, 1f, 0.5f);
            iTween.MoveBy(moneyText, new Vector3(0f, 0.5f, 0f), 0.5f);
        }

        cannonEffect.transform.position = initEffectPosition;

        StartCoroutine(WaitAndChangeCamera(1.0f, obj));
    }

    private void EnergeEffectOff()
    {
        if (energyEffect != null)
        {
            NGUITools.SetActive(energyEffect, false);
        }

        AlsoWaterFoamOff();
    }

    private void AlsoWaterFoamOff()
    {
        if (waterFoam != null)
        {
            NGUITools.SetActive(waterFoam, false);
        }
    }

    Vector3 initEffectPosition = Vector3.zero;

    /// <summary>
    /// Enables the island camera and disables the main camera; later shakes target the island
    /// camera.
    /// </summary>
    IEnumerator WaitAndChangeCamera(float waitTime, GameObject obj)
    {
        yield return new WaitForSeconds(waitTime);

        NGUITools.SetActive(islandCamera, true);

        Camera camera = Camera.main;
        camera.enabled = false;

        CameraMoveDone(obj);
    }

    private void CameraMoveDone(GameObject obj)
    {
        Bomb(obj);
    }

    /// <summary>
    /// Completion callback of the 3 s bomb tween.
    /// </summary>
    private void PostBomb(GameObject obj)
    {
        Explosion(obj);
    }

    private void Bomb(GameObject obj)
    {
        int num = whichCannon(obj.name);
    }

    private void BoxesDisappear()
    {
        NGUITools.SetActive(disappearingGroup, false);
    }

    private void BombDisappear()
    {
        NGUITools.SetActive(bomb, false);
    }

    /// <summary>
    /// Picks index 0 or 1, since Random.Range with ints excludes the upper bound.
    /// </summary>
    private GameObject RandomShip()
    {
        int num = UnityEngine.Random.Range(0, 2);
        List<ShipProperty> ships = Player.GetPlayer().Ships;

        selectedShip = ships[num];

        return selectedShip.CreateGameObject();
    }

    /// <summary>
    /// Two calls in sequence: the first fetches a ticket, which is stored in ticketID and passed
    /// with the gacha kind to the second.
    /// </summary>
    private void GachaCall(GachaType type)
    {
        Debug.Log("GachaCall type : " + type);

        NetworkManager.CallWithLoadingProgress<string>( (ticket) =>
        {
           ticketID = ticket;
           GetGachaShip(ticket, type);
        }, "GachaService.GetGachaTicket");
    }

    private void GetGachaShip(string ticket, GachaType type)
    {        
        Debug.Log("GetGachaShip ticket : " + ticket + "  type : " + type);
        NetworkManager.CallWithLoadingProgress<ShipProperty>( (ship) =>
        {
          OnShipPropertyReceived(ship);
        }, "GachaService.GetCacha", new object[] { ticket, (int)type });
    }

    /// <summary>
    /// A null result reports a network failure and leaves selectedShip null; otherwise the ship
    /// becomes the reveal target and is added to the player.
    /// </summary>
    void OnShipPropertyReceived(ShipProperty shipProperty)
    {        
        if (shipProperty == null)
        {
            GameData.NetworkFail();

            return;
        }

        selectedShip = shipProperty;
        Player.GetPlayer().AddShip(shipProperty);
    }

    /// <summary>
    /// Checks once per second and keeps polling for as long as selectedShip stays null.
    /// </summary>
    IEnumerator waitForever(GameObject obj, System.Action<GameObject> action)
    {
        while(selectedShip == null)
        {
            yield return new WaitForSeconds(1f);    
        }

        action(obj);
    }

    /// <summary>
    /// Places the ship relative to its box: z −1, y +0.6 and x −0.5, then x −0.5 more for index 2
    /// and +0.5 for index 1, giving net x offsets of −0.5, 0 and −1.0 for indices 0, 1 and 2. NGUI
    /// tweens then scale it from 0.8 to 1.2 and move it from there to a fixed point over 2 s, while
    /// turning it from 270° to 240° over 2.5 s.
    /// </summary>
    private void RealTresureShow(GameObject obj)
    {
        float duration = 2.0f;

        int index = whichCannon(obj.name);
        Vector3 position = boxes[index].transform.position;

        position.z -= 1f;
        position.x -= 0.5f;
        position.y += 0.6f;

        if (index == 2)
            position.x -= 0.5f;
        else if (index == 1)
            position.x += 0.5f;

        treasure = selectedShip.CreateGameObject();

        Debug.Log("Ship Name : " + selectedShip.ID);

        treasure.transform.position = position;
        treasure.transform.Rotate(new Vector3(0f, 270f, 0f));
        // The ship's own Animation is disabled while the tweens drive it.
        treasure.GetComponent<Animation>().enabled = false;

        TweenScale ts = treasure.AddComponent<TweenScale> ();
        ts.duration = duration;
        ts.tweenGroup = 0;
        ts.from = new Vector3(0.8f, 0.8f, 0.8f);
        ts.to = new Vector3(1.2f, 1.2f, 1.2f);

        TweenPosition tp = treasure.AddComponent<TweenPosition> ();

        tp.duration = duration;
        tp.method = UITweener.Method.EaseOut;
        tp.style = UITweener.Style.Once;
        tp.from = new Vector3(0f, 3f, 49f);
        tp.from = position;
        tp.to = new Vector3(-1.45f, 3.8f, 47.12285f);

        TweenRotation tr = treasure.AddComponent<TweenRotation> ();

        tr.method = UITweener.Method.Linear;
        tr.style = UITweener.Style.Once;
        tr.duration = duration + 0.5f;
        tr.to = new Vector3(0f, 240f, 0f);
        tr.from = new Vector3(0f, 270f, 0f);

        NGUITools.SetActive(treasure, true);
    }

    private void TreasureShow(GameObject obj)
    {
        RealTresureShow(obj);
    }

    /// <summary>
    /// The main camera is off by now, so the shake targets islandCamera. The bomb effect appears at
    /// this cannon's bomb slot, the boxes and bomb are hidden, and one second later the reveal is
    /// attempted.
    /// </summary>
    private void Explosion(GameObject obj)
    {
        iTween.ShakePosition(islandCamera, new Vector3(0.2f, 0.35f, 0f), 1.2f);
        SoundPlay("9_7", "9_10", "9_14");
        Play(bombEffect, bombEffectPositions, obj);

        if (targetSelection != null)
            NGUITools.SetActive(targetSelection, false);
        if (cameraFire != null)
            NGUITools.SetActive(cameraFire, true);
        if (goBackButton != null)
            NGUITools.SetActive(goBackButton, true);

        BoxesDisappear();
        BombDisappear();
        StartCoroutine(WaitAfterBomb(1.0f, obj));
    }

    IEnumerator WaitAfterBomb(float waitTime, GameObject obj)
    {
        yield return new WaitForSeconds(waitTime);
        WaitingForShip (obj);
    }

    /// <summary>
    /// If the server result is still pending, a loading indicator is shown and AfterBomb waits for
    /// the poll; otherwise the reveal starts at once.
    /// </summary>
    void WaitingForShip (GameObject obj)
    {
        if (selectedShip == null)
        {
            ServerLoading.Show ();
            StartCoroutine (waitForever (obj, AfterBomb));
        }
        else
        {
            AfterBomb (obj);
        }
    }

    /// <summary>
    /// The light effect always uses the first position slot, whichever cannon fired; the detail
    /// popup follows 1.5 s later.
    /// </summary>
    void AfterBomb (GameObject obj)
    {
        TreasureShow(obj);
        SoundPlay("9_8", "9_11", "9_15");
        NGUITools.SetActive(lightEffect, true);
        lightEffect.transform.position = lightEffectPositions[0].transform.position;
        lightEffect.GetComponent<ParticleSystem>().Play();

        StartCoroutine(WaitAndShowDetailInfo(1.5f, obj));
    }

    IEnumerator WaitAndShowDetailInfo(float waitTime, GameObject obj)
    {
        yield return new WaitForSeconds(waitTime);

        ShowDetailInfo(treasure);
    }

    /// <summary>
    /// "SpecialGacha" gives 2 and "PremiumGacha" gives 3; any other name, including an empty one,
    /// gives 1.
    /// </summary>
    private int gachaType(string currentSceneName)
    {
        int type = GACHA_RANDOM;

        if (currentSceneName.Equals("SpecialGacha")) 
        {
            type = GACHA_NAMED;
        }
        else if(currentSceneName.Equals("PremiumGacha"))
        {
            type = 3;
        }

        return type;
    }

    /// <summary>
    /// Hides the bomb effect, opens the detail popup for the revealed ship and switches the bar to
    /// SHOW_SHOWVIEW, whose Again button calls ResetGacha.
    /// </summary>
    private void ShowDetailInfo(GameObject ship)
    {
        NGUITools.SetActive(bombEffect, false);

        int gachaType = this.gachaType(currentSceneName);
        
        ShowDetailView(this.gameObject, ship);
        ShowBottomMenuBar(SHOW_SHOWVIEW);
    }

    /// <summary>
    /// The ship object is passed to SettingView with null as its first argument.
    /// </summary>
    void ShowDetailView(GameObject gameObject, GameObject selectedShip)
    {
        DisappearBottomButtons();
        
        NGUITools.SetActive(dockDetail, true);
        dockDetail.GetComponentInChildren<DetailShipPopUpController>().SettingView(null, selectedShip);
    }

    void DisappearBottomButtons()
    {
    }

    void AppearBottomButtons()
    {
    }
}

/*
 * Runs the world map screen. Awake hooks child button clicks, sums the map texture heights, finds
 * the GUI camera and draggable panel, fills the crystal label and creates one shared lock popup.
 * Start builds stage markers through Init and scrolls toward the player's last stage. Each frame,
 * Update raycasts the mouse, and a press and release with little movement counts as a tap. A tap
 * can select a stage, show the lock popup or deselect. The level dialog's callback passes
 * "stage_level" to the supporter panel, and isPopup stops taps while the quick slot popup is open.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class WorldmapController : MonoBehaviour {

	public GameObject SupporterPanel;
	
	public GameObject Worldmap;

	public StageLevelDialog StageLevelDlg;

	private GameObject WorldmapObject;
	private UIDraggablePanel WorldmapPanel;
	
	private Camera guiCamera;
	private GameObject quickSlot = null;
	private GameObject SelectEffect;

	private List<GameObject> stageObjects;
	/// <summary>
	/// Sum of the map textures' y scales. InitScrollViewPosition divides a stage's y by it to get a
	/// scroll fraction.
	/// </summary>
	private float totalHeight;

	private Vector3 inputDelta = Vector3.zero;
	private Vector2 startPosition;
	/// <summary>
	/// Becomes true once the pointer drifts more than a screen-scaled 30 units from the press
	/// point, so that release is treated as a drag and deselects.
	/// </summary>
	private bool isMove;
	private bool isPopup;

	private RaycastHit hit;

	// Lock
	LockPopUp lockPopup;

	void Awake()
	{
		stageObjects = new List<GameObject>();

		// Every UIEventListener under this object sends its clicks to ButtonDelegate, which picks
		// the action by the clicked object's name.
		UIEventListener[] listners = gameObject.GetComponentsInChildren<UIEventListener>();
		foreach(UIEventListener listener in listners) {
			listener.onClick += ButtonDelegate;
		}

		if(Worldmap != null){
			UITexture[] textures = Worldmap.GetComponentsInChildren<UITexture>();
			foreach(UITexture t in textures){
				totalHeight += t.transform.localScale.y;
			}
		}
		
		guiCamera = NGUITools.FindInParents<Camera>(gameObject);

		WorldmapPanel = NGUITools.FindInParents<UIDraggablePanel>(Worldmap);
		if(GameConfig.IsIPhone5()){
			Vector2 cs = WorldmapPanel.GetComponent<UIPanel>().clipSoftness;
			cs.y = -Screen.height / 2;
			WorldmapPanel.GetComponent<UIPanel>().clipSoftness = cs;
		}

		WorldmapObject = Worldmap.transform.Find("WorldmapObject").gameObject;
		SelectEffect = WorldmapObject.transform.Find("StonePanelEffect").gameObject;

		GameObject go = transform.Find("MenuPanel/Lightstone/LightstoneCount").gameObject;
		if(go != null) {
			UILabel label = go.GetComponent<UILabel>();
			if(label != null) {
				label.text = Player.GetPlayer().GetCurrentCrystalCount().ToString() + "/" + GameData.GetTotalCrystalCount().ToString();
			}
		}

		// Lock
		GameObject obj = LockPopUp.CreateLockPopup(WorldmapObject, 0, new Vector3(1000, 0, 0), true);
		// Created off-screen at x 1000 and shown by SelectStage for any locked stage. If creation
		// returns nothing, lockPopup stays null.
		if(obj) lockPopup = obj.GetComponent<LockPopUp>();

		Battle.RecoverLocalSync ("battle", delegate () {});
	}
	
	// Use this for initialization
	void Start () 
	{
		SoundManager.PlayBgm ("A_Town");
		// Init runs first so markers and the scroll position exist before the top bar loads and
		// the dialog is hidden.
		Init ();

		GameObject.Find("TopBar").GetComponent<MainTopController>().Load();
		
		StageLevelDlg.Hide ();
		
		FTEManager.ShowFTE ("SelectStage", "FTESelectStage", null, 100, 250, true);
		FTEManager.ShowFTEArrow (new Vector3 (-108, -108, 0), Vector3.zero);

		string lastStageID = Player.GetPlayer ().GetLastStageID ();
		// Only the part before the first '_' is compared, so any ID beginning "w2s3_" matches.
		string[] stageSplit = lastStageID.Split('_');
		if(stageSplit[0] == "w2s3") {
			FTEManager.ShowFTE ("StageClear", "FTEStageClear", null, 100, 250, true);
		}

		if(Player.GetPlayer().GetRecentBattleResult()) {
			FTEManager.ShowFTE ("StageClear", "FTEStageClear", null, 100, 250, true);
		}
	}

	private void ButtonDelegate(GameObject go){
		SoundManager.PlayUISfx ("1_1");

		switch(go.name){
		case "BackButton":
			Back();
			break;

		case "GachaButton":
			ClickedGacha();
			break;

		case "ItemButton":
			ClickedItem();
			break;
		}
	}

	void Update()
	{
		// Nothing in Update runs unless this unfiltered ray hits some collider.
		Ray ray = guiCamera.ScreenPointToRay(Input.mousePosition);
		if (Physics.Raycast(ray, out hit))
		{
			if(isPopup) {
				return;
			}

			if(Input.GetMouseButtonDown(0)) {
				// hit.point is a Vector3 stored in a Vector2, so z is dropped and the distance
				// check below is two-dimensional.
				startPosition = hit.point;
				isMove = false;
			}

			if(Input.GetMouseButton(0) && Vector2.Distance(startPosition, hit.point) > GameConfig.ConvertValueBySceenHeight(30)) {
				isMove = true;
			}
			
			if(Input.GetMouseButtonUp(0))
			{
				if(!isMove) {
					ray = guiCamera.ScreenPointToRay(Input.mousePosition);
					Debug.Log("ray");
					// The second cast hits only the NGUI layer, and the collider's tag decides the
					// action.
					if(Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("NGUI"))) {  // 레이캐스트를 쏴서 충돌 검출
						Debug.DrawRay(ray.origin, Vector3.forward, Color.yellow , 10);
						Debug.Log ("hit.collider.tag : " + hit.collider.tag);
						Debug.Log ("hit.collider.gameObject.name : " + hit.collider.gameObject.name);
						if(hit.collider.tag == "Stage") {
							SoundManager.PlayUISfx("11_2");
							SelectStage(hit.collider.gameObject);
						}
						else if(hit.collider.tag == "Lock") {
							SoundManager.PlayUISfx("11_2");
						}
						else if(hit.collider.name != "StageLevelDialog" && hit.collider.tag != "Button") {
							DeSelectStage();
						}

					}else {
						DeSelectStage();
					}
				}else {
					DeSelectStage();
				}
			}
		}
	}

	private void Init(){
		InitScrollViewPosition(Player.GetPlayer().GetLastStageID());

		int num = GameData.GetRegionCount();
		List<string> regionKeys = new List<string>();
		foreach(string key in GameData.GetRegionMapDataKeys()) {
			regionKeys.Add(key);
		}

		// Regions are built in sorted key order.
		regionKeys.Sort();

		for (int regionIndex = 0; regionIndex < regionKeys.Count; regionIndex++) {
			string key = regionKeys[regionIndex];
			string[] stageArray = GameData.GetRegionMapData(key).GetStageIDs();
			for(int stageIndex = 0; stageIndex < stageArray.Length; stageIndex++){
				StageData sData = GameData.GetStageData(stageArray[stageIndex]);
				// Unlock state 0 gets a full stone panel with crystal count and root stones. State
				// 1 gets a lock popup showing the required crystals. Other states get only an
				// invisible box collider.
				if(GameData.CheckStageUnlock(sData.id) == 0){
					int count = Player.GetPlayer().GetStageCrystal(sData.id);

					string jewelType = sData.GetJewelType(); // ice and rainbow

					Vector3 pos = GameData.GetStagePosition(sData.id);
					GameObject spanel = StonePanel.CreateStonePanel( WorldmapObject, count, jewelType, GameData.GetOriginStageID(sData.id) , sData.GetStageTitle(), pos  );
					if(spanel){
						spanel.tag = "Stage";
					}

					List<Vector3> rootstonelist = GameData.GetStageRootStonePosition(sData.id);
					for(int i=0; i < rootstonelist.Count; i++){
						StonePanel.CreateRootStone(WorldmapObject, rootstonelist[i]);
					}


				}else if(GameData.CheckStageUnlock(sData.id) == 1){
					LockPopUp.CreateLockPopup(WorldmapObject, sData.unlockCrystalNumber, GameData.GetStagePosition(sData.id), false);

				}else{
					GameObject temp = new GameObject();
					if(temp){
						BoxCollider bcollider = temp.AddComponent<BoxCollider>();
						bcollider.size = new Vector3(109f, 90f, -10f);
						// Named with the origin stage ID and tagged Stage, so a tap reaches
						// SelectStage, which looks the stage up by this name.
						temp.name = GameData.GetOriginStageID(sData.id);
						temp.transform.parent = WorldmapObject.transform;
						temp.transform.localScale = Vector3.one;
						temp.transform.localPosition = GameData.GetStagePosition(sData.id);
						temp.tag = "Stage";
						temp.layer = LayerMask.NameToLayer("NGUI");
					}
				}
			}
		}


		// 서포터 리뷰 보너스
		string origin_stageid = GameData.GetOriginStageID (Player.GetPlayer().GetLastStageID());
		ParseStageID parsingDataBefore = GameData.GetParsingInfoByStageID(origin_stageid);

		// Scheduled one second later only when the flag is set, the last stage's number is 1, and
		// no "reviewbonus" FTE record exists.
		if(GameConfig.showReviewBonusPopup && parsingDataBefore.stageNumber == 1 && Player.GetPlayer().GetFTE("reviewbonus") == null) {
			Invoke("DoReviewBonus", 1);
		}
	}

	private void DoReviewBonus() {
		// Clearing the flag keeps Init from scheduling the alert again.
		GameConfig.showReviewBonusPopup = false;
		NativeCodeCommunicator.Instance.ShowAlert( NativeCodeCommunicator.AlertDialogType.REVIEW_QUESTION, L.GetAlertTitle(), L.T("event.review.occur"), L.GetAlertYes(), L.GetAlertNo());
	}

	private void SelectStage(GameObject obj){
		Debug.Log("SelectStage " + obj.name);

		// obj.name is the origin stage ID assigned when the marker was built in Init.
		StageData sData = GameData.GetStageData(obj.name);
		int unlock = GameData.CheckStageUnlock(sData.id);
		switch(unlock){
			
		case 0:
			StageLevelDlg.Show(obj.name, new StageLevelDialog.StageLevelDelegate(SelectStageLevel));
			ShowSelectRing(obj.transform.localPosition);
			break;
			
		case 2:
			// State 2 shows the lock popup with a crystal count of 0. Every other locked state
			// shows the stage's required crystal number.
			lockPopup.Show(0, obj.transform.localPosition);
			DeSelectStage();
			break;
			
		default:
			// lock : Popup
			lockPopup.Show(sData.unlockCrystalNumber, obj.transform.localPosition);
			DeSelectStage();
			break;
		}
	}

	private void DeSelectStage() {
		StageLevelDlg.Hide();
		HideSelectRing();
	}

	private void ShowSelectRing(Vector3 pos)
	{
		if(SelectEffect) {
			// The ring's z is fixed at -10, whatever the stage position's z is.
			pos.z = (-10f);
			SelectEffect.transform.localPosition = pos;
			SelectEffect.SetActive(true);
		}
	}

	private void HideSelectRing() {
		if(SelectEffect) {
			SelectEffect.SetActive(false);
		}
	}

	private void SelectStageLevel(string stageid, string level) {
		// For example, stage "A" with level "2" is passed on as "A_2".
		string temp = stageid + "_" + level;
		SupporterPanel.GetComponent<SupporterController>().Show(temp, 0);
	}

	private void ClearedStaged(){
		foreach(GameObject go in stageObjects){
			Destroy(go);
		}
		stageObjects.Clear();
	}

	private void InitScrollViewPosition(string stageID){
		if(WorldmapPanel == null) {
			return;
		}

		Vector3 pos = GameData.GetStagePosition(stageID);
		ShowSelectRing(pos);

		// Stage y values near either end are clamped before dividing. With totalHeight 2000, y
		// 1000 gives 0.5. y 100 becomes 80 and gives 0.96. y 1900 becomes 1920 and gives 0.04.
		if(pos.y < 300) {
			pos.y = 80;
		}

		if(pos.y > totalHeight -300) {
			pos.y = totalHeight - 80;
		}

		float y = 1 - pos.y / totalHeight;
		WorldmapPanel.SetDragAmount(0, y, false);
	}

	private void ClickedGacha(){
		// The GACHA state is set before loading so the main scene can open on the gacha view.
		GameData.state = GameState.GACHA;
		LoadingManager.LoadScene(LoadingManager.LoadType.UI, "MainForNGUI");
	}
	
	private void ClickedItem(){
		// Set first so Update ignores map taps while the popup is open. The popup is created on
		// first use and reused after that.
		isPopup = true;
		if(quickSlot == null) {
			quickSlot = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.MYDOCK, "QuickSlotPopup");
			quickSlot.transform.parent = transform;
			quickSlot.transform.localScale = new Vector3(1, 1, 1);
			quickSlot.transform.localPosition = new Vector3(0, -300f, -100f);
		}
		
		quickSlot.GetComponent<QuickSlotController>().Show(new Action(CloseQuickSlot));

		// The quick slot is a child of this object, so the first call also disables its colliders.
		// The second call must come after it to turn them back on.
		EnableButton(gameObject, false);
		EnableButton(quickSlot, true);
	}

	private void EnableButton(GameObject obj, bool enable) {
		// Passing true includes inactive children, so hidden objects are switched too.
		BoxCollider[] textureColliderList = obj.GetComponentsInChildren<BoxCollider>(true);
		foreach(BoxCollider bCollider in textureColliderList) {
			bCollider.enabled = enable;
		}
	}

	private void CloseQuickSlot() {
		// 원래씬 ui 활성화
		isPopup = false;
		// Turns every collider under this object back on, including the quick slot's.
		EnableButton(gameObject, true);
	}
	
	private void Back(){
		// While the level dialog is open, Back only closes it and clears the ring. Otherwise it
		// loads the main scene.
		if(StageLevelDlg.isEnable()) {
			StageLevelDlg.Hide();
			DeSelectStage();
		}else {
			LoadingManager.LoadScene(LoadingManager.LoadType.UI, "MainForNGUI");
		}
	}
}

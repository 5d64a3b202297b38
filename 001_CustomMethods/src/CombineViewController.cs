/*
 * Drives the dock screen where the player merges up to five docked ships into one target ship.
 * Show sets up the screen. Update then turns mouse clicks into raycasts: the first ship clicked
 * becomes the target, and later ships are added to the combine list, which fills the UI slots and
 * floating marks. Every change to that list goes through Reflesh, which hides all slots and marks,
 * rebuilds them in list order and recomputes cost and experience. Combine sends the request, and
 * OnCompleteCombine, the camera zoom callbacks and OnCompleteZoomout form one chain that applies
 * the result and unlocks input again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
/// <summary>
/// 합성에 대한 전반적인 처리 
/// 함선을 선택하면 DC에 대한 모델이 배치 되고, 선택한 함선의 아이콘 , 합성 시 경고창에 대한 처리를 다룬다.
/// </summary>
public class CombineViewController : DockBaseViewController
{
	//상단 GUI
    public GameObject topNormal;
    public GameObject topSelect;
    public GameObject middleSelect;
    public GameObject bottomMenuBar;

	/// <summary>
	/// Slot objects and their empty placeholders are parallel arrays indexed by slot, so
	/// CombineSlotActive shows exactly one of each pair.
	/// </summary>
	public GameObject[] combinShipSlot;
	public GameObject[] combinShipEmptySlot;
	/*
	 * enum으로 모드를 체크 
	 * targetshipSelect - 도킹된 함선을 선택해 그 함선을 목표로 합성을 하고 , 합성할 것을 선택하는 모드 
	 * 다른 함선 선택 - 합성할 대상을 선택하는 과정 		
	 */
	private List<GameObject> selectCombineShips;
	private DockController dockController;
	private GameObject selectBaseMark;
	private GameObject selectBase;
	/// <summary>
	/// Shared by both raycasts in Update, so after the second cast it holds the GUI hit, not the
	/// ship hit.
	/// </summary>
	private RaycastHit hit;
	private Vector3 targetPosition;
	private SelectType currentSelectType;
	private bool isSelectShipMode;
	/// <summary>
	/// While true, Update ignores all input so clicks behind an alert popup do not select ships.
	/// </summary>
	private bool isPopup = false;
	private Camera guiCamera;

	private enum SelectType {
		TargetShipSelectMode,CombineShipSelectMode
	}
	/// <summary>
	/// Target ship's XP saved just before the combine request, used later to compute how much
	/// experience was gained.
	/// </summary>
	private int currentXp;

	/// <summary>
	/// World units added above a ship's position before projecting it to the screen, so marks float
	/// over the model.
	/// </summary>
	private float heightPadding = 3f;
	private string labelText = string.Empty;
	#region init
	void Awake()
	{
		// The true argument includes inactive children, so listeners, sprites and labels on panels
		// that are hidden at start are collected too.
		buttons = gameObject.GetComponentsInChildren<UIEventListener>(true);
		sprites = gameObject.GetComponentsInChildren<UISprite>(true);
		labels = gameObject.GetComponentsInChildren<UILabel>(true);
		// Capacity matches the five slots; SelectCombineShip refuses a sixth ship.
		selectCombineShips = new List<GameObject>(5);
		guiCamera = GameObject.FindGameObjectWithTag("UICamera").camera;
		ButtonSetDelegate();
	}
	#endregion
	#region Update
	void Update()
	{
		// No input while a popup is open, or before Show has enabled ship selection.
		if(isPopup) return;
		if(!isSelectShipMode)
			return;
		if(Input.GetMouseButtonUp(0)){
			//raycast를 사용 3d object의 것을 받을때와 2d sprite의 것을 받을 때 카메라를 따로 둔다.
			Ray ray = Camera.mainCamera.ScreenPointToRay(Input.mousePosition);
			if(Physics.Raycast(ray,out hit))
			{
				Debug.Log("hit.collider.tag : "+hit.collider.tag);
				Debug.Log("hit.collider.targetobject name : "+hit.collider.gameObject.name);
				if(hit.collider.tag == "Ship")
				{
					// Target mode sets the base ship; combine mode adds or toggles ships in the
					// combine list.
					switch(currentSelectType)
					{
					case SelectType.TargetShipSelectMode:
						Debug.Log("TargetShipSelectMode");
						SelectShip(hit.collider.gameObject);
						break;
					case SelectType.CombineShipSelectMode:
						Debug.Log("CombineShipSelectMode");
						SelectCombineShip(hit.collider.gameObject);
						break;
					}
				}
			}
			ray = guiCamera.ScreenPointToRay(Input.mousePosition);
			if(Physics.Raycast(ray,out hit))
			{
				Debug.Log("hit.collider.tag : "+hit.collider.tag);
				Debug.Log("hit.collider.targetobject name : "+hit.collider.gameObject.name);
				if(hit.collider.tag == "CombineItem")
				{
					DeSelectCombineItem(hit.collider.gameObject.name);
				}
			}
		}
		// Runs every frame so marks follow ships as the dock camera moves.
		SelectMarkPositionUpdate();
	}
	#endregion
	#region Mark Position Update
	private void SelectMarkPositionUpdate()
	{
		//select mark position update
		if(selectBaseMark)
		{
			Vector3 shipPosition = selectBase.transform.position;
			Vector3 fixePosition = new Vector3(shipPosition.x,shipPosition.y+heightPadding,shipPosition.z);
			// Viewport coordinates run 0 to 1, so scaling by the base screen size and subtracting
			// half centres them; with a width of 960, x 0.75 gives 720 - 480 = 240. The mark then
			// sits 25 units lower at z -10.
			Vector3 screenPos = Camera.main.WorldToViewportPoint(fixePosition);
			screenPos.x = (screenPos.x*GameConfig.baseScreenWidth)-GameConfig.baseScreenWidth/2;
			screenPos.y = (screenPos.y*GameConfig.baseScreenHeight)-GameConfig.baseScreenHeight/2;
			selectBaseMark.transform.localPosition = new Vector3(screenPos.x,screenPos.y-25f,-10);
		}

		if(selectCombineShips.Count == 0)
			return;

		for(int i = 0 ; i < selectCombineShips.Count ; i++)
		{
			// Marks are found by name, so this depends on SetSelectMark naming them "SelectMark"
			// plus the ship ID.
			Transform targetSelectMark = transform.FindChild("SelectMark"+selectCombineShips[i].GetComponentInChildren<ShipDecorator>().prop.ID);
			if(targetSelectMark != null)
			{
				GameObject mark = targetSelectMark.gameObject;
				Vector3  shipPosition = selectCombineShips[i].transform.position;
				Vector3 fixePosition = new Vector3(shipPosition.x,shipPosition.y+heightPadding,shipPosition.z);
				Vector3 screenPos = Camera.main.WorldToViewportPoint(fixePosition);
				screenPos.x = (screenPos.x*GameConfig.baseScreenWidth)-GameConfig.baseScreenWidth/2;
				screenPos.y = (screenPos.y*GameConfig.baseScreenHeight)-GameConfig.baseScreenHeight/2;
				mark.transform.localPosition = new Vector3(screenPos.x,screenPos.y-25f,-10);
			}
		}
	}
	#endregion
	#region Buttons Event
	private void ButtonSetDelegate()
	{
		//Self button Event가 설정
		foreach(UIEventListener button in buttons)
		{
			// Every collected listener shares one handler, which dispatches on the parent object's
			// name.
			button.onClick += ButtonDelegate ;
		}
	}
	private void ButtonDelegate(GameObject obj)
	{
		SoundManager.PlayUISfx("1_1");
		// Target position is taken from the clicked object before dispatching.
		targetPosition = obj.transform.localPosition;
		switch(obj.transform.parent.name)
		{
		case "BtnCombineExcute": Combine();
			break;
		// Ship1 to Ship5 map to list indexes 0 to 4.
		case "Ship1": DeSelectCombineItem(0);
			break;
		case "Ship2": DeSelectCombineItem(1);
			break;
		case "Ship3": DeSelectCombineItem(2);
			break;
		case "Ship4": DeSelectCombineItem(3);
			break;
		case "Ship5": DeSelectCombineItem(4);
			break;
		case "ShipIcon":DeSelectShip();
			break;
		}
	}
	#endregion
	#region GUI setting
	private void SettingLabels()
	{
		// Values are read from the player's stored copy of the ship, not from the decorator, so
		// they reflect the latest server result.
		ShipProperty targetProperty = Player.GetShip(property.ID);
		foreach(UILabel label in labels)
		{
			switch(label.name)
			{
			case "LbLevel" : label.text = targetProperty.Level.ToString();
				break;
			case "LbShipName" : label.text = targetProperty.Name.ToString();
				break;
			case "LbAP" : label.text = targetProperty.APTotal.ToString();
				break;
			case "LbDP" : label.text = targetProperty.DPTotal.ToString();
				break;
			case "LbHP" : label.text = targetProperty.MaxHPTotal.ToString();
				break;
			// Placeholder only; RefleshLabel overwrites it with the expected cost right after
			// selection.
			case "LbGold" : label.text = "0";
				break;
			}
		}
	}
	private void SettingSprites()
	{
		foreach(UISprite sprite in sprites)
		{
			switch(sprite.name)
			{
			case "SpRank" : SettingRankImage(sprite);
				break;
			case "ShipIcon" : SettingThumnailImage(sprite);
				Debug.Log("property.GetIconName() : "+property.GetIconName());
				break;
			}
		}
	}

	private void ShowAlert(string text)
	{
		// Blocks Update until CloseAlert's delayed reset runs.
		isPopup = true;
		NotifyPopup.Show(transform.parent.gameObject, text,
		                 NotifyPopup.eDialogStyle.NOTIFY_OK,
		                 CloseAlert,330);
	}
	private void CloseAlert(bool bflag)
	{
		StartCoroutine(NoPopup());
	}
	private IEnumerator NoPopup()
	{
		// Keeps input blocked for half a second after the popup closes so the closing click cannot
		// fall through to a ship.
		yield return new WaitForSeconds(0.5f);
		isPopup = false;
		yield break;
	}
	#endregion
	#region Select Target Ship
	private void SelectShip(GameObject ship)
	{

		ShipDecorator temp = ship.GetComponentInChildren<ShipDecorator>();
		if(temp != null)
		{
			// Clicking a ship that is already in the combine list removes it instead of making it
			// the target.
			for(int i = 0 ; i < selectCombineShips.Count;i++)
			{
				GameObject selectCombine = selectCombineShips[i];
				if(selectCombine.GetComponentInChildren<ShipDecorator>().prop.ID == temp.prop.ID)
				{
					DeSelectCombineItem(i);
					return;
				}
			}

			topNormal.SetActive(false);
			topSelect.SetActive(true);
			middleSelect.SetActive(true);
			SoundManager.PlayUISfx("8_3");
			//select된 함선 정보 표시
			property = temp.prop;
			// The progress bar gets LevelUP as its callback, so later ExpUp calls can refresh the
			// labels and play the level-up effect.
			topSelect.GetComponentInChildren<LevelProgressBar>().Init(property.ID,LevelUP,27);
			SettingLabels();
			SettingSprites();
			SetBaseMark(ship);
			// After a target is chosen, further clicks go to SelectCombineShip.
			SelectCombineShipMode();
			RefleshLabel();
		}
	}
	/// <summary>
	/// Returns to target selection; the screen shows the normal header again and the base mark is
	/// removed.
	/// </summary>
	private void DeSelectShip()
	{
		topNormal.SetActive(true);
		topSelect.SetActive(false);
		middleSelect.SetActive(true);
		if(selectBaseMark)
		GameObject.Destroy(selectBaseMark);
		SelectShipMode();
		property = null;
	}
	#endregion
	#region Select Combine Ship
	private void SelectCombineShip(GameObject ship)
	{
		if(ship == null)
			return;
		if(ship.GetComponentInChildren<ShipDecorator>() == null)
			return;

		Debug.Log(" id : "+ship.GetComponentInChildren<ShipDecorator>().prop.ID);
		Debug.Log(" model id : "+ship.GetComponentInChildren<ShipDecorator>().prop.ModelID);
		Debug.Log(" element : "+ship.GetComponentInChildren<ShipDecorator>().prop.Element);

		SoundManager.PlayUISfx("8_3");
		if(ship.GetComponentInChildren<ShipDecorator>() == null)
			return;
		// Clicking the target ship again cancels the target selection instead of adding it.
		if(property.ID == ship.GetComponentInChildren<ShipDecorator>().prop.ID)
		{
			DeSelectShip();
			return;
		}
		// A ship already in the list is toggled off, so a second click deselects it.
		for(int i = 0 ; i < selectCombineShips.Count;i++)
		{
			GameObject selectCombine = selectCombineShips[i];
			Debug.Log("listShips : "+selectCombine.GetComponentInChildren<ShipDecorator>().prop.ID);
			Debug.Log("selectShip : "+ship.GetComponentInChildren<ShipDecorator>().prop.ID);
			if(selectCombine.GetComponentInChildren<ShipDecorator>().prop.ID == ship.GetComponentInChildren<ShipDecorator>().prop.ID)
			{
				DeSelectCombineItem(i);
				return;
			}
		}
		// Count above 4 means all five slots are in use.
		if (selectCombineShips.Count > 4) {
			ShowAlert(L.Popup("combine","full"));
			return;
		}
		if (ship.GetComponentInChildren<ShipDecorator> ().prop.ID == property.ID) {
			ShowAlert(L.Popup("combine","selected"));
			return;
		}
		List<long> fleetList = Player.GetPlayer().Fleet();
		// Ships in the first three entries of the player's fleet list cannot be consumed; this
		// assumes the list has at least three entries.
		for (int i = 0; i < 3; i++) {
			if(fleetList[i] == ship.GetComponentInChildren<ShipDecorator>().prop.ID) {
				ShowAlert(L.Popup("combine","fleet"));
				return;
			}
		}

		// Adding triggers a full rebuild so slot order, mark sprites and totals stay in step with
		// the list.
		selectCombineShips.Add(ship);
		Reflesh();
		CheckButton();
	}
	private void CheckButton() {
		// The combine button only accepts clicks when at least one ship is selected.
		if (selectCombineShips.Count > 0) {
			foreach(UIEventListener button in buttons)
				if(button.name == "BtnCombine") 
					button.GetComponent <BoxCollider>().enabled = true;
		} else {
			foreach(UIEventListener button in buttons)
				if(button.name == "BtnCombine") 
					button.GetComponent <BoxCollider>().enabled = false;
		}
	}
	/// <summary>
	/// Locks every button and the dock's back button while a combine is running; EnableButton
	/// undoes both.
	/// </summary>
	private void DisableButton() {
		foreach(UIEventListener button in buttons)
			button.GetComponent <BoxCollider>().enabled = false;
		dockController.DisableBackButton ();
	}
	private void EnableButton() {
		foreach(UIEventListener button in buttons)
			button.GetComponent <BoxCollider>().enabled = true;
		dockController.EnableBackButton ();
	}

	#endregion
	#region Common Manager
	public void RemoveMark(GameObject obj)
	{
		// The base mark is removed by its fixed name; combine marks are removed by their ID-based
		// name.
		if(selectBaseMark != null && selectBaseMark.Equals(obj))
		{
			Transform removeTarget = transform.FindChild("SelectBaseMark");
			GameObject.Destroy(removeTarget.gameObject);
		}
		else
		{
			for(int i = 0 ; i < selectCombineShips.Count;i++)
			{
				GameObject selectCombine = selectCombineShips[i];
				if(selectCombine.Equals(obj))
				{
					Transform removeTarget = transform.FindChild("SelectMark"+selectCombine.GetComponentInChildren<ShipDecorator>().prop.ID.ToString());
					if(removeTarget)
					GameObject.Destroy(removeTarget.gameObject);
					return;
				}
			}
		}
	}

	private void SetBaseMark(GameObject obj)
	{
		GameObject shipGameObject = obj;
		GameObject mark = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.MYDOCK,"SelectCombine");
		Vector3  shipPosition = shipGameObject.transform.position;
		Vector3 fixePosition = new Vector3(shipPosition.x,shipPosition.y+heightPadding,shipPosition.z);
		mark.name = "SelectBaseMark";
		UISprite markSprite = mark.GetComponent<UISprite>();
		// The base mark uses its own sprite, while combine marks get a sprite chosen by list
		// index.
		markSprite.spriteName = GameData.GetSelectBaseMarkPath();
		mark.transform.parent = transform;
		Vector3 screenPos = Camera.main.WorldToViewportPoint(fixePosition);
		screenPos.x = (screenPos.x*GameConfig.baseScreenWidth)-GameConfig.baseScreenWidth/2;
		screenPos.y = (screenPos.y*GameConfig.baseScreenHeight)-GameConfig.baseScreenHeight/2;
		mark.transform.localPosition = new Vector3(screenPos.x,screenPos.y-25f,-10);
		mark.transform.localScale = new Vector3(36,58,1);
		markSprite.depth = 8;

		selectBase = obj;
		selectBaseMark = mark;
	}
	
	/// <summary>
	/// Creates one mark per selected ship. The sprite depends on the index, so after a removal the
	/// remaining ships get renumbered marks.
	/// </summary>
	private void SetSelectMark()
	{
		for(int i = 0; i < selectCombineShips.Count;i++)
		{
			GameObject shipGameObject = selectCombineShips[i];
			GameObject mark = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.MYDOCK,"SelectCombine");
			Vector3  shipPosition = shipGameObject.transform.position;
			mark.name = "SelectMark"+shipGameObject.GetComponentInChildren<ShipDecorator>().prop.ID.ToString();
			Vector3 fixePosition = new Vector3(shipPosition.x,shipPosition.y+heightPadding,shipPosition.z);
			UISprite markSprite = mark.GetComponent<UISprite>();
			markSprite.spriteName = GameData.GetSelectMarkPath(i);
			mark.transform.parent = transform;
			Vector3 screenPos = Camera.main.WorldToViewportPoint(fixePosition);
			screenPos.x = (screenPos.x*GameConfig.baseScreenWidth)-GameConfig.baseScreenWidth/2;
			screenPos.y = (screenPos.y*GameConfig.baseScreenHeight)-GameConfig.baseScreenHeight/2;
			mark.transform.localPosition = new Vector3(screenPos.x,screenPos.y-25f,-10);
			mark.transform.localScale = new Vector3(36,60,1);
			markSprite.depth = 8;

		}
	}
	
	private void CombineSlotActive(int slot ,bool active)
	{
		combinShipSlot[slot].SetActive(active);
		combinShipEmptySlot[slot].SetActive(!active);
		// Slots past the end of the list are only toggled; for slots in range, rank, icon and
		// level are filled from the player's stored ship.
		if(slot < selectCombineShips.Count && selectCombineShips[slot] != null)
		{
			GameObject currentGameObject = selectCombineShips[slot];
			ShipProperty currentShipProperty = 
				Player.GetShip(currentGameObject.GetComponentInChildren<ShipDecorator>().prop.ID);
			UISprite[] sprites = combinShipSlot[slot].GetComponentsInChildren<UISprite>(true);
			foreach(UISprite sprite in sprites)
			{
				switch(sprite.name)
				{
				case "SpCombineRank":
					sprite.spriteName = currentShipProperty.GetRankSpriteName();
					break;
				case "ShipCombineIcon":
					sprite.spriteName = currentShipProperty.GetIconName();
					break;
				}
			}
			UILabel[] labels = combinShipSlot[slot].GetComponentsInChildren<UILabel>(true);
			foreach(UILabel label in labels)
			{
				switch(label.name)
				{
				case "LbCombineLevel":
					label.text =currentShipProperty.Level.ToString();
					break;
				}
			}
		}
	}
	private void SetSelectCombineItem()
	{
		//Set combine items
		for(int i = 0 ; i < selectCombineShips.Count;i++)
		{
			CombineSlotActive(i,true);
		}
	}
	/// <summary>
	/// Order matters: old slots and marks are cleared first, then labels are recomputed and marks
	/// and slots are recreated from the current list.
	/// </summary>
	private void Reflesh()
	{
		Clear();
		RefleshLabel ();
		SetSelectMark();
		SetSelectCombineItem();
	}
	private void Clear()
	{
		for(int i = 0 ; i < combinShipSlot.Length;i++)
		{
			CombineSlotActive(i,false);
		}
		// Clears marks only for ships still in the list; callers that remove a ship call
		// RemoveMark on it before removing it from the list.
		foreach(GameObject g in selectCombineShips)
		{
			RemoveMark(g);
		}
	}
	private void RefleshLabel()
	{
		foreach(UILabel label in labels)
		{
			switch(label.name)
			{
			case "LbGold" : label.text = ExpectCost().ToString();
				break;
			case "LbGetExp" : label.text = ExpectExp().ToString();
				break;
			}
		}
	}
	/// <summary>
	/// Each ship gives a tenth of its XP, doubled when its element matches the target, but never
	/// less than its MergeMinXP. For example, XP 250 gives 50 with the same element or 25 with a
	/// different one; with MergeMinXP 30 the second becomes 30. The division is integer division,
	/// so XP 19 gives 1, or 2 with a matching element.
	/// </summary>
	private int ExpectExp()
	{
		int temp = 0;
		// With no target selected, no gain is shown.
		if (property == null)
						return 0;
		foreach(GameObject g in selectCombineShips)
		{
			ShipProperty prop = Player.GetShip(g.GetComponentInChildren<ShipDecorator>().prop.ID);
			if (property.Element.Equals(prop.Element)) {
				int value = prop.XP/10 * 2;
				if(value < prop.MergeMinXP) 
					value = prop.MergeMinXP;
				temp += value;
			} else {
				int value = prop.XP / 10;
				if(value < prop.MergeMinXP) 
					value = prop.MergeMinXP;

				temp += value;
			}
		}
		return temp;
	}
	/// <summary>
	/// Sum of each selected ship's merge cost, read from the player's stored ships, so it must run
	/// before those ships are removed.
	/// </summary>
	private int ExpectCost()
	{
		int result = 0;
		foreach(GameObject g in selectCombineShips)
		{
			ShipProperty prop = Player.GetShip(g.GetComponentInChildren<ShipDecorator>().prop.ID);
			result += prop.MergeCost;
		}
		return result;
	}
	#endregion

	#region DC에 배치 된 함선 처리
	private void DeSelectCombineItem(string slotname)
	{
		SoundManager.PlayUISfx("1_1");
		Debug.Log("DeSelectCombineItem");
		// Skips the first five characters of the slot object's name and reads the rest as a
		// 1-based number; a name such as "Ship3" yields 3 and index 2. Names without a number
		// there make int.Parse throw.
		int parsingData = int.Parse(slotname.Substring(5));
		Debug.Log("parsingData : "+parsingData);
		int index = parsingData-1;
		DeSelectCombineItem(index);
	}
	private void DeSelectCombineItem(int index)
	{
		Debug.Log("DeSelectCombineItem : "+index +" , "+selectCombineShips.Count);
		// Indexes past the end are ignored, so clicking an empty slot does nothing.
		if(index > selectCombineShips.Count-1)
			return;
		// The mark is removed before the ship leaves the list, because RemoveMark finds it through
		// the list.
		RemoveMark(selectCombineShips[index]);
		selectCombineShips.RemoveAt(index);
		Reflesh();
		CheckButton();
	}
	private ShipProperty GetShipProperty(GameObject shipContainer)
	{
		ShipProperty temp = null;
		foreach(Transform t in shipContainer.transform)
		{
			if(t.tag == "Ship")
			{
				temp = t.GetComponent<ShipDecorator>().prop;
			}
		}
		return temp;
	}
	#endregion
	#region Set Select Mode
	private void SelectShipMode()
	{
		Debug.Log("SelectShipMode is true");
		// Both flags are set so Update starts accepting clicks and treats the next ship as the
		// target.
		isSelectShipMode = true;
		currentSelectType = SelectType.TargetShipSelectMode;
	}

	private void SelectCombineShipMode()
	{
		Debug.Log("SelectCombineShipMode");
		currentSelectType = SelectType.CombineShipSelectMode;
	}
	private void DidSelectShipMode()
	{
		isSelectShipMode = false;
	}
	#endregion
	#region 다른도킹과 공통 처리 사항
	/// <summary>
	/// Entry point from the dock. It stores the shared controller that later button locking and
	/// ship lookups need, resets the panels and enables target selection.
	/// </summary>
	public void Show(DockController dockController)
	{
		//share common control
		this.dockController = dockController;
		topNormal.SetActive(true);
		topSelect.SetActive(false);
		middleSelect.SetActive(true);
		bottomMenuBar.SetActive(true);
		CheckButton();
		SelectShipMode();
	}
	public void Back()
	{
		//select mark destroy
		bottomMenuBar.SetActive(false);
		topSelect.SetActive(false);
		topNormal.SetActive(false);
		middleSelect.SetActive(false);
		isSelectShipMode = false;
		// Clear needs the list intact to remove the combine marks, so it runs before Dispose
		// empties the list.
		Clear();
		if(selectBaseMark)
			GameObject.Destroy(selectBaseMark);
		Dispose();
	}
	#endregion

	#region Combine action
	private void Combine()
	{
		Debug.Log ("Start Combine");
		if(property != null && selectCombineShips.Count > 0)
		{
			List<long> combineShips = new List<long>();
			foreach(GameObject g in selectCombineShips)
			{
				combineShips.Add(g.GetComponentInChildren<ShipDecorator>().prop.ID);
			}
			// Saved before the request so the XP gain can be computed once the server answers.
			currentXp = property.XP;
			// Cost is checked against the player's GP on the client before calling the server.
			if(ExpectCost() > Player.GetPlayer().GP)
			{
				NotifyPopup.Show(transform.parent.gameObject, L.Popup("general","gold"),
				                 NotifyPopup.eDialogStyle.NOTIFY_OK,
				                 CloseAlert,330);
				return;
			}
			NetworkManager.CallWithLoadingProgress<ShipProperty> (OnCompleteCombine, "MydockService.combine" , property.ID , combineShips);
			// Input stays locked until OnCompleteZoomout, at the end of the animation chain.
			DisableButton ();
		}
	}

	private void OnCompleteCombine(ShipProperty shipProperty)
	{
		// A null result sends the player back to the login scene.
		if(shipProperty == null)
		{
			Debug.Log("shipProperty is null");
			GameData.state = GameState.LOGIN;
			LoadingManager.LoadScene(LoadingManager.LoadType.UI,"Intro");
			return;
		}

		Debug.Log("shipProperty.XP - currentXp : "+(shipProperty.XP - currentXp));
		Debug.Log("shipProperty xp : "+shipProperty.XP);
		property = shipProperty;
		Player.SetShip(shipProperty);
		// Cost is computed here while the combine list is still full and the consumed ships still
		// exist in the player's data; after the loop below it would be 0.
		Player.GetPlayer().UseGP(ExpectCost());

		foreach(GameObject g in selectCombineShips)
		{
			//destroy
			Player.RemoveShip(g.GetComponentInChildren<ShipDecorator>().prop.ID);
			dockController.RemoveAt(g.GetComponentInChildren<ShipDecorator>().prop.ID);
			RemoveMark(g);
			foreach(Transform obj in g.transform)
			{
				GameObject.Destroy(obj.gameObject);
			}
		}
		selectCombineShips.Clear();
		for(int i = 0 ; i < combinShipSlot.Length;i++)
		{
			CombineSlotActive(i,false);
		}
		// Slides the middle panel off to x 640 while the camera zooms in on the target ship; the
		// zoomout case slides it back to 0.
		iTween.MoveTo(middleSelect,iTween.Hash("X",640,"time",0.3f));
		Camera.mainCamera.GetComponent<ZoomCamera>().ZoomInOut(dockController.GetShip(property.ID),
		                                                       dockController.GetCurrentPage(),4,CameraMoveBack);
	}
	private void CameraMoveBack(string type)
	{
		Debug.Log("CameraMoveBack : "+type);
		switch (type) {
		case "zoomin":
				if(property != null)
				{
					// Animates the bar by new XP minus old XP; for example, 1200 rising to 1350
					// shows a gain of 150.
					topSelect.GetComponentInChildren<LevelProgressBar>().ExpUp(property.XP - currentXp);
					EffectManager.ApplyEffect(dockController.GetShip(property.ID).GetComponent<ShipDecorator>().GetRenderObject(),
				                          EffectType.COMBINE_EFFECT,0);
				}
				break;
		case "zoomout":
				// When the slide-back finishes, OnCompleteZoomout unlocks the buttons.
				iTween.MoveTo(middleSelect,iTween.Hash("X",0,"time",0.3f,"oncompletetarget",gameObject,"oncomplete","OnCompleteZoomout"));
				break;
		}

		Debug.Log ("moveback");
	}
	private void OnCompleteZoomout()
	{
		EnableButton ();
		// Runs after EnableButton so the combine button is disabled again, because the list is now
		// empty.
		CheckButton ();
	}
	private void LevelUP()
	{
		if (property != null) {
			Debug.Log ("Level up : "+property.Level);
			Debug.Log ("Level xp : "+property.XP);
			SettingLabels();
			ShipLevelUPEffect();
		}
	}
	private void ShipLevelUPEffect()
	{
		GameObject levelUpEffect = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.MYDOCK,"ShipLevelUP");
		// The effect is parented to the target ship at its origin, so it moves with the model.
		levelUpEffect.transform.parent = dockController.GetShip(property.ID).transform;
		levelUpEffect.transform.localPosition = Vector3.zero;
	}
	private IEnumerator DidCombineComplete()
	{
		yield return new WaitForSeconds(3.0f);
		Dispose();
		Back();
		dockController.Reflesh();
	}
	#endregion
	#region Dispose
	private void Dispose()
	{
		// Resets selection state to the state before any target was chosen; marks and slots are
		// not touched here.
		selectCombineShips.Clear();
		currentSelectType = SelectType.TargetShipSelectMode;
		property = null;
	}
	#endregion
}

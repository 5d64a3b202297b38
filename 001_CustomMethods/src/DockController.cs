/*
 * Runs a paged dock screen where the player's ships float in a grid of invisible, clickable
 * containers, nine per page, and the main camera slides between pages. Load builds the containers
 * and registers StopMainCamera as the main controller's camera-stop callback; that callback turns
 * on selection, shows the page dots and starts ArrangeShips, which places one ship model per
 * container. Update keeps fleet position tags pinned over their ships and turns a tap on a
 * container into SelectShip, a zoom-in and then the detail view. The flags isSelecteMode, isPopUp,
 * mouseDrag and isCameraMove are shared by the input, popup and camera code and decide when taps
 * are ignored.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DockController : MonoBehaviour
{
	public GameObject btnAddDock;
	public GameObject btnBack;
	public GameObject background;
	public GameObject bottomMenuBar;
	public GameObject shipDetailInfo;
	public GameObject interactivePanel;
	public GameObject positionTagTemplate;

	private int currentDockPage;
	
	/// <summary>
	/// Ship containers in slot order: slot i is on page i / 9, and ArrangeShips puts Ships[i] into
	/// container i.
	/// </summary>
	private List<GameObject> dockPosition;
	
	private GameObject dockEnchant;
	private GameObject dockCombine;
	private GameObject dockQuickSlot;
	private GameObject battleInventory;
	
	/// <summary>
	/// Ship models added by ArrangeShips, each a child of its container; RemoveAt can take items
	/// out, so list index and slot can differ afterwards.
	/// </summary>
	private List<GameObject> ships;
	
	private GameObject selectedShip;

	private bool isSelecteMode;
	private bool isPopUp;
	private bool isChangeMode;
	private bool isCameraMove;
	private PopUpMode currentPopUpMode;
	
	private ZoomCamera zoomCamera;
	private RaycastHit hit;

	private bool mouseDrag;
	
	private SwipeType swipeType;

	/// <summary>
	/// Spacing between container columns (x) and between rows inside a column (z).
	/// </summary>
	float	marginX = 4.5f;
	float	marginZ = 4;

	Camera	mainCamera;
	Vector3 originCameraPosition;

	Main3DController mainController;

	void Awake()
	{
		interactivePanel.SetActive(false);
		BillboardManager.Init();
		mainCamera = Camera.main;
		originCameraPosition = mainCamera.transform.position;

		zoomCamera = mainCamera.GetComponent<ZoomCamera>();
		zoomCamera.SetDockMain(gameObject);
		
		// Press and drag on the full-screen panel drive page swiping; taps on ships are read in
		// Update by raycast instead.
		interactivePanel.GetComponent<UIEventListener>().onPress += PanelPress;
		interactivePanel.GetComponent<UIEventListener>().onDrag += PanelDrag;
		Vector3 temp = shipDetailInfo.transform.localPosition;
		
		battleInventory = GameObject.Find("BattleInventory");
		
		swipeType = SwipeType.Empty;
		
		currentPopUpMode	= PopUpMode.NONE;
		
		// Only active listeners under this object are found here, while the detail panel is
		// searched with includeInactive true because it starts hidden.
		UIEventListener[] buttons = gameObject.GetComponentsInChildren<UIEventListener>();
		foreach(UIEventListener child in buttons)
		{
			child.onClick += ButtonDelegate;
		}
		
		buttons = shipDetailInfo.GetComponentsInChildren<UIEventListener>(true);
		foreach(UIEventListener child in buttons)
		{
			child.onClick += ButtonDelegate;
		}
		
		// Combine, enchant and quick-slot popups are parented to this anchor when first created.
		anchorCenter = transform.FindChild("Anchor_Center");
	}

	void Start()
	{
		btnAddDock = GameObject.Find("BtnAddDock");
		interactivePanel.SetActive(true);
	}

	bool isLoading;

	/// <summary>
	/// Must run before the main controller fires cameraStop, because ArrangeShips reads the
	/// dockPosition list built here.
	/// </summary>
	public void Load(Main3DController mainController)
	{
		this.mainController = mainController;
		mainController.cameraStop = StopMainCamera;
		addDockCost = GameData.GetAddDockMC();
		
		InitDockPosition();
	
		interactivePanel.SetActive(true);
		EnableButton(bottomMenuBar, true);
		CheckEnableAddDockButton();
	}
	
	void Update() 
	{
		// Each pass re-projects every fleet ship's container to screen space so its tag follows
		// the camera while it swipes or tweens.
		int shipIndex	= 0;
		List<long> fleet = Player.GetPlayer().Fleet();
		
		if (ships != null)
		{
			foreach(GameObject ship in ships)
			{
				for(int i=0; i< fleet.Count; i++)
				{
					Transform temp = this.transform.parent.FindChild("PositionTag"+(i+1).ToString());
					if(temp == null) continue;
					
					if(fleet[i] > 0 && fleet[i] == ship.GetComponent<ShipDecorator>().prop.ID)
					{
						if(ship != null && shipIndex < fleet.Count)
						{
							// Viewport coordinates run 0..1; scaling by the base screen size and
							// subtracting half gives UI units centred on the screen, e.g. viewport
							// x 0.75 with a base width of 960 gives 720 - 480 = 240.
							Vector3 lPos = Camera.main.WorldToViewportPoint(ship.transform.parent.position);
							lPos.x = lPos.x *GameConfig.baseScreenWidth - GameConfig.baseScreenWidth / 2;
							lPos.y = lPos.y *GameConfig.baseScreenHeight - GameConfig.baseScreenHeight / 2;
							
							temp.transform.localPosition = new Vector3(lPos.x, lPos.y - 25, -1);
						}				
					}
				}
			}
		}


		// Taps are ignored outside select mode, while a popup is open, during a swipe (mouseDrag
		// stays true 0.5 s after release) and while the dock camera is leaving.
		if( !isSelecteMode)
		{
			return;
		}

		if(isPopUp)
		{
			return;
		}
		
		if(mouseDrag)
		{
			return;
		}
		
		if(isCameraMove)
		{
			return;
		}
		
		Ray ray = mainCamera.ScreenPointToRay(Input.mousePosition);

		if( Input.GetMouseButtonUp(0) )
		{
			Debug.Log("MouseButtonUp");
			// All layers except NGUI are tested, so the ray can reach the 3D containers behind the
			// UI.
			int layermask = ~(1 << LayerMask.NameToLayer("NGUI"));
			
			if ( Physics.Raycast(ray, out hit, Mathf.Infinity, layermask) )
			{
				Debug.Log("hit.collider.tag : " + hit.collider.tag);
				Debug.Log("ship Clicked" + hit.collider.tag);
				// The hit is normally a container, since containers carry the "Ship" tag and the
				// box collider; SelectShip then looks for the ship model among its children.
				if (hit.collider.tag == "Ship")
				{
					SelectShip (hit.collider.gameObject);
				}
			}
		}
	}
	
	/// <summary>
	/// Returns the slot of the given container, or -1 if the object is not one of the containers.
	/// </summary>
	public int GetDockPositionIndex(GameObject ship)
	{
		for(int i = 0; i < dockPosition.Count; i++)
		{
			if(dockPosition[i] == ship) return i;
		}
		return -1;
	}
	
	void PanelPress (GameObject obj, bool isDown)
    {
		if ( isDown )
		{
		}
		else
		{
			// 이동하고 있을 때
			if (mouseDrag)
			{
				// A release ends a swipe only if PanelDrag set mouseDrag first; a plain tap leaves
				// it false and is handled by Update.
				DockSwipeRelease();		
			}
		}
    }
    
	void PanelDrag (GameObject obj, Vector2 delta)
	{
		if ( !isSelecteMode )
		{
			return;
		}
		
		if ( isCameraMove )
		{
			return;
		}

		switch (obj.name) {
		case "DockPanel":
			// 카메라 이동
			mouseDrag = true;
			DockSwipe (delta);
			break;
		}
	}
	
	/// <summary>
	/// Slot 0 starts at (-3.5, -0.6, 20); each slot steps 4 back in z, and every third slot starts
	/// a new column 4.5 to the right at z 20. Slots 0..2 are at z 20, 16 and 12, and slot 3 is at x
	/// 1, z 20, so a page is three columns of three.
	/// </summary>
	private void InitDockPosition()
	{
		dockPosition	= new List<GameObject>(); 

		Transform parent		= background.transform;
		Vector3 targetPosition	= new Vector3(-3.5f, -0.6f, 20);

		GameObject target				= new GameObject();
		target.tag						= "Ship";
		target.name						= "shipContainer"; 
		target.transform.parent			= parent;
		target.transform.localPosition	= targetPosition;
		
		BoxCollider collider	= target.AddComponent<BoxCollider>();
		collider.center			= new Vector3(0, 0.5f, 0);
		collider.size			= new Vector3(2f, 2f, 2f);
		
		dockPosition.Add(target);
		
		// Nine slots per purchased page: two pages give 18 containers.
		int totalShipCount		= Player.GetPlayer().GetTotalDockPage() * 9;
		
		for(int i=1; i<totalShipCount; i++) 
		{
			if(i%3 == 0)
			{
				targetPosition	= new Vector3(targetPosition.x + marginX, targetPosition.y, 20);
			}
			else
			{
				targetPosition	= new Vector3(targetPosition.x, targetPosition.y, targetPosition.z - marginZ);
			}

			target			= new GameObject();
			target.tag		= "Ship";
			target.name	= "shipContainer"; 
			target.transform.parent	= parent;
			target.transform.localPosition	= targetPosition;
			
			collider		= target.AddComponent<BoxCollider>();
			collider.center	= new Vector3(0, 0.5f, 0);
			collider.size	= new Vector3(2f, 2f, 2f);
			
			dockPosition.Add(target);
		}
	}	
	
	private Transform anchorCenter;
	int addDockCost;

	void ClickedAddDockButton()
	{
		string s = string.Empty;
		// At the page limit the click does nothing; CheckEnableAddDockButton normally has hidden
		// the button already.
		if (DockData.GetTotalPage() >= GameData.GetMaxDock())
		{
			
			return;
		}
		if (Player.GetPlayer().MC < addDockCost)
		{
			isPopUp = true;
			// Too little MC opens the purchase flow; MCPurchaseOK calls this method again after a
			// purchase so the cost check is repeated.
			GameData.PurchaseMC(MCPurchaseOK, AlertCancel);
		}
		else
		{
			isPopUp = true;
			EnableButton(bottomMenuBar, false);
			// The localised confirm text has the add-dock cost substituted; AddDockPosition
			// receives the yes/no answer.
			s = L.Replace(L.Popup("mydock", "adddock"), GameData.GetAddDockMC().ToString());
			NotifyPopup.Show(transform.parent.gameObject, s,  NotifyPopup.eDialogStyle.NOTIFY_YESNO, AddDockPosition, 330);
		}
	}
	
	/// <summary>
	/// Turns every collider under obj on or off, inactive ones included, so buttons stay visible
	/// but cannot be clicked.
	/// </summary>
	void EnableButton(GameObject obj, bool enable)
	{
		BoxCollider[] buttons = obj.GetComponentsInChildren<BoxCollider>(true);
		foreach(BoxCollider button in buttons)
		{
			button.enabled = enable;
		}
	}

	void MCPurchaseOK(string type, object value)
	{
		switch(type)
		{
		case "ok":
			ClickedAddDockButton();
			break;
		case "err":
			EnableButton(bottomMenuBar, true);
			break;
		}
	}

	void AlertCancel()
	{
		isPopUp = false;
		
		Debug.Log("AlertCancel");
	}
	
	private void AddDockPosition(bool bflag)
	{
		if(!bflag)
		{
			EnableButton(bottomMenuBar, true);
			isPopUp = false;
			return;
		}
		
		// AddTotalDockPage raises the page count; the MC is taken later, in OnMoveAddDock, once
		// the camera reaches the new page.
		if(!Player.GetPlayer().AddTotalDockPage())
		{
			Debug.Log("not enought money or dock is full");
			return;
		}
		
		iTween.MoveTo(mainCamera.gameObject, iTween.Hash(
			"position", DockData.GetCameraPosition(GetCurrentPage()+1),
			"time", 0.5f,
			"oncompletetarget", gameObject,
			"oncomplete", "OnMoveAddDock"));
	}
	
	/// <summary>
	/// Builds the nine containers of the new page. It continues the last container's layout: one
	/// column step right with z reset to 20, then the same 3x3 pattern as InitDockPosition, each
	/// slot with a short-lived appear effect.
	/// </summary>
	void OnMoveAddDock()
	{
		Player.GetPlayer().UseMC(addDockCost);
		Debug.Log("dock count : " + DockData.GetTotalPage());
		
		Transform parent = background.transform;
		Vector3 targetPosition = dockPosition[dockPosition.Count-1].transform.localPosition;
		
		targetPosition = new Vector3(targetPosition.x + marginX, targetPosition.y, 20);
		Debug.Log("targetPosition : " + targetPosition);
		
		GameObject target = new GameObject();
		target.tag = "Ship";
		target.name = "shipContainer"; 
		target.transform.parent = parent;
		target.transform.localPosition = targetPosition;
		
		BoxCollider collider = target.AddComponent<BoxCollider>();
		collider.center = new Vector3(0, 0.5f, 0);
		collider.size = new Vector3(2f, 2f, 2f);
		
		GameObject effectAddDock	= ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.MYDOCK, "AddDockEffect");
		effectAddDock.transform.parent = target.transform;
		effectAddDock.transform.localPosition = new Vector3(0f, 1f, 0);
		Destroy(effectAddDock, 3f);
		
		dockPosition.Add(target);
		
		for(int i=1; i<9; i++) 
		{
			if(i%3 == 0)
			{
				targetPosition	= new Vector3(targetPosition.x + marginX, targetPosition.y, 20);
			}
			else
			{
				targetPosition	= new Vector3(targetPosition.x, targetPosition.y, targetPosition.z - marginZ);
			}
			
			target			= new GameObject();
			target.tag		= "Ship";
			target.name	= "shipContainer"; 
			target.transform.parent = parent;
			target.transform.localPosition = targetPosition;

			collider			= target.AddComponent<BoxCollider>();
			collider.center	= new Vector3(0, 0.5f, 0);
			collider.size	= new Vector3(2f, 2f, 2f);
			
			effectAddDock	= ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.MYDOCK, "AddDockEffect");
			effectAddDock.transform.parent = target.transform;
			effectAddDock.transform.localPosition = new Vector3(0f, 1f, 0);
			Destroy(effectAddDock, 4f);
			
			dockPosition.Add(target);
		}
			
		// The 3 s delay lets the effects play on the new page before the camera returns to the
		// page the player was on.
		iTween.MoveTo(mainCamera.gameObject, iTween.Hash(
			"position", DockData.GetCameraPosition(GetCurrentPage()),
			"delay", 3f,
			"time", 0.5f,
			"oncompletetarget", gameObject,
			"oncomplete", "OnBackAddDock"));
	}
	
	/// <summary>
	/// Runs after the camera is back: hides the add button at the limit, rebuilds the page dots for
	/// the new total and respawns ships into the enlarged container list.
	/// </summary>
	void OnBackAddDock()
	{	
		CheckEnableAddDockButton();
		ShowPageControl();
		Reflesh();
		isPopUp = false;
		EnableButton(bottomMenuBar, true);
	}
	
	void CheckEnableAddDockButton()
	{
		// Only ever deactivates the button; nothing in this class activates it again.
		if (Player.GetPlayer().GetTotalDockPage() >= GameData.GetMaxDock())
		{
			btnAddDock.SetActive(false);
		}
	}
	
	void DockSwipe(Vector3 input)
	{
		DivideSwipeType(input);
		// main카메라 움직여주고
		Vector3 currentCameraPosition  = mainCamera.transform.position;
		
		// Horizontal drag moves the camera diagonally in x and z, following the columns: a
		// converted drag of 140 adds 2 to x and about 2.31 to z.
		currentCameraPosition.x		+= GameConfig.ConvertValueBySceenWidth(input.x) / 70;
		currentCameraPosition.z		+= (GameConfig.ConvertValueBySceenWidth(input.x) / 70) * 1.153235f;
		
		mainCamera.transform.position = currentCameraPosition;
	}
	
	void DockSwipeRelease()
	{
		// 일정거리 이동했을 때만 SetCurretnPage
		float playToTargetDistance = Vector3.Distance (mainCamera.transform.position, DockData.GetCameraPosition (GetCurrentPage ()));
		
		// A page change needs the camera to end more than 3.5 units from the current page's camera
		// spot; shorter drags snap back. The new page is clamped to 0..total-1.
		if (playToTargetDistance > 3.5f) {
			switch (swipeType) {
				
				case SwipeType.SwipeRight:
					SetCurrentPage (GetCurrentPage () + 1);
					if (GetCurrentPage () > DockData.GetTotalPage () - 1) {
					
						SetCurrentPage (DockData.GetTotalPage () - 1);
					}
					break;
					
				case SwipeType.SwipeLeft:
					SetCurrentPage (GetCurrentPage () - 1);
					if (GetCurrentPage () < 0) {
						SetCurrentPage (0);
					}
					break;
			}
		}

		MovePage();
		StartCoroutine(StopDrag());
	}
	
	/// <summary>
	/// Keeps mouseDrag set for 0.5 s so the mouse release that ended the swipe is not also read as
	/// a tap by Update.
	/// </summary>
	IEnumerator StopDrag()
	{
		yield return new WaitForSeconds(0.5f);
		
		mouseDrag = false;
		
		Debug.Log("StopDrag");
	}
	
	void MovePage()
	{
		Debug.Log("MovePage");
		Debug.Log("currentDockPage " + GetCurrentPage());
		
		iTween.MoveTo(mainCamera.gameObject, iTween.Hash(
			"position", DockData.GetCameraPosition(GetCurrentPage()), 
			"time", 0.5f));
	}
	
	public int GetCurrentPage()
	{
		return currentDockPage;
	}
	
	/// <summary>
	/// Needs pageControl to exist already, i.e. ShowPageControl must have run once.
	/// </summary>
	public void SetCurrentPage(int page)
	{
		pageControl.GetComponent<PageController>().setCurrentPage(page);
		currentDockPage = page;
	}
	
	void ButtonDelegate(GameObject obj)
	{
		SoundManager.PlayUISfx("1_1");
		// Listeners sit on a child of each button, so the button is identified by the parent's
		// name.
		switch (obj.transform.parent.name)
		{
		case "BtnBack":
			Debug.Log("DockController BtnBack");

			ClickedBackButton();
			break;
		case "BtnCombine":
			Debug.Log("BtnCombine");
			SelectCombine();
			break;
		case "BtnEnchant":
			SelectEnchant();
			Debug.Log("BtnEnchant");
			break;
		case "BtnItemEquip":
			ShowQuickSlot();
			Debug.Log("BtnWarehouse");
			break;
		case "BtnAddDock":
			Debug.Log("BtnAddDock");
			ClickedAddDockButton();
			break;
		}
	}
	
	/// <summary>
	/// Waits one frame before placing ships. Ships beyond the number of containers are not shown.
	/// </summary>
	IEnumerator ArrangeShips()
	{
		yield return null;

		// Skipped once Back has started leaving the dock, so no ships are spawned after the screen
		// closes.
		if ( !isCameraMove )
		{
			List<ShipProperty> shipPropertys = Player.GetPlayer().Ships;
			Debug.Log("shipProperty count " + shipPropertys.Count);

			ships = new List<GameObject>();

			for (int i = 0; i < dockPosition.Count; i++)
			{
				if (i < shipPropertys.Count)
				{
					GameObject obj			= shipPropertys[i].CreateGameObject();
					obj.tag							= "Ship";
					obj.name					= obj.GetComponent<ShipDecorator>().prop.Name;
					obj.transform.parent			= dockPosition[i].transform;
					
					GameObject shipFoam				= ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.MYDOCK, "ShipUnder");
					shipFoam.transform.parent		= obj.transform;
					shipFoam.transform.localPosition= new Vector3(0,0.35f,0);
					
					// A wrecked ship's mesh is hidden and a "Death" marker floats in its container
					// in its place.
					if(shipPropertys[i].IsWrecked)
					{
						obj.renderer.enabled	= false;
						GameObject cross		= ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.SHIP, "Death");
						cross.AddComponent<DisplayShipFloating>();
						cross.transform.parent = dockPosition[i].transform;
						cross.transform.localPosition = new Vector3(0, -0.5f, 0);
					}

					// The floating component stays on the container across refreshes, so it is
					// added and initialised only once per container.
					DisplayShipFloating floating = dockPosition[i].GetComponent<DisplayShipFloating>();
					if(floating == null)
					{
						floating = dockPosition[i].AddComponent<DisplayShipFloating>();
						floating.Init(dockPosition[i].transform.position.y);
					}

					ships.Add(obj);
				}
			}

			Debug.Log("shipPropertys.Count : " + shipPropertys.Count);
			Debug.Log("DockData.GetCameraPositions().Count : " + dockPosition.Count);

			DestroyPositionTag();

			for(int i=0; i<ships.Count; i++)
			{
				if(dockPosition[i] != null)
				{
					// Ships sit at the container's origin so tags and raycasts line up with the
					// container.
					ships[i].transform.localPosition = Vector3.zero;		
					AddPositionLabel(ships[i]);
				}
			}
			
			DataLoading.Stop();
		}
	}
		
	void CallbackAlertFTE(bool bflag)
	{
		if(bflag)
		{
			Back();
		}
		else
		{
			isPopUp = false;
		}
	}
	
	/// <summary>
	/// An empty first fleet slot asks for confirmation before leaving; CallbackAlertFTE leaves on
	/// yes and unlocks input on no.
	/// </summary>
	void ClickedBackButton()
	{
		if(Player.GetPlayer().Fleet()[0] == 0)
		{
			NotifyPopup.Show(transform.parent.gameObject, L.Popup("mydock","alert","fleet"), NotifyPopup.eDialogStyle.NOTIFY_YESNO, CallbackAlertFTE, 330);	
		}
		else
		{
			Back();
		}
	}
	
	/// <summary>
	/// With a popup open, Back closes only that popup. With none, it leaves the dock: isCameraMove
	/// blocks Update and ArrangeShips, the page resets to 0, ships and tags are destroyed and the
	/// main controller is told.
	/// </summary>
	void Back()
	{
		Debug.Log("back : " + currentPopUpMode);
		switch (currentPopUpMode)
		{
		case PopUpMode.Combine:
			dockCombine.GetComponent<CombineViewController>().Back();
			AppearBottomButtons();
			break;
		case PopUpMode.Enchant:
			dockEnchant.GetComponent<EnchantViewController>().Back();
			AppearBottomButtons();
			break;
		case PopUpMode.QuickSlot:
			break;
		case PopUpMode.Detail:
			CloseDetailView();
			break;
		default:
			DisappearBackButton();
			mouseDrag = false;
			isCameraMove = true;
			isLoading = false;
			SetCurrentPage(0);
			HidePageControl();
			ClearedShips();
			DisappearBottomButtons();
			
			EventManager.IdentityNewShip();
			DataLoading.Stop();
			
			mainController.DeSelectMenu();
			
			this.DestroyPositionTag();
			break;
		}
		currentPopUpMode = PopUpMode.NONE;
	}
	
	/// <summary>
	/// Destroys every child of each ship's container (model, marker) and drops combine marks; the
	/// containers and their floating components stay for reuse.
	/// </summary>
	void ClearedShips()
	{
		if(ships == null) return;
		
		foreach (GameObject ship in ships)
		{
			if(ship != null)
			{
				foreach(Transform child in ship.transform.parent)
				{
					Destroy(child.gameObject);
					
					if (dockCombine)
					{
						dockCombine.GetComponent<CombineViewController>().RemoveMark(ship);
					}
				}
			}
		}
		ships.Clear();
	}
	
	/// <summary>
	/// A tag is made for each fleet slot holding this ship's ID, named after the slot. Slot 0 gets
	/// the leader frame; slot i&gt;0 gets the assist label with i appended, e.g. slot 2 gives
	/// "LbAssistPositionTag2".
	/// </summary>
	void AddPositionLabel(GameObject ship)
	{
		List<long> fleet 	= Player.GetPlayer().Fleet();
		
		for(int i=0; i<fleet.Count; i++)
		{
			if(fleet[i] > 0 && fleet[i] == ship.GetComponent<ShipDecorator>().prop.ID)
			{
				GameObject obj = Instantiate(positionTagTemplate) as GameObject;
				obj.name = "PositionTag" + (i+1).ToString();
				obj.transform.parent = this.transform.parent;
				
				Vector3 lPos = Camera.main.WorldToViewportPoint(ship.transform.parent.position);
				lPos.x = lPos.x *GameConfig.baseScreenWidth - GameConfig.baseScreenWidth / 2;
				lPos.y = lPos.y *GameConfig.baseScreenHeight - GameConfig.baseScreenHeight / 2;
				
				obj.transform.localPosition = new Vector3(lPos.x, lPos.y - 25, -1);
				obj.transform.localScale = new Vector3(1,1,0.8f);
				
				UISprite sprite = obj.GetComponentInChildren<UISprite>();
				UILabel label = obj.transform.GetComponentInChildren<UILabel>();
				if(i==0)
				{
					sprite.spriteName = "frame_position_001";
					sprite.transform.localScale = new Vector3(142, 58, 1);

					label.text = "LbLeaderPositionTag";
					label.gameObject.SetActive(false);
					label.gameObject.SetActive(true);
				}
				else
				{
					label.gameObject.SetActive(false);

					label.text = "LbAssistPositionTag";
					label.gameObject.SetActive(true);
					label.text += i.ToString();
					sprite.spriteName = "frame_position_002";
					sprite.transform.localScale = new Vector3(144, 39, 1);
				}
			}
		}
	}
	
	/// <summary>
	/// Takes the tapped container, picks its child tagged "Ship" (the model) and zooms to it. Tags
	/// are hidden while zoomed, and OnCompleteZoomIn opens the detail view.
	/// </summary>
	void SelectShip(GameObject shipContainer)
	{
		ShipDecorator shipDecorator = shipContainer.GetComponentInChildren<ShipDecorator>();
		
		if (shipDecorator != null)
		{
			SoundManager.PlayUISfx("8_3");
			isPopUp = true;
			GameObject target = null;
			
			foreach(Transform child in shipContainer.transform)
			{
				if(child.tag == "Ship")
				{
					target = child.gameObject;
				}
			}
			
			Debug.Log("SelectShip");
			Debug.Log("shipName : " + target.name);
			
			zoomCamera.ZoomIn(target, GetCurrentPage());
			
			selectedShip = target;
			
			ShowPositionTag(false);
		}
	}
	
	/// <summary>
	/// Used while the detail view is open: isChangeMode makes OnCompleteZoomIn update the open
	/// detail view instead of opening it again.
	/// </summary>
	void ChangeShip(GameObject ship)
    {
		selectedShip = ship;
		isPopUp = true;
		isChangeMode = true;
		
		Debug.Log("ChangeShip");
		Debug.Log("shipName : " + ship.name);
		zoomCamera.ZoomIn(selectedShip, GetCurrentPage());
	}

	void SelectCombine()
	{
		isPopUp = true;
		currentPopUpMode = PopUpMode.Combine;

		// Each popup is created once, on first use, and reused after that; its buttons are routed
		// through ButtonDelegate.
		if(dockCombine == null)
		{
			dockCombine = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.MYDOCK, "ShipCombine");
			dockCombine.transform.parent = anchorCenter;
			dockCombine.transform.localScale = new Vector3(1f, 1f, 1f);
			dockCombine.transform.localPosition = new Vector3(0, 0, -100);
			
			UIEventListener[] buttons = dockCombine.GetComponentsInChildren<UIEventListener>();
			foreach(UIEventListener child in buttons)
			{
				child.onClick += ButtonDelegate;
			}
		}
		
		dockCombine.GetComponent<CombineViewController>().Show(this);
		DisappearBottomButtons();
	}
	
	void SelectEnchant()
	{
		isPopUp			= true;
		currentPopUpMode = PopUpMode.Enchant;
		
		if(dockEnchant == null)
		{
			dockEnchant = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.MYDOCK, "ShipEnchant");
			dockEnchant.transform.parent = anchorCenter;

			dockEnchant.transform.localScale	= new Vector3(1f, 1f, 1f);
			dockEnchant.transform.localPosition = new Vector3(0, 0, -100);
			
			UIEventListener[] buttons = dockEnchant.GetComponentsInChildren<UIEventListener>();
			foreach(UIEventListener child in buttons)
			{
				child.onClick += ButtonDelegate;
			}
		}
		
		dockEnchant.GetComponent<EnchantViewController>().Show(this);
		DisappearBottomButtons();
	}
	
	void ShowQuickSlot()
	{
		isPopUp = true;
		currentPopUpMode = PopUpMode.QuickSlot;
		
		if(dockQuickSlot == null)
		{			
			dockQuickSlot = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.MYDOCK, "QuickSlotPopup");
		}
		dockQuickSlot.transform.parent = anchorCenter;
		dockQuickSlot.transform.localScale = new Vector3(1, 1, 1);
		dockQuickSlot.transform.localPosition = new Vector3(0, -300, -100);
		
		// Quick slot keeps the bottom bar visible but without colliders; CloseView restores it
		// when the popup closes.
		dockQuickSlot.GetComponent<QuickSlotController>().Show(CloseView);
		EnableButton(bottomMenuBar, false);
	}

	void ShowDetailView()
	{
		DisappearBottomButtons();
		currentPopUpMode = PopUpMode.Detail;
		isPopUp = true;
		shipDetailInfo.SetActive(true);
		shipDetailInfo.GetComponentInChildren<DetailShipPopUpController>().SettingView(gameObject, selectedShip);
	}
	
	void DisappearBottomButtons()
	{
		HidePageControl();
		bottomMenuBar.SetActive(false);
	}
	
	void AppearBottomButtons()
	{
		ShowPageControl();
		bottomMenuBar.SetActive(true);
		EnableButton(bottomMenuBar, true);
		CheckEnableAddDockButton();
		// Slides the bar back into place; OncompleteAppearBottomButtons then clears isPopUp so
		// ship taps work again.
		iTween.MoveTo(bottomMenuBar, iTween.Hash("x", 0, "isLocal", true, "delay", 0.2f, "time", 0.5f, "oncompletetarget", gameObject, "oncomplete", "OncompleteAppearBottomButtons"));
	}
	
	void AppearBackButton()
	{
		iTween.MoveTo(btnBack, iTween.Hash("x", -130, "isLocal", true, "delay", 0.2f, "time", 0.5f));
	}

	void DisappearBackButton()
	{
		iTween.MoveTo(btnBack, iTween.Hash("x", 400, "isLocal", true, "delay", 0.2f, "time", 0.5f));
	}

	public void DisableBackButton()
	{
		btnBack.GetComponent<BoxCollider>().enabled = false;
	}
	
	public void EnableBackButton()
	{
		btnBack.GetComponent<BoxCollider>().enabled = true;
	}
	
	void OncompleteAppearBottomButtons()
	{
		isPopUp = false;
		CheckEnableAddDockButton();
	}

	void StopMainCamera()
	{
		SelectModeOn();
		ShowPageControl();
		StartCoroutine(ArrangeShips());
	}
	
	GameObject pageControl;

	/// <summary>
	/// First call makes the dots at page 0; afterwards they are rebuilt, keeping the current page,
	/// only when the dock page total has changed, e.g. after buying a page.
	/// </summary>
	void ShowPageControl()
	{
		if(pageControl == null)
		{
			pageControl = PageController.CreatePageControl(0, DockData.GetTotalPage());
			pageControl.transform.parent = gameObject.transform;
			pageControl.transform.localPosition = new Vector3(0f, 140f, -10f);
			pageControl.transform.localScale = new Vector3(.5f, .5f, 1);
		}
		else
		{
			if(pageControl.GetComponent<PageController>().GetTotalPage() != DockData.GetTotalPage())
			{
				Destroy(pageControl);
				pageControl = PageController.CreatePageControl(GetCurrentPage(), DockData.GetTotalPage());
				pageControl.transform.parent = gameObject.transform;
				pageControl.transform.localPosition = new Vector3(0f, 140f, -10f);
				pageControl.transform.localScale = new Vector3(.5f, .5f, 1);
			}
			pageControl.SetActiveRecursively(true);
		}
	}
	
	void HidePageControl()
	{
		if(pageControl != null)
		{
			pageControl.SetActive(false);
		}
	}

	/// <summary>
	/// Both branches show the back and bottom buttons; only the first entry also shows the loading
	/// indicator, which ArrangeShips or Back stops.
	/// </summary>
	public void Show()
	{
		isCameraMove = false;
		// 카메라 이동하기 전에 dockController켜주기
		if ( !isLoading)
		{
			DataLoading.Show();
			AppearBackButton();
			AppearBottomButtons();
			isLoading = true;
		}
		else
		{
			AppearBackButton();
			AppearBottomButtons();
			isLoading = true;
		}

		FTEManager.ShowFTE("Dock", "FTEDock", null, 310, 250, true);
		FTEManager.ShowFTEArrow(new Vector3(-170, 110, 0), Vector3.zero);
	}

	// bottomButton 손가락 때려도 Controller에 입력되는걸 방지
	public void SelectModeOn()
	{
		isSelecteMode = true;
	}
	
	public void SelectModeOff()
	{
		isSelecteMode = false;		
	}
	
	/// <summary>
	/// Snaps the current page to the page whose camera spot is nearest the camera, then picks the
	/// ship on that page whose viewport position is closest to (0.5, 0.35). Page 1 covers indices
	/// 9..17, cut to 9..11 if there are 12 ships. With no ship on the page, index 0 is used.
	/// </summary>
	public void DetailShipGestureDelegate(Vector3 input)
	{
		Vector3 mainCameraTemp = mainCamera.transform.position;
		float distance = Vector3.Distance(mainCameraTemp, DockData.GetCameraPosition(GetCurrentPage()));
		
		for(int i=0; i<DockData.GetCameraPositions().Count; i++)
		{
			if(i!=GetCurrentPage())
			{
				Debug.Log("else distance : " + distance);
				float temp = Vector3.Distance(mainCameraTemp, DockData.GetCameraPosition(i));
				
				if(distance > temp)
				{
					distance = temp;
					SetCurrentPage(i);
				}
			}
			else
			{
				Debug.Log("distance : " + distance);
			}
		}
		
		int lastShip	= GetCurrentPage() * 9 + 9;

		if (lastShip > ships.Count)
		{
			lastShip	= ships.Count;
		}

		distance		= 0;

		int shipIndex	= 0;
		
		Vector2 criterionPosition = new Vector2(0.5f, 0.35f);
		
		for (int i = GetCurrentPage() * 9; i < lastShip; i++)
		{
			if(ships[i] != null)
			{
				if(i == GetCurrentPage()*9)
				{
					distance = Vector2.Distance(criterionPosition, mainCamera.WorldToViewportPoint(ships[i].transform.position));
					shipIndex = i;
				}
				else
				{
					float distanceTemp = Vector2.Distance(criterionPosition, mainCamera.WorldToViewportPoint(ships[i].transform.position));

					if(distance > distanceTemp)
					{
						distance = distanceTemp;
						shipIndex = i;
					}
					else if(distance == 0)
					{
						distance = distanceTemp;
						shipIndex = i;

					}
				}
			}
		}
		
		Debug.Log("DetailShipGestureDelegate");
		Debug.Log("shipName : " + ships[shipIndex].name);
		ChangeShip(ships[shipIndex]);
	}

	/// <summary>
	/// The larger axis decides, with a dead zone of 10: dragging right (positive x) means
	/// SwipeLeft, toward a lower page. Smaller moves leave the previous type in place.
	/// </summary>
	public void DivideSwipeType(Vector3 input)
	{
		float rWidth = Mathf.Abs(input.x);
		float rHeight = Mathf.Abs(input.y);
		
		if(rWidth > rHeight)
		{
			if( input.x > 10 )
			{
				swipeType = SwipeType.SwipeLeft;
			}
			else if(input.x < -10)
			{
				swipeType = SwipeType.SwipeRight;
			}
		}
		else
		{
			if( input.y > 10 )
			{
				swipeType = SwipeType.SwipeDown;

			}
			else if( input.y < -10 )
			{
				swipeType = SwipeType.SwipeUp;

			}

		}
		input = new Vector3(0, 0, 0);
	}
	
	private enum SwipeType:int
	{
		SwipeUp = 0,
		SwipeDown,
		SwipeLeft,
		SwipeRight,
		Empty,
	}
	
	private enum PopUpMode:int
	{
		Detail = 0,
		Combine,
		Enchant,
		QuickSlot,
		NONE
	}
	
	/// <summary>
	/// Removes every UI child whose name contains "PositionTag", i.e. all tags made by
	/// AddPositionLabel.
	/// </summary>
	public void DestroyPositionTag()
	{
		foreach(Transform child in this.transform.parent)
		{
			Debug.Log(child.name);
			if(child.name.Contains("PositionTag"))
			{
				Debug.Log("delete,,,");
				Destroy(child.gameObject);
			}
		}
	}
	
	/// <summary>
	/// Walks the ships in list order and toggles the tag named after the running counter; a tag is
	/// moved only when the fleet entry at that counter holds this ship's ID.
	/// </summary>
	public void ShowPositionTag(bool show)
	{
		int shipIndex	= 0;
		List<long> fleet = Player.GetPlayer().Fleet();
			
		foreach(GameObject ship in ships)
		{
				Transform pTag = this.transform.parent.FindChild("PositionTag"+(shipIndex+1).ToString());
				if(pTag == null) continue;
				
				pTag.gameObject.SetActive(show);

				if(show && ship != null && shipIndex < fleet.Count && fleet[shipIndex] == ship.GetComponent<ShipDecorator>().prop.ID)
				{
					Vector3 lPos = Camera.main.WorldToViewportPoint(ship.transform.parent.position);
					lPos.x = lPos.x *GameConfig.baseScreenWidth - GameConfig.baseScreenWidth / 2;
					lPos.y = lPos.y *GameConfig.baseScreenHeight - GameConfig.baseScreenHeight / 2;
					
					pTag.transform.localPosition = new Vector3(lPos.x, lPos.y - 25, -1);
				}
				shipIndex++;
		}
	}
	
	/// <summary>
	/// Rebuilds tags in fleet order after the fleet changes, then hides them; they come back with
	/// ShowPositionTag(true) when the detail view closes.
	/// </summary>
	public void UpdateShipPosition()
	{
		List<long> fleet = Player.GetPlayer().Fleet();
		
		DestroyPositionTag();

		foreach(long shipId in fleet)
		{
			if(shipId > 0)
			{
				foreach(GameObject ship in ships)
				{
					if(ship != null && shipId == ship.GetComponent<ShipDecorator>().prop.ID)
					{
						AddPositionLabel(ship);
					}
				}
			}
		}
		Debug.Log("Fleet");
		foreach(long t in Player.GetPlayer().Fleet())
		{
			Debug.Log(t);
		}
		
		ShowPositionTag(false);
	}

	// detailView
	public void CloseDetailView()
	{
		shipDetailInfo.GetComponent<DetailShipPopUpController>().Back();
		Close();
	}
	
	void Close()
	{
		interactivePanel.SetActive(true);
		AppearBottomButtons();
		
		zoomCamera.ZoomOut();
		
		StartCoroutine(DidCloseDetailView());
	}

	/// <summary>
	/// isPopUp stays set for 0.3 s while the camera zooms out, so Update ignores taps until then.
	/// </summary>
	IEnumerator DidCloseDetailView()
	{
		yield return new WaitForSeconds(0.3f);

		isPopUp = false;
		isChangeMode = false;
		
		Debug.Log("CloseDetailView");
		
		ShowPositionTag(true);
	}
	
	public void CloseView()
	{
		AppearBottomButtons();	
		currentPopUpMode = PopUpMode.NONE;
	}
	
	/// <summary>
	/// Disabling the panel stops swipes while zoomed. In change mode the open detail view is only
	/// refilled with the new ship.
	/// </summary>
	public void OnCompleteZoomIn()
	{
		interactivePanel.gameObject.active = false;
		
		if(isChangeMode)
		{
			shipDetailInfo.GetComponentInChildren<DetailShipPopUpController>().SettingView(gameObject, selectedShip);
		}
		else
		{
			ShowDetailView();
		}
	}
	
	public void Reflesh()
	{
		ClearedShips();
	
		Debug.Log("Reflesh");
	
		CheckEnableAddDockButton();
		
		StartCoroutine(ArrangeShips());
	}
	
	public void RemoveAt(long shipid)
	{
		// A copy is iterated because removing from ships inside its own foreach would throw.
		List<GameObject> shipsCopy	= new List<GameObject>(ships);

		foreach(GameObject ship in shipsCopy)
		{
			if(ship != null && ship.GetComponent<ShipDecorator>().prop.ID == shipid)
			{
				foreach(Transform child in ship.transform.parent)
				{
					Destroy(child.gameObject);
				}
				ships.Remove(ship);
			}
		}
	}
	
	/// <summary>
	/// Returns the first ship with the ID, or null if none matches.
	/// </summary>
	public GameObject GetShip(long shipid)
	{
		GameObject obj = null;
		foreach(GameObject ship in ships)
		{
			if(ship != null && ship.GetComponentInChildren<ShipDecorator>().prop.ID == shipid)
			{
				obj = ship;
				break;
			}
		}
		return obj;
	}
}

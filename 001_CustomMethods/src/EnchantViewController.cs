/*
 * Drives the enchant screen: the user clicks a ship in the dock, picks an item from the inventory
 * panel, and sends both to the server. Show stores the DockController and turns on ship-pick mode.
 * Update raycasts clicks to a Ship-tagged collider, and SelectShip fills the stat panel and slides
 * in the inventory, whose DidSelect event feeds DidSelectItem. Enchant checks rank and calls the
 * server; OnCompleteEnchant zooms the camera, and the zoom callbacks apply the effect, animate the
 * changed stat and slide the panels back. Buttons stay disabled from the request until the
 * zoom-out slide ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnchantViewController : DockBaseViewController {

	public GameObject topNormal;
	public GameObject topSelect;

	public GameObject middleSelect;
	public GameObject middleNormal;

	public GameObject inventory;


	/// <summary>
	/// Set by DidSelectItem and cleared by CompleteEnchant; Enchant does nothing while it is null.
	/// </summary>
	private string currentItemID;

	private DockController dockController;
	private GameObject dockInventory;

	private RaycastHit hit;

	private bool isSelectShipMode = false;

	private string labelText = string.Empty;

	/// <summary>
	/// Holds the ship stats from before the last successful enchant, so ChageText can tell which
	/// total changed.
	/// </summary>
	private ShipProperty oldProperty;


	private void Awake()
	{
		buttons = this.gameObject.GetComponentsInChildren<UIEventListener>(true);
		ButtonSetDelegate();
		// Subscribes once in Awake, so every item pick in the inventory reaches DidSelectItem.
		inventory.GetComponent<EnchantInventoryController>().DidSelect += DidSelectItem;
	
	}


	private void Update()
	{
		// Clicks are read only between Show and the first ship picked, because SelectShip turns
		// this mode off.
		if(false == isSelectShipMode) {
			return;
		}

		Ray ray = UnityEngine.Camera.mainCamera.ScreenPointToRay(Input.mousePosition);
		
		if (Input.GetMouseButtonUp(0)) {
			if (Physics.Raycast(ray, out hit)) {
				if(hit.collider.tag == "Ship") {
					SelectShip(hit.collider.gameObject);
					
				}
				
			}
		}		
	}


	private void ButtonSetDelegate()
	{
		foreach(UIEventListener button in buttons) {
			button.onClick += ButtonDelegate;
		}
	}

	private void ButtonDelegate(GameObject obj)
	{
		SoundManager.PlayUISfx("1_1");
		
		// Buttons are matched by the name of their parent, not of the listener object itself.
		switch(obj.transform.parent.name) {
		case "BtnEnchantExcute":
			Enchant ();
			break;
		}
	}	
	
	private void SettingLabels()
	{
		if(labels == null) {
			labels = this.gameObject.GetComponentsInChildren<UILabel>(true);
		}
		
		// Reads the player's stored copy of the ship by ID, so values stored after an enchant are
		// shown.
		ShipProperty p = Player.GetShip(property.ID);
		
		foreach(UILabel label in labels) {
			
			switch(label.name) {
				
			case "LbLevel":
				label.text = p.Level.ToString();
				break;
				
			case "LbName":
				label.text = p.Name.ToString();
				break;
				
			case "LbHp":
				label.text = p.MaxHP.ToString();
				if(p.HPPlus > 0) {
					
					// The bonus is appended inside an NGUI color tag; for example, MaxHP 120 with
					// HPPlus 15 reads 120 then (+15) in that color.
					label.text = label.text + "[00FF00](+" + p.HPPlus.ToString() + ")";
				}
				break;			

			case "LbHpPlus":
				if(p.HPPlus > 0) {
					label.text = "(+" + p.HPPlus.ToString() + ")";
				}
				else {
					label.text = string.Empty;	
				}
				break;								


			case "LbAp":
				label.text = p.AP.ToString();
				if(p.APPlus > 0) {
					label.text = label.text + "[00FF00](+" + p.APPlus.ToString() + ")";
				}
				break;

			case "LbApPlus":
				if(p.APPlus > 0) {
					label.text = "(+" + p.APPlus.ToString()+ ")";
				}
				else {
					label.text = string.Empty;	
				}
				break;											

			case "LbDp":
				label.text = p.DP.ToString();
				if(p.DPPlus > 0) {
					label.text = label.text + "[00FF00](+" + p.DPPlus.ToString() + ")";
				}
				break;

			case "LbDpPlus":
				if(p.DPPlus > 0) {
					label.text = "(+" + p.DPPlus.ToString() + ")";
				}
				else {
					label.text = string.Empty;	
				}
				break;							

			}
			
			
		}   		
	}    
	
	/// <summary>
	/// Checks AP, then DP, then HP, and animates only the first total that changed, so one enchant
	/// shows one stat moving.
	/// </summary>
	private void ChageText()
	{
		if(property.APTotal != oldProperty.APTotal) {
			StartCoroutine(ChangeLabel("LbAp", property.APPlus, oldProperty.APPlus, true)); 
		}
		else if(property.DPTotal != oldProperty.DPTotal) {
			StartCoroutine(ChangeLabel("LbDp", property.DPPlus, oldProperty.DPPlus, true)); 
		}
		else if(property.MaxHPTotal != oldProperty.MaxHPTotal) {
			StartCoroutine(ChangeLabel("LbHp", property.HPPlus, oldProperty.HPPlus, true)); 
		}		
	}
	
	/// <summary>
	/// Counts the bonus up from oldValue to currentValue over about one second of frames, then
	/// writes the exact final value. For example, going from 5 to 15 shows +10 halfway through. It
	/// relies on labels having been filled by SettingLabels, which SelectShip runs before any
	/// enchant.
	/// </summary>
	private IEnumerator ChangeLabel(string labelName, int currentValue, int oldValue, bool isPlus)
	{
		float time = 0f;
		int value = 0;
			
		yield return new WaitForEndOfFrame();
		
		ShipProperty ship = Player.GetShip(property.ID);
		string labelstr = string.Empty;

		foreach(UILabel label in labels) {
			if(label.name == labelName) {

				if(labelName == "LbAp") {
					labelstr = ship.AP.ToString();
				}
				else if(labelName == "LbDp") {
					labelstr  = ship.DP.ToString();
				}
				else if(labelName == "LbHp") {
					labelstr = ship.MaxHP.ToString();
				}
				
				while(time < 1f) {
					yield return new WaitForEndOfFrame();
					// The int cast truncates, so for example a lerped 9.8 shows as 9 until the
					// final write.
					value = (int) Mathf.Lerp(oldValue, currentValue, time);
					if(isPlus) {
					  label.text = labelstr + "[00FF00](+" + value  + ")";
					}
					time += Time.deltaTime;


				}
				
				if(isPlus) {
				  label.text = labelstr + "[00FF00](+" + currentValue  + ")";
				}
				break;
			}
		}
	}
	
	
	private void SettingSprites()
	{
		if(sprites == null) {
			sprites = this.gameObject.GetComponentsInChildren<UISprite>(true);
		}
		
		foreach(UISprite sprite in sprites) {
			switch(sprite.name) {
				
			case "SpRank":
				SettingCombineRankImage(sprite);
				break;
				
			case "SpShipThumbnail":
				SettingThumnailImage(sprite);
				break;
				
			case "SpItemThumbnail":
				break;
				
			default:
				break;
			}
		}  
	}



	/// <summary>
	/// The clicked collider's children must hold a ShipDecorator, whose prop becomes the ship being
	/// enchanted.
	/// </summary>
	private void SelectShip(GameObject ship)
	{
		SoundManager.PlayUISfx("8_3");

		ShipDecorator shipDecorator = ship.GetComponentInChildren<ShipDecorator>();
		
		ShipProperty curProperty = shipDecorator.prop;
		
		this.property = curProperty;


		middleNormal.SetActive(true);
		middleSelect.SetActive(false);
		topNormal.SetActive(false);
		topSelect.SetActive(true);
		
				
		iTween.MoveTo(middleNormal.transform.parent.gameObject, iTween.Hash("x", 0,
		                                                                    "isLocal", true,
		                                                                    "time", 0.3f));


		// The inventory is filled only once its slide ends, through OnCompleteMoveInventory.
		iTween.MoveTo(inventory, iTween.Hash("x", 0, 
		                                     "isLocal", true,
		                                     "time", 0.3f,
		                                     "oncompletetarget", this.gameObject,
		                                     "oncomplete", "OnCompleteMoveInventory"));


		SettingLabels();
		SettingSprites();
		
		
		isSelectShipMode = false;

	}


	private void OnCompleteMoveInventory()
	{
		inventory.GetComponent<EnchantInventoryController>().Show();
	}



	private void SelectShipMode()
	{
		isSelectShipMode = true;	
	}

	private void DidSelectShipMode()
	{
		isSelectShipMode = false;
	}

	private void DidSelectItem(string itemID)
	{	

		SoundManager.PlayUISfx("1_1");

		Debug.Log("EnchantViewController DidSelectItem itemID : " + itemID);
		
		currentItemID = itemID;
		
		middleNormal.SetActive(false);
		middleSelect.SetActive(true);
		
		
		// ItemData must find this ID, since the result is used without a null check.
		ItemData itemData = ItemData.Get(itemID);
		
		UISprite spriteItemThumbnail = middleSelect.transform.FindChild("SpItemThumbnail").GetComponent<UISprite>();
		spriteItemThumbnail.spriteName = itemData.iconName;
		
		UILabel[] labels = middleSelect.GetComponentsInChildren<UILabel>(true);
		
		foreach(UILabel label in labels) {
			
			switch(label.name) {
				
			case "LbItemName":
				label.text = itemData.Name;
				break;
				
			case "LbItemDesc":
				label.text = itemData.Description;
				break;				
			}
			
		}

	}
	
	private void Enchant()
	{

		if(currentItemID == null) {
			return;	
		}


		Debug.Log("StartEnchant");

		ItemData itemData = GameData.GetItemData(currentItemID);


		Debug.Log("ship rank : " + GameData.GetShipRank(property.Grade));
		Debug.Log("item rank : " + GameData.GetShipRank(itemData.shipRank));


		// A ship whose rank is below the item's rank gets a notice and no server call.
		if(GameData.GetShipRank(property.Grade) < GameData.GetShipRank(itemData.shipRank)) {

			NotifyPopup.Show(transform.parent.gameObject,
			                 L.Popup("general", "enchant"),
			                 NotifyPopup.eDialogStyle.NOTIFY_OK,
			                 AlertCallback, 330);	

			return;

		}

		DisableButtons();


		// Buttons are disabled first so no second enchant can be sent while this request is
		// pending. They come back in OnCompleteZoomout, or on failure.
		NetworkManager.CallWithLoadingProgress<ShipProperty>(OnCompleteEnchant, "MydockService.enchant", property.ID, currentItemID);

	
	}


	private void AlertCallback(bool bflag)
	{


	}


	private void OnCompleteEnchant(ShipProperty shipProperty) {
		if(shipProperty != null) {

			// Must be saved before property is replaced, or ChageText would compare the new stats
			// with themselves.
			oldProperty = property;
			
			Player.SetShip(shipProperty);
			property = Player.GetShip(shipProperty.ID);

			GameObject ship = dockController.GetShip(property.ID);

			int page =  dockController.GetCurrentPage();
			Camera.mainCamera.GetComponent<ZoomCamera>().ZoomInOut(ship, page, 4f, OnCompleteZoom);

			// All three panels are parked at local x 640 so the zoom-out branch can slide them
			// back to -55 and 0.
			middleNormal.transform.localPosition = new Vector3(640f, middleNormal.transform.localPosition.y, middleNormal.transform.localPosition.z);
			middleSelect.transform.localPosition = new Vector3(640f, middleSelect.transform.localPosition.y, middleSelect.transform.localPosition.z);
			inventory.transform.localPosition = new Vector3(640f, inventory.transform.localPosition.y, inventory.transform.localPosition.z);


		}
		else {
			EnableButtons();
			// A null result sends the player back to the Intro scene with the login state set.
			GameData.state = GameState.LOGIN;
			LoadingManager.LoadScene(LoadingManager.LoadType.UI, "Intro");
			Debug.Log("Failed");
		}
	}


	private void OnCompleteZoom(string type)
	{
		switch(type) {
		// zoomin applies the effect and removes the item; zoomout slides the panels back and
		// re-enables buttons once the slide ends.
		case "zoomin":
			CompleteEnchant();
			break;
		case "zoomout":
			iTween.MoveTo(middleNormal, iTween.Hash(
					"x", -55,
					"isLocal", true, 
					"time", 0.3f 
					));

				iTween.MoveTo(middleSelect, iTween.Hash(
					"x", -55,
					"isLocal", true, 
					"time", 0.3f 
					));
			
				iTween.MoveTo(inventory, iTween.Hash(
					"x", 0, 
					"time", 0.3f, 
					"oncompletetarget", this.gameObject,
					"oncomplete", "OnCompleteZoomout"				                                     
					));


			break;		
		}
	}

	private void OnCompleteZoomout()
	{
		EnableButtons();
	}



	private void CompleteEnchant()
	{

		GameObject ship = dockController.GetShip(property.ID);
		EffectManager.ApplyEffect(ship.GetComponent<ShipDecorator>().GetRenderObject(),
		                          EffectType.COMBINE_EFFECT, 0f);	

		// The item is removed from the local inventory only here, after the server has accepted
		// the enchant.
		Player.GetPlayer().DeleteItem(currentItemID);
		
		currentItemID = null;
		
		ChageText();
		
		middleNormal.SetActive(true);
		middleSelect.SetActive(false);

		// Reflesh rebuilds the grid so the used item disappears.
		inventory.GetComponent<EnchantInventoryController>().Reflesh();

	}


	public void Show(DockController dockController)
	{
		this.dockController = dockController;

		topSelect.SetActive(false);
		middleSelect.SetActive(false);
		
		SelectShipMode();
	}

	public void Back()
	{
		Dispose();
	}
	
	private void DisableButtons()
	{
		foreach(UIEventListener button in buttons) {
			button.GetComponent<BoxCollider>().enabled = false;
		}
		
		dockController.DisableBackButton();
	}
	
	private void EnableButtons()
	{
		foreach(UIEventListener button in buttons) {
			button.GetComponent<BoxCollider>().enabled = true;
		}
		
		dockController.EnableBackButton();
	}
	
	private void Dispose()
	{
		Destroy(gameObject);
	}	
}

/*
 * Drives an inventory screen. Load slides the panel in and, one frame later, builds bag buttons
 * and a 4×5 grid of ItemSlot objects whose NGUI events feed the click, press, drag and drop
 * handlers. Every item change goes through Player.GetPlayer(). Redraws are broadcast through the
 * UpdateItem and UpdateStateBag multicast delegates, which each slot and bag joins. Selling asks
 * for confirmation in NotifyPopup, then edits the player locally. Both the Back button and a
 * finished sale send the inventory to the server through InventoryCheck, which reloads the player
 * on rejection, runs callBack and slides the panel out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InventoryController : MonoBehaviour
{
	/// <summary>
	/// Signature of the redraw broadcasts, which take the selected place or bag.
	/// </summary>
	public delegate void IntDelegate (int selectedPlace);
	#region Attribute
	public GameObject slotTemplete;
	public GameObject bagTemplete;
	
	public GameObject info;
	public GameObject addBagButton;
	public GameObject backButton;
	public GameObject sellButton;
	
	public UISprite infoIcon;
	public UILabel infoName;
	public UILabel infoCount;
	public UILabel infoLevel;
	
	public GameObject itemPanel;

	/// <summary>
	/// Accumulates BagSlot.UpdateState for every bag button BagUpdate creates; it is invoked with
	/// the selected bag index.
	/// </summary>
	private IntDelegate UpdateStateBag;
	/// <summary>
	/// Accumulates ItemSlot.UpdateItem for every grid slot from Init; invoking it redraws all
	/// slots, highlighting the given place. Back clears it.
	/// </summary>
	private IntDelegate UpdateItem;
	
	/// <summary>
	/// Written by SellItem and read by SellProcess after the popup answer, so the sale uses the
	/// values that were shown.
	/// </summary>
	private int sellingPrice;
	private int sellingPosition = -1;
	
	/// <summary>
	/// Place that Sell acts on; Select updates it and Init resets it to 0.
	/// </summary>
	private int lastSelectedPlace = 0;
	
	private GameObject draggedObject;
	
	/// <summary>
	/// Current selection, set by Select; OnDropBag resets it to null and the place to -1.
	/// </summary>
	private ItemProperty mDraggedItem;
	private int mDraggedPlace;
	
	private int selectedBag;
	
	private int nRow = 4;
	private int nCol = 5;
	
	private float itemSpacing = 102.5f;
	private int bagSpacing = 125;
	/// <summary>
	/// False while a server inventory check runs; ButtonDelegate ignores button clicks until Back
	/// sets it true.
	/// </summary>
	private bool isTouch = true;
	
	/// <summary>
	/// Count of bag buttons built so far; BagUpdate creates only those from this index up to the
	/// player's bag count.
	/// </summary>
	private int nBagsShowing = 0;
	
	private Vector3 bagBasePosition = new Vector3 (-188, -231, -50);
	
	private List<ItemProperty> incomings;
	#endregion
	#region Method
	/// <summary>
	/// Example: 2 bags showing and nBags 3 gives one new button at i = 2, x = -188 + 2 × 125 = 62.
	/// When the counts already match it returns before invoking UpdateStateBag. bagSlots is
	/// rebuilt, so it holds only the bags created by this call.
	/// </summary>
	private void BagUpdate ()
	{
		if(nBagsShowing == Player.GetPlayer().nBags)
		{
			return;
			
		}
		
		if (bagSlots != null) {
			bagSlots.Clear ();
		}
		bagSlots = new List<BagSlot> ();
		if (bagTemplete != null) {
			for (int i = nBagsShowing; i < Player.GetPlayer().nBags; ++i) {				
				//Set Bag
				GameObject g = NGUITools.AddChild (itemPanel, bagTemplete);
				Transform t = g.transform;
				t.localPosition = bagBasePosition;				
				t.localPosition += new Vector3 (i * bagSpacing, 0, 0);
				
				BagSlot bag = g.GetComponent ("BagSlot") as BagSlot;
				bag.place = i;
				UpdateStateBag += bag.UpdateState;
				
				UIEventListener listener = g.GetComponent<UIEventListener> ();
				listener.onClick += OnClickBag;
				listener.onDrop += OnDropBag;
				
				bagSlots.Add (bag);
			}
			
			// Hides the add-bag button once the player has 4 bags.
			if(Player.GetPlayer().nBags == 4) {
				addBagButton.SetActive(false);
			}
		}
		nBagsShowing = Player.GetPlayer().nBags;
		UpdateStateBag (selectedBag);
	}
	
	/// <summary>
	/// Only logs when the server's remaining money differs from the local MC; it changes no state.
	/// </summary>
	private void OnWalletDone (int remainedMoney) {
		if (remainedMoney != Player.GetPlayer ().MC) {
			Debug.Log ("Client and Server's MC are different");
		}		
	}
	
	/// <summary>
	/// Both branches refresh bags only when the purchase result is "buy"; they differ only in
	/// whether this object's transform is passed to PurchaseBag.
	/// </summary>
	public void AddBag ()
	{
		if (itemPanel != null) {
			GameData.PurchaseBag ((string result) => {
				if (result.Equals ("buy")) {
					BagUpdate ();	
				}
			}, gameObject.transform);
		} else {
			GameData.PurchaseBag ((string result) => {
				if (result.Equals ("buy")) {
					BagUpdate ();	
				}
			});	
		}
	}
	
	private List<ItemSlot> itemSlots;
	private List<BagSlot> bagSlots;
	
	/**
     * display items in the slot
     */
	private void Init ()
	{
		lastSelectedPlace = 0;
		//Create Items
		if (itemSlots == null) {
			itemSlots = new List<ItemSlot> ();
		} else {
			foreach (var g in itemSlots) {
				Destroy (g.gameObject);
			}
			itemSlots.Clear ();
		}
		
		Vector3 basePosition = new Vector3 (-205, 134, -50);
		if (slotTemplete != null) {
			for (int i = nRow - 1; i >= 0; --i) {
				for (int j = nCol - 1; j >= 0; --j) {
					GameObject g = NGUITools.AddChild (itemPanel, slotTemplete);
					Transform t = g.transform;
					t.localPosition = basePosition;
					t.localPosition += new Vector3 (j * itemSpacing, i * -1 * itemSpacing, 0);
					int place = i * nCol + j;
					ItemProperty item = Player.GetPlayer ().GetItem (place);
					ItemSlot slot = g.GetComponent ("ItemSlot") as ItemSlot;
					UpdateItem += slot.UpdateItem;
					slot.SetValue (item, place);
					itemSlots.Add (slot);
					
					UIEventListener listener = g.GetComponent<UIEventListener> ();
					listener.onClick += OnClickItem;
					listener.onPress += OnPressItem;
					listener.onDrag += OnDragItem;
					listener.onDrop += OnDropItem;
				}
			}
			
			itemSlots.Reverse ();
		}
		
		// Removing before adding leaves each button with exactly one ButtonDelegate subscription
		// when Init runs again.
		backButton.GetComponent<UIEventListener> ().onClick -= ButtonDelegate;
		addBagButton.GetComponent<UIEventListener> ().onClick -= ButtonDelegate;
		sellButton.GetComponent<UIEventListener> ().onClick -= ButtonDelegate;
		backButton.GetComponent<UIEventListener> ().onClick += ButtonDelegate;
		addBagButton.GetComponent<UIEventListener> ().onClick += ButtonDelegate;
		sellButton.GetComponent<UIEventListener> ().onClick += ButtonDelegate;
	}
	
	/// <summary>
	/// Dispatches by GameObject name, so the buttons must keep the names "AddBagButton", "BtnBack"
	/// and "SellButton".
	/// </summary>
	private void ButtonDelegate (GameObject obj)
	{
		if(isTouch == false)
		{
			return;
		}
		switch (obj.name) {
		case "AddBagButton":
				{
					AddBag ();
				}
				break;
		case "BtnBack":
				{
					InventoryCheck();
				}
				break;
		case "SellButton":
				{
					Sell ();
				}
				break;
		}
	}
	
	/// <summary>
	/// Makes the slot both the drag source and the sell target, then redraws every slot with it
	/// highlighted; it always returns true.
	/// </summary>
	public bool Select (ItemSlot item)
	{
		mDraggedItem = item.mItem;
		mDraggedPlace = item.place;
		lastSelectedPlace = item.place;
		
		UpdateItem (mDraggedPlace);
		
		return true;
	}
	
	public void DissmissInfo ()
	{
		info.SetActive (false);
	}
	
	
	
	/**
     * sell the selected item
     */
	public bool Sell ()
	{
		return SellItem (lastSelectedPlace);
	}
	
	/// <summary>
	/// Popup callback; on "no" nothing happens. On "yes" it removes the whole stack, adds the
	/// stored price as GP, refreshes the info panel and runs InventoryCheck, which also closes the
	/// panel.
	/// </summary>
	private void SellProcess (bool bflag)
	{
		if (bflag) {
			int sellPosition = sellingPosition;
			Player.GetPlayer ().DeleteItemAllAt (sellPosition);
			Player.GetPlayer ().AddGP (sellingPrice);
			InitInfo (false);
			InventoryCheck ();
			UpdateItem (mDraggedPlace);
		}
	}
	
	private void Nothing ()
	{
	}
	
	/// <summary>
	/// Price is count × unit value × selling ratio, rounded by adding 0.5 before the truncating
	/// cast. Example: 3 items at Val 35 with ratio 0.5 gives 52.5 + 0.5 = 53. Nothing changes until
	/// the popup is answered.
	/// </summary>
	private bool SellItem (int place)
	{
		if (Player.GetPlayer ().GetItem (place) == null) {
			Debug.Log ("Nothing To Sell");
			return false;
		}

		print ("ss : " + Player.GetPlayer ().GetItem (place).Val + " , " + GameData.GetSellingRatio());
		int unitPrice = Player.GetPlayer ().GetItem (place).Val;
		int number = (int)(Player.GetPlayer ().GetItem (place).number * unitPrice * GameData.GetSellingRatio() + 0.5f);

		
		string popupMsg = L.Replace(
		                            L.T ("popup.inventory.sell"),
		                            new string[] {
							Player.GetPlayer ().GetItem (place).Name,
							Player.GetPlayer ().GetItem (place).number.ToString (),
							number.ToString ()});
		
		sellingPosition = place;
		sellingPrice = number;		

		NotifyPopup.Show (gameObject, popupMsg, NotifyPopup.eDialogStyle.NOTIFY_YESNO, SellProcess, 330);

		return true;
	}
	
	public bool Swap (int mDraggedPlace, int place)
	{
		return Player.GetPlayer ().SwapItem (mDraggedPlace, place);
	}
	
	public bool PutItem (int place, ItemProperty item)
	{
		return Player.GetPlayer ().AddItemAt (place, item);
	}
	
	public bool PutIntoBag (int bagNumber, ItemProperty item)
	{
		return Player.GetPlayer ().PutIntoBag (bagNumber, item);
	}
	
	public bool CleanItem (int place)
	{
		return Player.GetPlayer ().DeleteItemAllAt (place);
	}
	
	/// <summary>
	/// Points the first bag-size slots at that bag's places; with a bag size of 20, bag 1 maps to
	/// places 20 to 39. The bag size must not exceed the 20 grid slots.
	/// </summary>
	public void Reload (int bagNumber)
	{
		int startSlotNumber = bagNumber * GameData.GetBagSize ();
		for (int i = 0; i < GameData.GetBagSize(); ++i) {
			itemSlots [i].place = startSlotNumber + i;
			itemSlots [i].UpdateItem (mDraggedPlace);
		}
	}
	
	public ItemProperty GetItem (int place)
	{
		return Player.GetPlayer ().GetItem (place);
	}
	
	/// <summary>
	/// Set by Load; run after the server check finishes, whether it passes or fails.
	/// </summary>
	public System.Action callBack;
	
	/// <summary>
	/// Replaces the local player with the server's copy, then finishes the same way as a passed
	/// check.
	/// </summary>
	private void OnRollBackPlayer(Player player) {
		Player.SetPlayer(player);
		callBack();
		Back ();
	}
	
	/// <summary>
	/// On failure, Back runs at once and again after the reload arrives in OnRollBackPlayer, where
	/// callBack also runs.
	/// </summary>
	private void OnInventoryCheckDone(bool result){
		if(result == false){
			NetworkManager.CallWithLoadingProgress<Player>(OnRollBackPlayer, "PlayerService.load");
			Debug.Log ("!!! InventorySellWrong");
		} else {
			callBack();
		}
		Back ();
	}
	
	/// <summary>
	/// Blocks the buttons until the server answers, sending item data, item count and GP.
	/// </summary>
	public void InventoryCheck(){
		isTouch = false;
		NetworkManager.CallWithLoadingProgress<bool>(OnInventoryCheckDone, "PlayerService.checkInventoryChange", Player.GetPlayer().InventoryItemData(), Player.GetPlayer().InventoryCount(), Player.GetPlayer ().GetGP());
	}
	
	/// <summary>
	/// Slides the panel to local x = 0 over 0.3 seconds; Back slides it to x = 640.
	/// </summary>
	public void Load (System.Action action)
	{
		callBack = action;
		StartCoroutine (LoadData ());
		iTween.MoveTo (gameObject, iTween.Hash ("x", 0, "islocal", true, "time", 0.3f));
	}
	
	/// <summary>
	/// Waits one frame before building. Bags come before the grid, and SelectBag(0) then maps the
	/// slots to bag 0 and highlights its button.
	/// </summary>
	IEnumerator LoadData ()
	{
		yield return null;
		BagUpdate ();
		Init ();
		InitInfo (true);
		
		selectedBag = 0;
		SelectBag(0);
		
		yield break;
	}
	
	/// <summary>
	/// Clearing UpdateItem lets the next Init build a fresh subscription list instead of adding to
	/// the old one.
	/// </summary>
	public void Back ()
	{
		UpdateItem = null;
		isTouch = true;
		iTween.MoveTo (gameObject, iTween.Hash ("x", 640, "islocal", true, "time", 0.3f));
	}
	
	/// <summary>
	/// Shows the item at place 0 on first load; otherwise it shows the item at the current
	/// selection.
	/// </summary>
	public void InitInfo (bool isFirst)
	{
		ItemProperty item;
		if (isFirst) {
			item = GetItem (0);	
		} else {
			item = GetItem (mDraggedPlace);
		}
		
		//info
		ShowInfo (item);
	}
	
	/// <summary>
	/// Fills the panel from the item's own Description and ID, while UpdateInfo uses localized text
	/// and IconName.
	/// </summary>
	private void ShowInfo (ItemProperty item)
	{
		if (item != null) {
			info.SetActive (true);
			infoName.text = item.Name;
			if(item.Level != 0) infoLevel.text = item.Level.ToString();
			else infoLevel.text = string.Empty;
			infoCount.text = item.Description;			
			infoIcon.spriteName = item.ID;
		} else {
			info.SetActive (false);
		}
	}
	
	/// <summary>
	/// Reads whatever now sits at mDraggedPlace rather than mDraggedItem, so after a move or swap
	/// it shows the current occupant. It also shows the sell button.
	/// </summary>
	private void UpdateInfo ()
	{
		if (mDraggedItem != null) {
			ItemProperty item = GetItem (mDraggedPlace);
			if (item == null) {
				InitInfo (false);
				return;
			}

			string itemID = item.ID;
			info.SetActive (true);
			sellButton.SetActive (true);
			infoIcon.spriteName = item.IconName;
			infoName.text = L.ItemName (itemID);
			if (item.Level == 0) {
				infoLevel.text = string.Empty;
			} else {
				infoLevel.text = "Lv :" + item.Level;
			}
			infoCount.text = L.ItemDesc (itemID);
		} else {
			InitInfo (false);
		}
	}
	
	/// <summary>
	/// While something is selected and a slot is given, the cursor shows that slot's icon;
	/// otherwise it is cleared.
	/// </summary>
	private void UpdateCursor (GameObject obj = null)
	{
		if (mDraggedItem != null && obj != null) {
			ItemSlot slot = obj.GetComponent ("ItemSlot") as ItemSlot;
			UICursor.Set (slot.icon.atlas, slot.icon.spriteName);
		} else {
			UICursor.Clear ();
		}
	}
	
	public void DismissCursor ()
	{
		UICursor.Clear ();
	}
	
	//Event
	private void OnClickItem (GameObject obj)
	{
		SoundManager.PlayUISfx ("10_1");	
		Select (obj.GetComponent<ItemSlot> ());
		UpdateInfo ();
	}
	
	/// <summary>
	/// On release after a drag, a ray from the mouse decides the drop. Hitting the slot's own
	/// collider, nothing at all, the add-bag button or the back button counts as dropping back onto
	/// the source; other hits get no drop here. isDragged is reset on every press change.
	/// </summary>
	public void OnPressItem (GameObject obj, bool pressed)
	{
		ItemSlot slot = obj.GetComponent<ItemSlot> ();
		if (!pressed && slot.isDragged) {
			BoxCollider collider = obj.GetComponent<BoxCollider> ();
			RaycastHit hit;
			
			Ray ray = UICamera.mainCamera.ScreenPointToRay (Input.mousePosition);
			if (collider.Raycast (ray, out hit, 100)) {
				OnDropItem (obj, null);
			} else if (!Physics.Raycast (ray, out hit, 100)) {
				OnDropItem (obj, null);
			} else if (addBagButton.GetComponent<BoxCollider> ().Raycast (ray, out hit, 100)) {
				OnDropItem (obj, null);
			} else if (backButton.GetComponent<BoxCollider> ().Raycast (ray, out hit, 100)) {
				OnDropItem (obj, null);
			}
			
		}
		slot.isDragged = false;
	}
	
	/// <summary>
	/// Only non-empty slots start a drag. BasedOnDelta lets NGUI decide from the drag distance
	/// whether the release still counts as a click.
	/// </summary>
	private void OnDragItem (GameObject obj, Vector2 delta)
	{
		ItemSlot slot = obj.GetComponent<ItemSlot> ();
		if (slot.mItem != null) {
			UICamera.currentTouch.clickNotification = UICamera.ClickNotification.BasedOnDelta;
			Select (slot);
			UpdateInfo ();
			UpdateCursor (obj);
			slot.isDragged = true;
		}
	}
	
	/// <summary>
	/// obj is the target slot. Onto an empty slot the item is moved, and the source is cleared.
	/// Onto an occupied slot, including the source itself, the two places are swapped. Selecting
	/// the target afterwards makes the highlight follow the item.
	/// </summary>
	private void OnDropItem (GameObject obj, GameObject target = null)
	{
		ItemSlot slot = obj.GetComponent<ItemSlot> ();
		if (mDraggedItem == null)
			return;
		
		SoundManager.PlayUISfx ("10_2");
		if (slot.mItem == null) {
			PutItem (slot.place, mDraggedItem);
			CleanItem (mDraggedPlace);
		} else {
			Swap (mDraggedPlace, slot.place);
		}
		
		Select(slot);
		UpdateItem (mDraggedPlace);
		DismissCursor ();
	}
	
	/// <summary>
	/// Either way the selection ends as null/-1, so no slot stays highlighted; the source is
	/// cleared only when the bag accepted the item.
	/// </summary>
	private void OnDropBag (GameObject go, GameObject target)
	{
		BagSlot bag = go.GetComponent<BagSlot> ();
		if (mDraggedItem == null) {
			return;
		}
		
		SoundManager.PlayUISfx ("10_5");
		
		bool success = PutIntoBag (bag.place, mDraggedItem);
		if (success) {
			iTween.ShakeRotation (go.transform.FindChild ("Icon").gameObject, new Vector3 (0, 0, 10), 0.7f);
			CleanItem (mDraggedPlace);
		} else {
			Debug.Log ("Bag is Full");
		}
		
		mDraggedItem = null;
		mDraggedPlace = -1;
		
		UpdateItem (mDraggedPlace);
		UpdateInfo ();
		UpdateCursor (null);
	}
	
	/// <summary>
	/// Remaps the grid, updates bag states, then records the bag as selected.
	/// </summary>
	private void SelectBag (int place)
	{
		Reload (place);
		
		UpdateStateBag (place);
		selectedBag = place;
	}
	
	private void OnClickBag (GameObject obj)
	{
		BagSlot bag = obj.GetComponent<BagSlot> ();
		SoundManager.PlayUISfx ("10_3");
		SelectBag (bag.place);
	}
	
	#endregion
}

/*
 * Runs an item-picker panel. Show slides it in, rebuilds the static itemDatas table from the
 * player's bags through one of three filters, then LoadData builds bag tabs and a slot grid and
 * selects bag 0. Slots and bag tabs subscribe to the UpdateItem and UpdateStateBag delegates, so
 * one call with a selected place repaints every cell or tab. Clicking a slot toggles the selection
 * and records its place in places. The equip button hands the item at that place to
 * OnItemSelected, then Back fires OnInventoryGoBack, drops both callbacks and slides the panel
 * out, and a refresh 0.3 s later re-filters items of type "equipment" or "spend".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CommonInventoryController : MonoBehaviour {
	public enum InventoryType {
		Battle,
		Quest
	}
	public GameObject slotTemplete;
	public GameObject bagTemplete;
	public GameObject info;
	
	public GameObject backButton;
	public GameObject equipButton;
	
	public UISprite infoIcon;
	public UILabel infoName;
	public UILabel infoCount;
	public UILabel infoLevel;
	public GameObject itemPanel;
	
	public delegate void IntDelegate(int selectedPlace);
	
	public CommonItemNotSelected OnInventoryGoBack;
	public CommonItemSelected OnItemSelected;
	
	/// <summary>
	/// Filtered items keyed by display place. It is static because CommonItemSlot reads it directly
	/// to decide what each cell shows.
	/// </summary>
	public static Dictionary<int, ItemProperty> itemDatas;
	
	private ItemProperty mDraggedItem;
	/// <summary>
	/// Holds -1 when nothing is selected; otherwise the place of the selected slot, which is passed
	/// to UpdateItem on each repaint.
	/// </summary>
	private int mDraggedPlace;
	private List<CommonItemSlot> itemSlots;
	private List<BagSlot> bagSlots;
	private int nBagsShowing;
	private IntDelegate UpdateStateBag;
	private IntDelegate UpdateItem;
	private int lastSelectedPlace = -1;
	/// <summary>
	/// A 4 by 5 grid, so Init builds 20 slots; Reload expects at least GetBagSize() of them.
	/// </summary>
	private int nRow = 4;
	private int nCol = 5;
	private float itemSpacing = 102.5f;
	private Vector3 bagBasePosition = new Vector3(-188,-231,-50);
	private int bagSpacing = 125;
	
	private int selectedBag = -1;
	private int slotIndex = 0;
	List<ItemProperty> incomings;
	private InventoryType currentInventoryType;
	
	private void Start () {
		backButton.GetComponent<UIEventListener>().onClick += ButtonDelegate;
		equipButton.GetComponent<UIEventListener>().onClick += ButtonDelegate;
	}
	
	/// <summary>
	/// Adds tabs only for bags beyond nBagsShowing. Growing from 2 to 3 bags creates one tab, at x
	/// offset 2 * 125 = 250 from bagBasePosition.
	/// </summary>
	private void BagUpdate() {
		if(Player.GetPlayer().nBags == nBagsShowing) {
			return;
		}
		
		if(bagSlots != null) {
			bagSlots.Clear();
		}
		
		// bagSlots is replaced, so afterwards it lists only the tabs created in this call; earlier
		// tabs are still reached through UpdateStateBag.
		bagSlots = new List<BagSlot>();
		
		if(bagTemplete!=null) {
			for(int i = nBagsShowing; i < Player.GetPlayer().nBags; i++) {
				GameObject go = NGUITools.AddChild(itemPanel, bagTemplete);
				Transform trs = go.transform;
				trs.localPosition = bagBasePosition;
				trs.localPosition += new Vector3(i * bagSpacing,0,0);
				
				BagSlot slot = go.GetComponent<BagSlot>();
				slot.place = i;
				UpdateStateBag += slot.UpdateState;
				UIEventListener listener =go.GetComponent<UIEventListener>();
				listener.onClick+=OnClickBag;
				bagSlots.Add (slot);
			}
		}
		nBagsShowing = Player.GetPlayer().nBags;
		// Repaints every subscribed tab against selectedBag, which is -1 before the first
		// SelectBag.
		UpdateStateBag(selectedBag);
	}
	
	/// <summary>
	/// Builds the slot grid from the last place back to place 0, then reverses the list so
	/// itemSlots[k] holds place k. Place 7, for example, is row 1, column 2 and sits at (205,
	/// -102.5) from the top-left base position.
	/// </summary>
	private void Init() {
		Vector3 itemBasePosition = new Vector3(-205,134,-50);
		
		if(slotTemplete != null) {
			for(int i = nRow - 1 ; i >= 0;i--) {
				for(int j = nCol - 1 ; j >= 0;j--) {
					int place = (i * nCol + j);
					
					GameObject go = NGUITools.AddChild(itemPanel, slotTemplete);
					Transform trs = go.transform;
					trs.localPosition = itemBasePosition;
					trs.localPosition += new Vector3(j* itemSpacing, i* -1 * itemSpacing,0);
					ItemProperty item = GetItem(place);
					
					CommonItemSlot itemSlot = go.GetComponent<CommonItemSlot>();
					UpdateItem+=itemSlot.UpdateItem;
					itemSlot.SetValue(item, place);
					itemSlots.Add (itemSlot);
					
					UIEventListener listener = go.GetComponent<UIEventListener>();
					listener.onClick += OnClickItem;
				}
			}
			
			itemSlots.Reverse();
			
			// Repaints every new slot so its highlight matches the current selection.
			UpdateItem(mDraggedPlace);
		}
	}
	
	private void ButtonDelegate(GameObject obj) {
		switch(obj.name) {
		case "BtnBack":
			Back ();
			break;
		case "BtnEquip":
			EquipItem ();
			break;
		}
	}
	
	/// <summary>
	/// Clicking the already-selected place clears the selection, setting the place fields to -1 and
	/// the item and slot to null; any other slot becomes the selection. Either way every subscribed
	/// slot is repainted with the resulting place.
	/// </summary>
	private bool Select(CommonItemSlot item) {
		if(lastSelectedPlace == item.place) {
			lastSelectedPlace = -1;
			mDraggedItem = null;
			mDraggedPlace = -1;
			selectedSlot = null;
			
		}else {
			selectedSlot = item;
			mDraggedItem = item.mItem;
			mDraggedPlace = item.place;
			
			lastSelectedPlace = item.place;
		}
		
		UpdateItem(lastSelectedPlace);
		
		return true;
	}
	
	private void Nothing() {
		
	}
	
	/// <summary>
	/// Repoints the grid at one bag's range of places: with a bag size of 20, bag 2 maps slots 0 to
	/// 19 onto places 40 to 59. On the UpdateItem call, each slot then rereads itemDatas for its
	/// new place.
	/// </summary>
	private void Reload(int bagNumber) {
		int	start = bagNumber * GameData.GetBagSize();
		for(int i = 0; i < GameData.GetBagSize();i++)
		{
			itemSlots[i].place = start + i;
		}
		UpdateItem(mDraggedPlace) ;
	}
	
	private ItemProperty GetItem(int place) {
		if(itemDatas.ContainsKey(place)) {
			return itemDatas[place];
		}
		return null;
	}
	
	/// <summary>
	/// Tabs and slots must exist before InitInfo selects slot 0 and before SelectBag remaps the
	/// slots to bag 0.
	/// </summary>
	private void LoadData() {
		BagUpdate();
		Init();
		InitInfo(true);
		selectedBag = 0;
		SelectBag(selectedBag);
	}
	
	/// <summary>
	/// Passes the selected slot back through Select, which clears the selection while its place is
	/// still the selected one. OnInventoryGoBack fires before both callbacks are cleared, so every
	/// Show caller must set them again.
	/// </summary>
	private void Back() {
		
		if(selectedSlot) {
			Select(selectedSlot);
		}
		
		if(OnInventoryGoBack != null) {
			OnInventoryGoBack();
		}
		
		OnInventoryGoBack = null;
		OnItemSelected = null;
		iTween.MoveTo (gameObject, iTween.Hash("x",640,"islocal",true, "time" , 0.3f));
	}
	
	private Dictionary<int, bool> places;
	private CommonItemSlot selectedSlot;
	
	/// <summary>
	/// On the first load, an item at place 0 is preselected both in places and in the grid.
	/// Otherwise the panel shows whatever sits at mDraggedPlace, or hides if that place is empty.
	/// </summary>
	private void InitInfo(bool isFirst) {
		ItemProperty item = null;
		if(isFirst) {
			item = GetItem (0);
			if(item != null) {
				places.Add(0, true);
				if(itemSlots.Count>0) {
					Select(itemSlots[0]);
				}
			}
		}else {
			item = GetItem (mDraggedPlace);
		}
		
		ShowInfo(item);
	}
	
	/// <summary>
	/// Uses the item's raw name, its description and its ID as the sprite name, whereas UpdateInfo
	/// shows localized text and the IconName sprite.
	/// </summary>
	private void ShowInfo(ItemProperty item) {
		if(item != null) {
			info.SetActive(true);
			infoName.text= item.Name;
			infoLevel.text = "Lv :" + item.Level;
			infoCount.text = item.Description ;
			infoIcon.spriteName = item.ID;
		}else {
			info.SetActive(false);
		}
	}
	
	private void UpdateInfo() {
		if(mDraggedItem != null) {
			ItemProperty item= GetItem (mDraggedPlace);
			if(item == null) {
				InitInfo (false);
				return;
			}
			string ID = item.ID;
			info.SetActive(true);
			infoIcon.spriteName = item.IconName;
			infoName.text = L.ItemName(ID);
			// Level 0 shows no level text.
			if(item.Level == 0) {
				infoLevel.text = string.Empty;
			}else {
				infoLevel.text = "Lv :" + item.Level;
			}
			infoCount.text = L.ItemDesc(ID);
		} else {
			InitInfo(false);
		}
	}
	
	private void UpdateCursor(GameObject obj = null) {
		if(mDraggedItem != null && obj != null) {
			CommonItemSlot ss = obj.GetComponent<CommonItemSlot>();
			UICursor.Set (ss.icon.atlas,ss.icon.spriteName);
		}else {
			UICursor.Clear();
		}
	}
	
	/// <summary>
	/// Select has already toggled the selection, and places mirrors it. Clicking the same place
	/// twice empties places; any other click replaces its contents with the single clicked place.
	/// </summary>
	private void OnClickItem(GameObject obj) {
		SoundManager.PlayUISfx("10_1");
		Select (obj.GetComponent<CommonItemSlot>());
		int val = obj.GetComponent<CommonItemSlot>().place;
		UpdateInfo();
		if(places.ContainsKey(val))
		{
			places.Remove(val);
			ClearPlaces();
		}
		else
		{
			ClearPlaces();
			places.Add(val,true);
		}
		
	}
	
	private void SelectBag(int place) {
		Reload(place);
		UpdateStateBag (place);
		selectedBag = place;
	}
	
	private void OnClickBag(GameObject obj) {
		BagSlot bagSlot = obj.GetComponent<BagSlot>();
		SelectBag ( bagSlot.place);
	}
	
	/// <summary>
	/// With nothing chosen, the callback gets a null item and place -1; otherwise only the first
	/// key in places is used. OnItemSelected must run before Back, which nulls it.
	/// </summary>
	private void EquipItem() {
		SoundManager.PlayUISfx("1_1");
			if(places.Count == 0) {
				OnItemSelected(null, slotIndex, -1);
				StartCoroutine(DelayRefresh());
				Back();
				return;
			}
			
			foreach(int place in places.Keys) {
				ItemProperty item = GetItem(place);
				
				if(slotIndex == -1) {
					Debug.Log ("Slot Index is not set correctly");
				}
				OnItemSelected(item, slotIndex, place);
				StartCoroutine(DelayRefresh());
				Back();
				break;
			}
	}
	
	/// <summary>
	/// Waits as long as the 0.3 s slide-out before re-filtering.
	/// </summary>
	private IEnumerator DelayRefresh() {
		yield return new WaitForSeconds(0.3f);
		Refresh();
	}
	
	/// <summary>
	/// An empty type selects equipment and spend items. A type whose requirement type is "kind"
	/// filters jewels by JewelType, and any other value is converted to a jewel rank.
	/// </summary>
	private void Refresh(string jewelType) {
		if(jewelType.Equals(string.Empty)) {
			FilterEquimentAndSpend();
		} else {
			if(GameData.GetRequiermentType(jewelType).Equals("kind")) {
				FilterJewelType(jewelType);
			} else {
				int jewelRank = GameData.ConvertJewelRankToInt(jewelType);
				FilterJewelRank(jewelRank);
			}
		}
	}
	
	/// <summary>
	/// Reloads with the empty type, which is the equipment and spend filter, then repaints the
	/// slots if any are subscribed.
	/// </summary>
	public void Refresh() {
		ClearPlaces();
		ClearItemDatas();
		Refresh(string.Empty);
		if(UpdateItem!=null) {
			UpdateItem(mDraggedPlace);
		}
	}
	
	private void ClearItemDatas() {
		if(itemDatas != null) {
			itemDatas.Clear();
		}
		itemDatas = new Dictionary<int, ItemProperty>();
	}
	
	/// <summary>
	/// Each slot is unsubscribed before its object is destroyed, so later UpdateItem calls reach
	/// only live slots.
	/// </summary>
	private void ClearItemSlots() {
		if(itemSlots != null) {
			foreach(CommonItemSlot itemslot in itemSlots) {
				UpdateItem -=itemslot.UpdateItem;
				Destroy (itemslot.gameObject);
			}
			itemSlots.Clear();
		}
		
		itemSlots = new List<CommonItemSlot>();
	}
	
	private void ClearPlaces() {
		if(places != null) {
			places.Clear();
		}
		places = new Dictionary<int, bool>();
	}
	
	/// <summary>
	/// Packs matching items to the front of each bag's range: with bag size 20, matches at player
	/// places 22 and 30 become keys 20 and 21. Each bag restarts k at its own base, so keys never
	/// collide and Add does not throw.
	/// </summary>
	private void FilterEquimentAndSpend() {
		int bagSize = GameData.GetBagSize(); 
		for(int p = 0; p < Player.GetPlayer().nBags; p ++) {
			int k = p* bagSize;
			for(int i = 0 ; i < bagSize; i ++) {
				int j = p * bagSize + i;
				ItemProperty item = Player.GetPlayer().GetItem(j);
				if(item!=null) {
					if(item.Type == "equipment" || item.Type == "spend") {
					
					   itemDatas.Add (k,item);
					   k++;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Same packing as FilterEquimentAndSpend, keeping jewels whose JewelType equals type.
	/// </summary>
	private void FilterJewelType(string type) {
		int bagSize = GameData.GetBagSize(); 
		for(int p = 0; p < Player.GetPlayer().nBags; p ++) {
			int k = p* bagSize;
			for(int i = 0 ; i < bagSize; i ++) {
				int j = p * bagSize + i;
				ItemProperty item = Player.GetPlayer().GetItem(j);
				if(item!=null) {
					if(item.Type == "jewel" && item.JewelType.Equals(type)) {
					   itemDatas.Add (k,item);
					   k++;
					}
				}
			}
		}		
	}
	
	/// <summary>
	/// Same packing, keeping jewels of exactly the given rank.
	/// </summary>
	private void FilterJewelRank(int rank) {
		int bagSize = GameData.GetBagSize();
		for(int p = 0; p < Player.GetPlayer().nBags; p ++) {
			int k = p* bagSize;
			for(int i = 0 ; i < bagSize; i ++) {
				int j = p * bagSize + i;
				ItemProperty item = Player.GetPlayer().GetItem(j);
				if(item!=null) {
					if(item.Type == "jewel" && item.JewelRank == rank) {
					   itemDatas.Add (k,item);
					   k++;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Clearing itemDatas, places and itemSlots first gives the filters and Init empty, non-null
	/// collections to fill. slotIndex is later passed back through OnItemSelected.
	/// </summary>
	public void Show(InventoryType type, int slotIndex, string jewelType) {
		iTween.MoveTo (gameObject, iTween.Hash("x",0,"isLocal",true, "time" , 0.3f));
		Debug.Log ("CommonInventoryController : " + type + " " + slotIndex + " " + jewelType);
		ClearItemDatas();
		ClearPlaces();
		ClearItemSlots();
		currentInventoryType = type;
		this.slotIndex = slotIndex;
		if(jewelType.Equals(string.Empty)) {
			FilterEquimentAndSpend();
		} else {
			if(GameData.GetRequiermentType(jewelType).Equals("kind")) {
				FilterJewelType(jewelType);
			} else {
				int jewelRank = GameData.ConvertJewelRankToInt(jewelType);
				FilterJewelRank(jewelRank);
			}
		}
		LoadData();
	}
	
	public void Show(InventoryType type, int slotIndex) {
		Show (type, slotIndex, string.Empty);
	}
}

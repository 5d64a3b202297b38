/*
 * Draws one inventory grid cell. SetValue gives it an initial item and place, and UpdateItem
 * rereads CommonInventoryController.itemDatas for the current place. The cell hides when that
 * place is empty, redraws its icon and count when the item changed, and turns on the select frame
 * when the selected place matches.
 */
using UnityEngine;

public class CommonItemSlot : MonoBehaviour {
	public UISprite icon;
	public UISprite select;
	public UILabel label;
	
	public ItemProperty mItem;
	public int place = 0;
	public bool isDragged;
	
	public void SetValue(ItemProperty mItem, int place) {
		this.mItem = mItem;
		this.place = place;
		Init();
	}
	
	private ItemProperty GetItem(int place) {
		if(CommonInventoryController.itemDatas.ContainsKey(place)) {
			return CommonInventoryController.itemDatas[place];
		}
		return null;
	}
	
	private void Init() {
		// An empty item leaves the template's icon and label as they are.
		if(mItem == null) {
			return;
		}
		
		if( label != null) {
			// A count of 1 is shown as blank; any other count, such as 5, is shown as its number.
			string num = string.Empty + mItem.number;
			if(mItem.number == 1) {
				num = string.Empty;
			}
			label.text = num;
		}
		
		if(icon!=null ) {
			ItemData data = ItemData.Get (mItem.ID);
			icon.spriteName = data.iconName;
		}
		
		if(select) {
			select.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Compares items by reference, so an unchanged item only has its highlight updated. A
	/// selectedPlace of -1 leaves the highlight off.
	/// </summary>
	private void ShowItem(int selectedPlace = -1) {
		ItemProperty data = GetItem (place);
		if(data == null) {
			icon.gameObject.SetActive(false);
			label.gameObject.SetActive(false);
			select.gameObject.SetActive(false);
			mItem = null;
		}
		else if(mItem != data)
		{
			icon.gameObject.SetActive(true);
			label.gameObject.SetActive(true);
			select.gameObject.SetActive(false);
			
			mItem = data;
			
			if( label != null) {
				string num = string.Empty + data.number;
				if(data.number == 1) {
					num = string.Empty;
				}
				label.text = num;
			}
			
			if(icon!=null ) {
				ItemData _data = ItemData.Get (data.ID);
				icon.spriteName = _data.iconName;
				
				if(selectedPlace != -1)
				{
					if(selectedPlace == place) {
						select.gameObject.SetActive(true);
					}
					else
					{
					}
				}
				else
				{
				}
				icon.enabled = true;
			}
		}
		else {
			select.gameObject.SetActive(false);
			if(selectedPlace != -1)
				{
					if(selectedPlace == place) {
						select.gameObject.SetActive(true);
					}
					else
					{
					}
				}
				else
				{
				}
		}
	}
	
	public void UpdateItem(int selectedPlace) {
		ShowItem(selectedPlace);	
	}
	
}

/*
 * Represents one inventory grid cell. It reads the item at its place from Player.GetPlayer() and
 * shows its icon, count and a selection mark. SetValue assigns the place, and UpdateItem, which
 * InventoryController broadcasts, redraws the cell with a given place highlighted.
 */
using UnityEngine;

public class ItemSlot : MonoBehaviour
{
	#region Attribute	
	public UISprite icon;
	public UISprite select;
	public UILabel label;
	public ItemProperty mItem;
	public int place;
	
	public bool isDragged;
	#endregion
	#region Method
	public void SetValue (ItemProperty mItem, int place)
	{
		this.mItem = mItem;
		this.place = place;
		ShowItem();
	}
	
	/// <summary>
	/// mItem is always replaced by the player's item at place, so the item passed to SetValue is
	/// overwritten straight away.
	/// </summary>
	void ShowItem (int selectedPlace = -1)
	{
		ItemProperty item = Player.GetPlayer ().GetItem (place);
		
		if (item == null) {
			icon.gameObject.SetActive (false);
			label.gameObject.SetActive (false);
			select.gameObject.SetActive (false);
			
			mItem = null;
		} else {
			icon.gameObject.SetActive (true);
			label.gameObject.SetActive (true);
			// The selection mark is hidden first and shown again below only for the highlighted
			// place.
			select.gameObject.SetActive (false);
			
			mItem = item;
			if (label != null) {
				string countString = string.Empty + item.number;
				
				// Count label is blank for a single item; a stack of 5 shows "5".
				if(item.number == 1) countString = string.Empty;
				
				label.text = countString;
			}
			
			if (icon != null) {
				ItemData data = ItemData.Get (item.ID);
				icon.spriteName = data.iconName;
				
				// -1 means no highlight; otherwise only the cell whose place matches shows the
				// mark.
				if(selectedPlace != -1) {
					if(selectedPlace == this.place) {
						select.gameObject.SetActive(true);	
					} else {
					}
				} else {
					
				}
				
				icon.enabled = true;	
			}
		}
	}
	
	public void UpdateItem (int selectedPlace)
	{
		ShowItem (selectedPlace);		
	}
	#endregion	
}

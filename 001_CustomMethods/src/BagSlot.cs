/*
 * Shows this bag tab as selected or plain, depending on whether the given place matches this tab's
 * place.
 */
using UnityEngine;

public class BagSlot : MonoBehaviour {
	public UISprite icon;
	public UISprite background;
	public ItemProperty mItem;
	public int place = 0;
	
	public void UpdateState(int selectedPlace) {
		if(selectedPlace == place) {
			background.spriteName = "tab_large_001";
			icon.spriteName = "symbol_iven_001";
		}
		else {
			background.spriteName = "tab_large_002";
			icon.spriteName = "symbol_iven_002";
		}
	}
}

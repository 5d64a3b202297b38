/*
 * Base behaviour for dock popups that fills sprites from the ship held in property, which must be
 * set before any Setting method runs. The position tag method searches the player's fleet list to
 * show a lead or member marker, or hides the sprite when the ship is not in the fleet.
 */
using UnityEngine;
using Mikan;
using System.Collections.Generic;

public class DockBaseViewController : MonoBehaviour {

	public DockBaseViewController.closePopUpDelegate closeDelegate;

	protected UISprite[] sprites;
	protected UIEventListener[] buttons;
	protected UILabel[] labels;

	protected GameObject currentShip;
	protected ShipProperty property;

	private string grade;
	private GameObject positionGlow;

	protected void SettingThumnailImage(UISprite sprite) {
		sprite.spriteName = property.GetIconName();
	}

	protected void SettingRankImage(UISprite sprite) {
		sprite.spriteName = property.GetRankSpriteName();
	}


	protected void SettingRankTagImage(UISprite sprite) {		// 造船用
		sprite.spriteName = property.GetRankTagSpriteName();
	}

	protected void SettingCombineRankImage(UISprite sprite) {	// 合成用
		sprite.spriteName = property.GetRankSpriteName();
	}


	protected void SettingPositionTagImage(UISprite sprite) {
		// 船団に編成されているかを確認し、画像を切り替える

		List<long> fleet = Player.GetPlayer().Fleet();
		string spriteName = string.Empty;
		bool isHit = false;
		// Entries of zero or less are skipped. The loop does not stop at a match, so a later slot
		// would override an earlier one. Slot 0 gets the larger lead marker.
		for (int i = 0; i < fleet.Count; i++) {
			if (fleet [i] > 0 && property.ID == fleet [i]) {
				// 旗艦
				if (i == 0) {
					spriteName = "symbol_position_001";
					sprite.transform.localScale = new Vector3 (126f, 152f, 1f);
				} else {
					spriteName = "symbol_position_002";
					sprite.transform.localScale = new Vector3 (94f, 118f, 1f);
				}
				isHit = true;

			}
		}
		// Hiding the sprite keeps a marker from an earlier ship from staying visible.
		if (isHit) {
			sprite.gameObject.SetActive (true);
			sprite.spriteName = spriteName;
		} else {
			sprite.gameObject.SetActive (false);
		}
	}

	public delegate void closePopUpDelegate();

}

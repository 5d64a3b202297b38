/*
 * Fills a grid with two-cell rows of ships and then shows how many were listed. A ship is skipped
 * when the GameData table for its grade holds zero at index level.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShipListFillController : MonoBehaviour {

	public GameObject itemTemplete;
	public int level;
	public UILabel numberOfShips;


	void FillContents() {
		var datas = GameData.GetShipAll();
		var length = 0;
		var childCount = 2;
		ShipListSlot slot = new ShipListSlot ();
		foreach (KeyValuePair<string,ShipData> item in datas) {
			// A new row is added once both cells of the current one are used. A skipped ship's
			// cell is written anyway, but childCount does not advance, so the next ship overwrites
			// it.
			if(childCount >= 2) {
				var newItem = NGUITools.AddChild(gameObject, itemTemplete);
				slot = newItem.GetComponent<ShipListSlot>();
				childCount = 0;
			}

			var shipdata = item.Value;
			slot.rank[childCount].spriteName = shipdata.grade;
			slot.thumbnail[childCount].spriteName = shipdata.modelId + "_" + shipdata.element.Substring(0, 1);
			slot.name[childCount].text = L.ShipName(shipdata.modelId);

			if(shipdata.grade == "rare" && GameData.r[level]==0) {
				continue;
			} else if (shipdata.grade == "magic" && GameData.m[level]==0) {
                continue;
			} else if (shipdata.grade == "special" && GameData.s[level]==0) {
                continue;
			} else if (shipdata.grade == "normal" && GameData.n[level]==0) {
                continue;
			} else {
				childCount++;
				length++;
			}
		}

		//Cell 하나도 없는 경우
		if(childCount == 0) {
			// A row that was created and then left empty is destroyed. Example: three listed ships
			// fill one row and one cell of the next, so childCount ends at 1 and the right cell is
			// hidden instead.
			Destroy(slot.gameObject);
		}//셀 오른쪽이 빈 경우
		else if(childCount == 1) {
			slot.right.SetActive(false);
		}


		numberOfShips.text = length.ToString();
		gameObject.GetComponent<UIGrid>().repositionNow = true;
	}

	// Use this for initialization
	void Start () {
		FillContents();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

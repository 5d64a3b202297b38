/*
 * Lists the ships a gacha tab can give, two per row and sorted by level, and fills the rank rate
 * and count labels for that tab. Start hooks the tab bar and shows tab 0. Each tab change reruns
 * the coroutine, which clears the grid, rebuilds it and sets the labels.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GachaShipInfoController : MonoBehaviour {


	public GameObject slotTemplete;
	public GameObject uiGrid;

	// Use this for initialization
	void Start () {
		TabController tc = gameObject.GetComponentInChildren<TabController>();
		tc.OnChangedTabDelegate += OnChangedTab;  
		
		Load(0);
	}

	public void Load(int gachaType)
	{
		StartCoroutine(GetShipItmems(gachaType));
	}
	
	IEnumerator GetShipItmems(int gachaType)
	{
		// Waits one frame before touching the grid.
		yield return null;
		
		int i = 0;
		
		// Destroy is deferred to the end of the frame, so the child count does not shrink inside
		// this loop and every old row is visited.
		for(i = 0; i < uiGrid.transform.GetChildCount(); i++)
		{
			Destroy(uiGrid.transform.GetChild(i).gameObject);
		}
		
		UIDraggablePanel panel = uiGrid.transform.parent.GetComponent<UIDraggablePanel>();
		// Resets the scroll bar to 0 so each new list starts at the top.
		panel.verticalScrollBar.scrollValue = 0;
		
		i = 0;

		System.Collections.Generic.List<ShipData> dicList = new System.Collections.Generic.List<ShipData>();
		foreach( ShipData shipData in GameData.GetShipAll().Values )
		{
			dicList.Add(shipData);
		}
		
		int nValues = dicList.Count;
		// Exchange sort by ascending level, O(n²). Ships of equal level may not keep their
		// dictionary order.
		for( int fIndex=0; fIndex<nValues; fIndex++)
		{
			for( int sIndex=fIndex+1; sIndex<nValues; sIndex++)
			{
				if(dicList[fIndex].level > dicList[sIndex].level)
				{
					ShipData temp = dicList[fIndex];
					dicList[fIndex] = dicList[sIndex];
					dicList[sIndex] = temp;
				}
			}
		}

		int allCount = 0;
		
		GameObject item = null;

		foreach (ShipData pair in dicList )
		{
			ShipData shipData = pair;
			
			// Type 1 drops "normal" ships, and type 2 drops "normal" and "special". Any other type
			// lists every ship.
			if(gachaType == 1)
			{
				if(shipData.grade == "normal")
				{
					continue;
				}
			}
			else if(gachaType == 2)
			{
				if(shipData.grade == "normal" || shipData.grade == "special")
				{
					continue;
				}
			}

			allCount++;
			
			// Each row holds two ships, so an odd match count leaves the last row's Right side as
			// in the template. For 5 ships the rows are (1,2), (3,4), (5, empty).
			if(item == null)
			{
				item = NGUITools.AddChild(uiGrid, slotTemplete);
				
				SettingShipInfo(item.transform.FindChild("Left").gameObject, shipData);			
			}
			else
			{
				SettingShipInfo(item.transform.FindChild("Right").gameObject, shipData);					
				item = null;
			}
		}
		
		uiGrid.GetComponent<UIGrid>().repositionNow = true;
		
		SettingRankRateInfo(gachaType, allCount);
	}
	
	void SettingRankRateInfo(int gachaType, int allCount)
	{
		
		UILabel[] labels = gameObject.GetComponentsInChildren<UILabel>(true);
		
		foreach( UILabel label in labels )
		{
			switch( label.name )
			{
				case "NormalRankRate":
					// The rate arrays are indexed by gachaType, so each must have an entry for
					// every tab index.
					label.text = GameData.n[gachaType].ToString()+"%";
					break;
				case "SpecialRankRate":
					label.text = GameData.s[gachaType].ToString()+"%";
					break;
				case "MagicRankRate":
					label.text = GameData.m[gachaType].ToString()+"%";
					break;
				case "RareRankRate":
					label.text = GameData.r[gachaType].ToString()+"%";
					break;
				case "LbCount":
					// Shows the matches against the full ship count, e.g. "(12/30)".
					label.text = "(" + allCount + "/" +  GameData.GetShipAll().Count + ")";
					break;
			}
		}
	}
	
	void SettingShipInfo(GameObject item, ShipData shipData)
	{
		UILabel[] labels = item.GetComponentsInChildren<UILabel>(true);
		
		foreach( UILabel label in labels )
		{
			switch( label.name )
			{
				case "LbShipLevel":
					label.text = shipData.level.ToString();
					break;
				case "LbShipName":
					label.text = L.ShipName(shipData.modelId);

					break;
			}
		}
		
		UISprite[] sprites = item.GetComponentsInChildren<UISprite>(true);
		
		foreach( UISprite sprite in sprites )
		{
			switch( sprite.name )
			{
				case "ShipThumbnail":
					sprite.spriteName = shipData.GetIconName();
					break;

				case "RankImage":
					sprite.spriteName= shipData.GetRankSpriteName();
					break;
			}
		}
	}
	
	void OnChangedTab(int currentIndex,int prevIndex)
	{
		Load(currentIndex);
	}
}

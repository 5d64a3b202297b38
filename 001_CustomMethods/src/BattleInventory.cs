/*
 * Fills a scrollable grid with item sprites from the current battle's item list, and tracks which
 * slot the player has selected. Each row is a copy of a template whose "Items" child holds slots
 * named Item1, Item2 and so on. Show resets the scroll bar, destroys the old rows and then calls
 * ShowItems. A click marks the slot's "Select" child and clears the one that was marked before.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleInventory : MonoBehaviour {
	public GameObject itemGrid;
	public GameObject itemTemplate;
	
	private GameObject selectedItem = null;

	private void ShowItems()
	{
		List<string> t = Player.GetPlayer().currentBattle.GetItems();
		if(t == null)
			return;
		if(t.Count == 0 )
		{
			Debug.Log("Item 0");
		}

		int index = 0;
		int Count = t.Count;
		bool stop = false;
		selectedItem = null;
		UIDraggablePanel panel = itemGrid.transform.parent.GetComponent<UIDraggablePanel>();
		// The scroll bar is shown only when there are more than 12 items.
		if( Count > 12 )
		{
			panel.verticalScrollBar.gameObject.SetActive( true );
		}
		else
		{
			panel.verticalScrollBar.gameObject.SetActive( false );
		}

		// Each pass adds one template row and fills its slots in order from index. Slots past the
		// end hide their sprite and set stop, so the row that runs out is the last one. For
		// example, with 5 items and 4-slot rows, row one takes items 0 to 3 and row two takes item
		// 4 and hides three slots.
		while(true)
		{	
			GameObject go = NGUITools.AddChild(itemGrid, itemTemplate);
			Transform trs = go.transform.FindChild("Items");
			for (int i = 0; i < trs.GetChildCount(); ++i)
			{
				Transform child = trs.FindChild("Item"+(i+1).ToString());
				if(index >= Count)
				{
					child.FindChild("Item").gameObject.SetActive(false);
					child.FindChild("Select").gameObject.SetActive(false);
					child.GetComponent<BoxCollider>().enabled = true;
					stop = true;

				}
				else
				{
					// The slot is renamed to the item id, so the clicked object's name identifies
					// the item.
					child.name = t[index];
					child.FindChild("Item").GetComponent<UISprite>().spriteName = t[index];
					child.FindChild("Select").GetComponent<UISprite>().gameObject.SetActive(false);	
					child.GetComponent<BoxCollider>().enabled = true;
				}
				index++;
			}
			if( stop == true )
			{
				break;
			}
		}

		itemGrid.GetComponent<UIGrid>().Reposition();
	}
	
	private void OnClick(GameObject obj)
	{
		if(selectedItem)
			selectedItem.transform.FindChild("Select").gameObject.SetActive(false);
		
		selectedItem = obj;
		SelectedItem(obj);
	}
	
	private void SelectedItem(GameObject obj)
	{
		obj.transform.FindChild("Select").gameObject.SetActive(true);
	}
	
	public void Show()
	{
		// Clear Scroll Bar
		UIDraggablePanel panel = itemGrid.transform.parent.GetComponent<UIDraggablePanel>();
		panel.verticalScrollBar.scrollValue = 0.0f;

		int childCount = itemGrid.transform.GetChildCount();
		for( int i = 0; i < childCount; ++i )
		{
			// Index 0 is taken on every pass because DestroyImmediate removes the child at once,
			// which shifts the remaining children down.
			Transform child = itemGrid.transform.GetChild(0);
			DestroyImmediate( child.gameObject );
		}
		ShowItems();
	}

}

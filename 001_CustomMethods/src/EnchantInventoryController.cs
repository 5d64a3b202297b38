/*
 * Builds a grid of enchant items from the player's list and reports which one the user taps. Show
 * clears the grid and starts ShowItems, which clones the template page by page. ShowItems wires
 * each filled cell to ListButtonDelegate, which moves the highlight and raises DidSelect with the
 * cell's name, set to the item ID.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnchantInventoryController : MonoBehaviour {

	public GameObject itemGrid;
	public GameObject itemTemplate;

	private GameObject selectedItem;


	public delegate void SelectItem(string itemID);

	/// <summary>
	/// Starts with an empty handler so DidSelect can be raised with no subscribers.
	/// </summary>
	public event SelectItem DidSelect = delegate(string a) {};

	private List<string> itemParts;

	IEnumerator ShowItems()
	{
		yield return null;
		
		itemParts = Player.GetPlayer().GetEnchantItems();
		
		int count = 0;
		
		int itemCount = itemParts.Count;

		bool bEnd = false;

		selectedItem = null;
		UIDraggablePanel panel = itemGrid.transform.parent.GetComponent<UIDraggablePanel>();

		// More than 12 items turn the scroll bar on; 12 or fewer hide it.
		if(itemCount > 12) {
			panel.verticalScrollBar.gameObject.SetActive(true);	
		}
		else {
			panel.verticalScrollBar.gameObject.SetActive(false);	
		}


		// Each pass adds one template page, and a page with any cell past the end stops the loop.
		// With 12-cell pages, 13 items give two pages, and 12 items also give a second, all-blank
		// page.
		while(true) {

			GameObject listButton = NGUITools.AddChild(itemGrid, itemTemplate);
			
			Transform tranItems = listButton.transform.FindChild("Items");
			
			for(int i=0;i<tranItems.GetChildCount();i++) {
				
				Transform tranItem = tranItems.FindChild("Item" + (i+1));

				if(count < itemCount) {
					
					tranItem.name = itemParts[count];

					tranItem.FindChild("Item").GetComponent<UISprite>().spriteName = itemParts[count];
					tranItem.FindChild("Select").GetComponent<UISprite>().gameObject.SetActive(false);

					tranItem.GetComponent<UIEventListener>().onClick += ListButtonDelegate;	

					tranItem.GetComponent<BoxCollider>().enabled = true;
						
					
				}
				else {

					tranItem.FindChild("Item").gameObject.SetActive(false);
					tranItem.FindChild("Select").gameObject.SetActive(false);
					
					tranItem.GetComponent<BoxCollider>().enabled = true;						

					bEnd = true;
				}

				count++;
			}

			if(bEnd) {
				break;	
			}
			

		}

		itemGrid.GetComponent<UIGrid>().repositionNow = true;
		
	}
	
	private void ListButtonDelegate(GameObject obj)
	{
		if(selectedItem) {
			selectedItem.transform.FindChild("Select").gameObject.SetActive(false);	
		}

		selectedItem = obj;
		SelectedItem(obj);
	}
	
	private void SelectedItem(GameObject obj)
	{
		obj.transform.FindChild("Select").gameObject.SetActive(true);
		DidSelect(obj.name);
	}


	public void Show()
	{
		if(itemParts != null) {
			itemParts.Clear();
		}

		UIDraggablePanel panel = itemGrid.transform.parent.GetComponent<UIDraggablePanel>();
		panel.verticalScrollBar.scrollValue = 0f;
		
		int childCount = itemGrid.transform.GetChildCount();
		
		for( int i =0 ; i < childCount ; i++ ){
			// Always takes child 0, because DestroyImmediate removes it at once and shifts the
			// rest down.
			Transform child = itemGrid.transform.GetChild(0);
			GameObject.DestroyImmediate( child.gameObject);
		}


		StartCoroutine(ShowItems());		
	}

	public void Reflesh()
	{
		Show();	
	}




}

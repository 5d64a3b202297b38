/*
 * Runs the item shop panel: Load slides it in and rebuilds one slot per sellable item, ordered by
 * level, and Back slides it out and runs the close callback given to Load. A buy click is checked
 * locally against the player's GP and inventory first. Only when the item fits are the GP spent
 * and the server call made, and its answer goes to the clicked slot. The UpdateItem delegate
 * gathers every slot's refresh so they all run together after the grid is built.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ShopController : MonoBehaviour
{
	public GameObject slotTemplete;
	public GameObject uiGrid;

	public GameObject btnBack;

	public delegate void VoidDelegate();
	
	private VoidDelegate UpdateItem;
	private List<string> shopItems = new List<string>();
	private System.Action closeCallback;
	private bool showingFTE;
	private bool isShowing;
	private bool isClick;

	private GameObject welcomeDialog;
	private GameObject welcomeDialogLabel;

	static System.Action<string> lk;
	
	static System.Action<string> ll;


	void Awake()
	{
		btnBack.GetComponent<UIEventListener>().onClick += Back;
	}

	public void Load(System.Action action)
	{
		closeCallback = action;

		EventManager.IdentityNewItem();

		isShowing = true;
		StartCoroutine(GetShopItmems());

		iTween.MoveTo(gameObject, iTween.Hash("x", 0, "islocal", true, "time", 0.3f));

		FTEManager.ShowFTE("Shop", "FTEShop", null, -300, 300,true);
        FTEManager.ShowFTEArrow(new Vector3(200, 330, 0), Vector3.zero);
	}

	/// <summary>
	/// closeCallback is only set by Load, so Back must follow a Load.
	/// </summary>
	public void Back(GameObject obj)
	{
		iTween.MoveTo(gameObject, iTween.Hash("x", 640, "islocal", true, "time", 0.3f));

		closeCallback();
	}
	
	IEnumerator GetShopItmems()
	{
		yield return null;
		
		shopItems.Clear();

		foreach(Transform child in uiGrid.transform)
		{
			Destroy(child.gameObject);
		}
		UpdateItem = null;
		
		int i = 0;
		
		List<ItemData> sortList = new List<ItemData>();
		
		foreach (var itemData in GameData.GetItemDatas().Values)
		{
			sortList.Add(itemData);
		}
		
		// Exchange sort ascending by level that swaps only on a strictly greater level. Example:
		// levels 3, 1, 2 become 1, 3, 2 after the first pass and then 1, 2, 3.
		int n = sortList.Count;
		for(int j = 0 ; j < n ; ++j)
		{
			for(int k = j + 1 ; k < n ; ++k)
			{
				if(sortList[j].level > sortList[k].level)
				{
					var temp = sortList[j];
					sortList[j] = sortList[k];
					sortList[k] = temp;
				}
			}
		}

        foreach (var pair in sortList)
        {
            var itemData = pair;
            
            if(!itemData.sellable) continue;


			shopItems.Add(itemData.id);
            
            GameObject go = NGUITools.AddChild(uiGrid, slotTemplete);
            ShopSlot currentSlot = go.GetComponent<ShopSlot>();
            currentSlot.index = i;
            currentSlot.itemDataFromServer = itemData;
            currentSlot.itemId = itemData.id;
            
            
            // Each slot's refresh joins the multicast delegate, which is invoked once after the
            // 0.3 second wait below.
            UpdateItem += currentSlot.UpdateItem;
            
            // Buy receives the clicked child object and reads ShopSlot from its parent.
            go.GetComponentInChildren<UIEventListener>().onClick += Buy;
            
            i++;
        }
		
        uiGrid.GetComponent<UIGrid>().repositionNow = true;

		yield return new WaitForSeconds(0.3f);

		if(UpdateItem != null)
			UpdateItem();
	}
	
	void OnWalletDone(int remainedMoney)
	{
		if (remainedMoney != Player.GetPlayer().MC)
		{
			Debug.Log("Client and Server's MC are different");
		}
	}
	
	void OnAddBag(bool result)
	{
	}
	
	void BuyBag(bool tf)
	{
		if (tf)
		{
			if(gameObject != null)
			{
				GameData.PurchaseBag(new Action<string>((string result)=>{
				}), gameObject.transform, null, null);
			}
			else
			{
				GameData.PurchaseBag(new Action<string>((string result)=>{
				}), null, null, null);
			}
		}
		else
		{
			Debug.Log ("fail buyBag");
		}
	}
	
	void InventoryFull()
	{
		// At the bag limit only an OK notice is shown. Otherwise the yes/no prompt quotes the
		// price of the next bag, and BuyBag runs with the answer.
		if (Player.GetPlayer().nBags == GameData.GetMaxBag())
		{
			NotifyPopup.Show(gameObject, L.T("linepopup.battle.bagfull"), NotifyPopup.eDialogStyle.NOTIFY_OK, null, 330);
    	}
    	else
    	{
    		string msg = L.Replace(L.T("popup.inventory.fullbag"), new string[]{""+ GameData.GetBagPrice(Player.GetPlayer().nBags + 1)});
    				        		
    		NotifyPopup.Show(gameObject, msg, NotifyPopup.eDialogStyle.NOTIFY_YESNO, BuyBag, 330);
    	}
    }

	public void Buy(GameObject obj)
	{
		// isClick stays set for two seconds through ClickedBuyButton, so further buy clicks in
		// that window are ignored.
		if (isClick)
			return;

		StartCoroutine(ClickedBuyButton());

		SoundManager.PlayUISfx("13_4");

		var slot = obj.transform.parent.GetComponent<ShopSlot>();
		int cost;
		ItemData item = ItemData.Get(slot.itemId);
		cost = item.val;

		// Example: with 500 GP an item costing 300 passes. AddItem returning 0 means the item
		// fitted, and only then are the GP spent and ShopService.buyItem called with quantity 1.
		if(Player.GetPlayer().GP >= cost)
		{
			int ret = Player.GetPlayer().AddItem(item.id);		
			if(ret == 0)
			{
				Player.GetPlayer().UseGP(cost);
				NetworkManager.CallWithLoadingProgress<int>((int result)=>{slot.OnAddItem(result);}, "ShopService.buyItem", item.id, 1);
			}	
			else
			{
				InventoryFull();
			}
		}
		else
		{
			NotifyPopup.Show(gameObject, L.PopupGPShortage(), NotifyPopup.eDialogStyle.NOTIFY_OK, null, 330);
		}
	}

	IEnumerator ClickedBuyButton()
	{
		isClick = true;

		yield return new WaitForSeconds(2.0f);

		isClick = false;
	}
}

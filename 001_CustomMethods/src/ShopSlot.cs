/*
 * Shows one shop item and handles the server's answer to buying it. UpdateItem fills the labels
 * from itemDataFromServer. When the item's level exceeds the player's, it also grays the slot and
 * zeroes the buy collider. OnAddItem treats 0 as success and shows a shop line popup; any other
 * value reloads the player from the server and replaces the local one, whose item and GP were
 * already changed in the buy step.
 */
using UnityEngine;

public class ShopSlot : MonoBehaviour {

	public UILabel priceLabel;
	public UILabel nameLabel;
	public UILabel descLabel;
	public UISprite icon;
	public UISprite background;
	public UISprite button;

	public UILabel levelBound;
	public UISprite buyLock;

	public int index = -1;
	public string itemId = "-1";
	public ItemData itemDataFromServer;

	public GameObject nguiPanel;

    public void UpdateItem()
    {
        // The default id of -1 marks a slot that was never assigned, and such a slot is left
        // untouched.
        if (!itemId.Equals("-1"))
        {

			ItemData item = itemDataFromServer;
			string id = item.id;

			nameLabel.text = L.ItemName(id);
			priceLabel.text = item.val.ToString();
            descLabel.text = L.ItemDesc(id);
			icon.spriteName = item.iconName;
			

			if(item.level > Player.GetPlayer().LEVEL)
			{
				foreach(UISprite sprite in gameObject.GetComponentsInChildren<UISprite>())
				{
					if(sprite.name.Equals("Lock"))
					{
						buyLock.gameObject.SetActive(true);			
					}
					else
					{
						sprite.color = Color.gray;
					}
				}

				foreach(UILabel label in gameObject.GetComponentsInChildren<UILabel>())
				{
					if(label.name.Equals("LbBuy"))
					{
						label.gameObject.SetActive(false);
					}
					else
					{
						Color c = label.color;
						// Scales RGB to 60% and keeps alpha; white becomes 0.6, 0.6, 0.6.
						c.r *= 0.6f;
						c.g *= 0.6f;
						c.b *= 0.6f;
						label.color = c;
					}

				}
				levelBound.text = "LV:" + item.level;

				button.gameObject.transform.parent.GetComponent<BoxCollider>().size = new Vector3(0, 0, 0);
			}
			else
			{
				buyLock.gameObject.SetActive(false);
				levelBound.gameObject.SetActive(false);
			}
        }
    }
	
	public void OnAddItem(int remain)
	{
		if(remain == 1000000000)
		{
			GameData.NetworkFail();
		}

		if (remain != 0)
		{
			OnInventoryCheckDone(false);
			
		}
		else
		{
			LinePopupManager.ShowShopLinePopup(nameLabel.text,icon.spriteName);
		}
	}

	void OnRollBackPlayer(Player player)
	{
		Player.SetPlayer(player);
	}
	
	void OnInventoryCheckDone(bool result)
	{
		if (!result) //돈 다시 돌려줌
		{
			NetworkManager.CallWithLoadingProgress<Player>(OnRollBackPlayer, 
			                       "PlayerService.load");
			Debug.Log("!!! InventorySellWrong");
		}
	}
}

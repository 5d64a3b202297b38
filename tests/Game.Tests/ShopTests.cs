// The shop: its slots by level, a purchase for gold, and the refusals before and at the server.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class ShopTests : SessionTests
	{
		// Logs in and opens the shop with a tap on it in the town; its slots, in the grid's order.
		ShopSlot[] OpenShop()
		{
			session.Login();
			Program.Tap(GameObject.Find("Town/Shop"));
			PlayerLoop.Run(3f);
			return GameObject.Find("UI Camera/ShopMain/Grid").GetComponentsInChildren<ShopSlot>();
		}

		static void Buy(ShopSlot slot)
		{
			Assert.True(UICamera.Click(slot.transform.Find("Button").gameObject));
			PlayerLoop.Run(1f);
		}

		[Fact]
		public void ShopListsTheSellableItemsByLevelLocksTheHigherOnesAndSellsForGold()
		{
			Player stored = session.Server.StoredPlayer(Session.Captain);
			ShopSlot[] slots = OpenShop();
			Assert.Equal(GameData.GetItemDatas().Values.Where(i => i.sellable).Select(i => i.id).OrderBy(i => i), slots.Select(s => s.itemId).OrderBy(i => i));
			Assert.Equal(slots.Select(s => s.itemDataFromServer.level).OrderBy(l => l), slots.Select(s => s.itemDataFromServer.level));
			ShopSlot potion = slots.First(s => s.itemId == "potion_s"), locked = slots.First(s => s.itemId == "potion_l");
			Assert.Equal(L.ItemName("potion_s"), potion.nameLabel.text);
			Assert.Equal("50", potion.priceLabel.text);
			Assert.Equal("Buy", potion.transform.Find("Button/LbBuy").GetComponent<UILabel>().text);
			Assert.False(potion.buyLock.gameObject.activeSelf);
			Assert.True(locked.buyLock.gameObject.activeSelf);
			Assert.Equal("LV:2", locked.levelBound.text);

			Player player = Player.GetPlayer();
			int gold = player.GP, potions = player.CountItem("potion_s");
			// The locked good's button has no collider left to touch: it buys nothing.
			Assert.False(UICamera.Click(locked.transform.Find("Button").gameObject));
			Buy(potion);
			Assert.Equal(potions + 1, player.CountItem("potion_s"));
			Assert.Equal(potions + 1, stored.CountItem("potion_s"));
			Assert.Equal(gold - 50, player.GP);
			Assert.Equal(gold - 50, stored.GP);
			Assert.Equal(potion.nameLabel.text, GameObject.Find("UI Camera/LinePopupManager").GetComponentInChildren<LinePopup>().label.text);

			// The third good, in view and named as Game.exe's commands name it among its like-named siblings, once the
			// buy buttons take taps again.
			PlayerLoop.Run(1.5f);
			int plates = player.CountItem(slots[2].itemId);
			Program.Run("click UI Camera/ShopMain/Grid/Slot(Clone)#3/Button");
			PlayerLoop.Run(1f);
			Assert.Equal(plates + 1, stored.CountItem(slots[2].itemId));
		}

		[Fact]
		public void TooLittleGoldIsRefusedBeforeTheCallAndARefusalReloadsThePlayer()
		{
			Player stored = session.Server.StoredPlayer(Session.Captain);
			ShopSlot potion = OpenShop().First(s => s.itemId == "potion_s");
			Player player = Player.GetPlayer();
			int gold = stored.GP, potions = player.CountItem("potion_s");
			player.GP = 49;
			Buy(potion);
			Assert.Equal(L.PopupGPShortage(), GameObject.Find("UI Camera/NotifyPopup/Contents").GetComponent<UILabel>().text);
			Assert.Equal(potions, player.CountItem("potion_s"));
			Assert.Equal(gold, stored.GP);
			UICamera.Click(GameObject.Find("UI Camera/NotifyPopup/YES"));

			player.GP = gold;
			stored.GP = 10;
			// Past the shop's 2 s tap lock.
			PlayerLoop.Run(1.5f);
			Buy(potion);
			Assert.Equal(10, Player.GetPlayer().GP);
			Assert.Equal(potions, Player.GetPlayer().CountItem("potion_s"));
		}

		[Fact]
		public void AfterTheShopsRefusalTheInventorysQuestionShowsInViewAndIsAnswered()
		{
			Player stored = session.Server.StoredPlayer(Session.Captain);
			stored.GP = 49;
			Buy(OpenShop().First(s => s.itemId == "potion_s"));
			UICamera.Click(GameObject.Find("UI Camera/NotifyPopup/YES"));
			UICamera.Click(GameObject.Find("UI Camera/ShopMain/BtnBack"));
			// The closed shop's back button, off the screen, takes no touch; the toolbar's, once it has slid back into view.
			PlayerLoop.Run(0.5f);
			Assert.False(UICamera.Click(GameObject.Find("UI Camera/ShopMain/BtnBack")));
			Assert.True(PlayerLoop.RunUntil(() => UICamera.Click(GameObject.Find("UI Camera/BottomToolBar/BtnInventory")), 3f));
			PlayerLoop.Run(1f);
			UICamera.Click(GameObject.Find("UI Camera/InventoryMain/ItemPanel").GetComponentsInChildren<ItemSlot>().First(s => s.place == 0).gameObject);
			UICamera.Click(GameObject.Find("UI Camera/InventoryMain/SellButton"));
			PlayerLoop.Run(0.5f);
			Transform question = GameObject.Find("UI Camera/NotifyPopup").transform;
			Assert.Equal(L.Replace(L.T("popup.inventory.sell"), L.ItemName("potion_s"), "3", "75"), question.Find("Contents").GetComponent<UILabel>().text);
			Vector3 view = GameObject.Find("UI Camera").GetComponent<Camera>().WorldToViewportPoint(question.position);
			Assert.InRange(view.x, 0f, 1f);
			Assert.InRange(view.y, 0f, 1f);
			Assert.Equal(new[] { "OK", "Cancel" }, new[] { "YES", "NO" }.Select(b => question.Find(b + "/Label").GetComponent<UILabel>().text));
			Assert.True(UICamera.Click(question.Find("YES").gameObject));
			PlayerLoop.Run(1f);
			Assert.Equal(49 + 75, Player.GetPlayer().GP);
			Assert.Equal(49 + 75, stored.GP);
		}
	}
}

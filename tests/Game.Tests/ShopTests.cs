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
			Assert.False(potion.buyLock.gameObject.activeSelf);
			Assert.True(locked.buyLock.gameObject.activeSelf);
			Assert.Equal("LV:2", locked.levelBound.text);
			Assert.Equal(Vector3.zero, locked.transform.Find("Button").GetComponent<BoxCollider>().size);

			Player player = Player.GetPlayer();
			int gold = player.GP, potions = player.CountItem("potion_s");
			Buy(potion);
			Assert.Equal(potions + 1, player.CountItem("potion_s"));
			Assert.Equal(potions + 1, stored.CountItem("potion_s"));
			Assert.Equal(gold - 50, player.GP);
			Assert.Equal(gold - 50, stored.GP);
			Assert.Equal(potion.nameLabel.text, GameObject.Find("UI Camera/LinePopupManager").GetComponentInChildren<LinePopup>().label.text);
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
			Assert.Equal(L.PopupGPShortage(), GameObject.Find("UI Camera/ShopMain/NotifyPopup(Clone)/Contents").GetComponent<UILabel>().text);
			Assert.Equal(potions, player.CountItem("potion_s"));
			Assert.Equal(gold, stored.GP);
			UICamera.Click(GameObject.Find("UI Camera/ShopMain/NotifyPopup(Clone)/YES"));

			player.GP = gold;
			stored.GP = 10;
			// Past the shop's 2 s tap lock.
			PlayerLoop.Run(1.5f);
			Buy(potion);
			Assert.Equal(10, Player.GetPlayer().GP);
			Assert.Equal(potions, Player.GetPlayer().CountItem("potion_s"));
		}
	}
}

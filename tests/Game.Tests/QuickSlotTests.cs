// Quick slots: battle items put into the four quick slots from the dock and from the world map, and taken out again.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class QuickSlotTests : SessionTests
	{
		// The slot's button on the quick slot panel, then Equip on the battle inventory with what is picked there
		// (the first item, picked as it opens, unless a tap on it unpicks it).
		static void Equip(string slot, string inventory, bool unpick = false)
		{
			UICamera.Click(GameObject.Find(slot + "/Button"));
			PlayerLoop.Run(0.5f);
			if (unpick)
				UICamera.Click(GameObject.Find(inventory + "/Items").GetComponentsInChildren<CommonItemSlot>().Single(s => s.place == 0).gameObject);
			UICamera.Click(GameObject.Find(inventory + "/BtnEquip"));
			PlayerLoop.Run(1f);
		}

		static void AssertSlot(string slot, string item, string count)
		{
			UISprite icon = GameObject.Find(slot).transform.Find("Icon").GetComponent<UISprite>();
			Assert.Equal(item != null, icon.gameObject.activeSelf);
			if (item != null)
				Assert.Equal(ItemData.Get(item).iconName, icon.spriteName);
			Assert.Equal(count, GameObject.Find(slot + "/Label").GetComponent<UILabel>().text);
		}

		[Fact]
		public void DockPutsThePotionsIntoSlotOneAndAnotherItemThereSendsThemBack()
		{
			const string Slot = "UI Camera/DockMain/Anchor_Center/QuickSlotPopup(Clone)/BtnSlot1";
			session.Login();
			Program.Tap(GameObject.Find("Town/MyDock"));
			PlayerLoop.Run(3f);
			UICamera.Click(GameObject.Find("UI Camera/DockMain/BottomMenu/BtnItemEquip/Button"));
			Player player = Player.GetPlayer(), stored = session.Server.StoredPlayer(Session.Captain);
			Equip(Slot, "UI Camera/ItemInventory");
			AssertSlot(Slot, "potion_s", "3");
			foreach (Player p in new[] { player, stored })
				Assert.Equal(new object[] { "potion_s", 3, 0 }, new object[] { p.GetQuickSlot(0), p.GetQuickSlotCount(0), p.CountItem("potion_s") });

			// The war drum is now the first battle item.
			Equip(Slot, "UI Camera/ItemInventory");
			AssertSlot(Slot, "ap_up", "");
			foreach (Player p in new[] { player, stored })
				Assert.Equal(new object[] { "ap_up", 1, 0, 3 }, new object[] { p.GetQuickSlot(0), p.GetQuickSlotCount(0), p.CountItem("ap_up"), p.CountItem("potion_s") });
		}

		[Fact]
		public void OnTheMapNothingPickedEmptiesAFilledSlotAndAnItemTheServerLacksIsRefused()
		{
			const string Panel = "UICamera/WorldmapController/QuickSlotPopup(Clone)/";
			Player stored = session.Server.StoredPlayer(Session.Captain);
			stored.AddQuickSlot("potion_l", 1, 2);
			session.Login();
			UICamera.Click(GameObject.Find("UI Camera/BottomToolBar/BtnWorldMap"));
			Assert.True(PlayerLoop.RunUntil(() => Application.loadedLevelName == "WorldMap", 3f));
			PlayerLoop.Run(1f);
			UICamera.Click(GameObject.Find("UICamera/WorldmapController/ItemButton"));
			AssertSlot(Panel + "BtnSlot2", "potion_l", "2");
			Equip(Panel + "BtnSlot2", "UICamera/ItemInventory", true);
			AssertSlot(Panel + "BtnSlot2", null, "");
			Player player = Player.GetPlayer();
			foreach (Player p in new[] { player, stored })
			{
				Assert.Null(p.GetQuickSlot(1));
				Assert.Equal(2, p.CountItem("potion_l"));
			}

			// The server's player has no potions left: the game's pick of them is refused and nothing moves.
			stored.DeleteItem("potion_s", 3);
			Equip(Panel + "BtnSlot1", "UICamera/ItemInventory");
			AssertSlot(Panel + "BtnSlot1", null, "");
			Assert.Null(player.GetQuickSlot(0));
			Assert.Equal(3, player.CountItem("potion_s"));
			Assert.Null(stored.GetQuickSlot(0));
		}
	}
}

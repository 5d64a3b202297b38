// The inventory and its bags from the town: moves and merges by drag and drop, a sale, a bought bag, and the
// server's check of the changed inventory with the rollback of a state it refuses.
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class InventoryTests : SessionTests
	{
		// Logs in and opens the inventory from the town's toolbar.
		void Open()
		{
			session.Login();
			UICamera.Click(GameObject.Find("UI Camera/BottomToolBar/BtnInventory"));
			PlayerLoop.Run(1f);
		}

		/// <summary>
		/// Finds the slot by its place field, not by child order; returns null if no slot has that
		/// place.
		/// </summary>
		static GameObject Slot(int place)
		{
			foreach (ItemSlot slot in GameObject.Find("UI Camera/InventoryMain/ItemPanel").GetComponentsInChildren<ItemSlot>())
				if (slot.place == place)
					return slot.gameObject;
			return null;
		}

		[Fact]
		public void DragSwapsTwoItemsAndMergesAStackOntoTheSameItem()
		{
			Player stored = session.Server.StoredPlayer(Session.Captain);
			// Slot 3 gets 4 of the potion held in slot 0, so moving 3 onto 4 gives the 7 checked
			// below.
			stored.InventoryItemData()[3] = "potion_s";
			stored.InventoryCount()[3] = 4;
			Open();
			// These are the player's live lists: read before the drags, they already show the
			// drags' results.
			List<string> items = Player.GetPlayer().InventoryItemData();
			List<int> counts = Player.GetPlayer().InventoryCount();
			// An x of 0 means the panel is on screen; 640 after Back means it has slid out of
			// view.
			Assert.Equal(0f, GameObject.Find("UI Camera/InventoryMain").transform.localPosition.x);
			// Slot 1 held ap_up, so the drag swaps the two items instead of merging them.
			Assert.True(UICamera.Drag(Slot(0), Slot(1)));
			Assert.Equal("ap_up", items[0]);
			Assert.Equal("potion_s", items[1]);
			Assert.Equal("3", Slot(1).GetComponent<ItemSlot>().label.text);

			// Dropping onto the same item merges the stacks: 4 + 3 = 7 in slot 1, and slot 3 is
			// emptied to null with a count of 0.
			UICamera.Drag(Slot(3), Slot(1));
			Assert.Null(items[3]);
			Assert.Equal(7, counts[1]);
			Assert.Equal("7", Slot(1).GetComponent<ItemSlot>().label.text);
			Assert.False(Slot(3).GetComponent<ItemSlot>().icon.gameObject.activeSelf);
			Assert.Equal(0, counts[3]);

			UICamera.Click(GameObject.Find("UI Camera/InventoryMain/BtnBack"));
			PlayerLoop.Run(1f);
			// Back sends the inventory to the server, whose copy then equals the local one.
			Assert.Equal(items, stored.InventoryItemData());
			Assert.Equal(counts, stored.InventoryCount());
			Assert.Equal(640f, GameObject.Find("UI Camera/InventoryMain").transform.localPosition.x);
		}

		[Fact]
		public void SellPaysTheSalePriceHereAndAtTheServer()
		{
			Player stored = session.Server.StoredPlayer(Session.Captain);
			int gold = stored.GP;
			Open();
			// The click selects the slot; SellButton then sells the selected item.
			UICamera.Click(Slot(0));
			UICamera.Click(GameObject.Find("UI Camera/InventoryMain/SellButton"));
			PlayerLoop.Run(0.5f);
			UICamera.Click(GameObject.Find("UI Camera/NotifyPopup/YES"));
			PlayerLoop.Run(1f);
			// Three potions of 50 gold at a sale ratio of 50%.
			Assert.Null(Player.GetPlayer().GetItem(0));
			Assert.Equal(gold + 75, Player.GetPlayer().GP);
			Assert.Null(stored.InventoryItemData()[0]);
			Assert.Equal(gold + 75, stored.GP);
		}

		[Fact]
		public void AStateTheServerRefusesIsRolledBack()
		{
			Player stored = session.Server.StoredPlayer(Session.Captain);
			Open();
			Player local = Player.GetPlayer();
			// Ten is a count that no action produced, so the server refuses the inventory sent on
			// Back.
			local.InventoryCount()[0] = 10;
			UICamera.Click(GameObject.Find("UI Camera/InventoryMain/BtnBack"));
			PlayerLoop.Run(1f);
			// The rollback loads a new Player, so references to the old one are stale after a
			// refusal.
			Assert.NotSame(local, Player.GetPlayer());
			Assert.Equal(3, Player.GetPlayer().InventoryCount()[0]);
			Assert.Equal(3, stored.InventoryCount()[0]);

			// Gold that no sale brought.
			UICamera.Click(GameObject.Find("UI Camera/BottomToolBar/BtnInventory"));
			PlayerLoop.Run(1f);
			int gold = stored.GP;
			// Raised only locally: on Back the server refuses it and both copies return to the
			// stored gold.
			Player.GetPlayer().GP += 10;
			UICamera.Click(GameObject.Find("UI Camera/InventoryMain/BtnBack"));
			PlayerLoop.Run(1f);
			Assert.Equal(gold, Player.GetPlayer().GP);
			Assert.Equal(gold, stored.GP);
		}

		[Fact]
		public void ABagIsBoughtForItsGoldAndRefusedWithoutTheGold()
		{
			Player stored = session.Server.StoredPlayer(Session.Captain);
			// With 600 gold a bag leaves 100, which is then too little for a second bag.
			stored.GP = 600;
			Open();
			string popup = "UI Camera/NotifyPopup/YES";
			UICamera.Click(GameObject.Find("UI Camera/InventoryMain/AddBagButton"));
			PlayerLoop.Run(0.5f);
			UICamera.Click(GameObject.Find(popup));
			PlayerLoop.Run(1f);
			// Two bag slots after the purchase, so the player started with one.
			Assert.Equal(2, GameObject.Find("UI Camera/InventoryMain/ItemPanel").GetComponentsInChildren<BagSlot>().Length);
			Assert.Equal(100, Player.GetPlayer().GP);
			Assert.Equal(100, stored.GP);
			Assert.Equal(2, stored.nBags);

			UICamera.Click(GameObject.Find("UI Camera/InventoryMain/AddBagButton"));
			PlayerLoop.Run(0.5f);
			UICamera.Click(GameObject.Find(popup));
			PlayerLoop.Run(1f);
			Assert.Equal(L.PopupGPShortage(), GameObject.Find("UI Camera/NotifyPopup/Contents").GetComponent<UILabel>().text);
			Assert.Equal(2, Player.GetPlayer().nBags);
			Assert.Equal(2, stored.nBags);
		}
	}
}

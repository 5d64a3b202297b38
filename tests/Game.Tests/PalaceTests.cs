// The palace: a row a region with its guardian stone, a fixed quest handed in for its items, the refusals, and a
// random quest handed in with four jewels put into its slots.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class PalaceTests : SessionTests
	{
		const string Popup = "UI Camera/QuestPopup/";

		static void OpenPalace()
		{
			Program.Tap(GameObject.Find("Town/Palace"));
			// Three seconds lets the palace scene load before a region's button is looked up.
			PlayerLoop.Run(3f);
		}

		static void OpenRegion(string region)
		{
			// Each region row is named by its region id and has a Button child.
			UICamera.Click(GameObject.Find("UI Camera/PalaceMain/QuestList/Grid/" + region + "/Button"));
			PlayerLoop.Run(1f);
		}

		[Fact]
		public void PalaceListsTheRegionsAndAFixedQuestGivesItsRewardsForItsItems()
		{
			Player stored = session.Server.StoredPlayer(Session.Captain);
			stored.AddUnlockRegion("w2");
			stored.SetRegionGuardianStone("w2", 1);
			stored.AddUnlockRegion("w3");
			stored.AddUnlockRegion("w4");
			stored.AddItem("ruby_shard", 2);
			session.Login();
			Player player = Player.GetPlayer();
			int gold = player.GP, xp = player.XP;
			OpenPalace();
			// The grid has four rows, w1 to w4, although only w2 to w4 were unlocked above, and
			// the server's list already holds w1.
			Assert.Equal(4, GameObject.Find("UI Camera/PalaceMain/QuestList/Grid").transform.childCount);
			// LbCount shows the region's guardian stones out of two: w1 has none, and w2 was given
			// one above.
			Assert.Equal("0 / 2", Label("UI Camera/PalaceMain/QuestList/Grid/w1/LbCount"));
			Assert.Equal("1 / 2", Label("UI Camera/PalaceMain/QuestList/Grid/w2/LbCount"));
			Assert.Contains("w1", stored.GetUnlockRegionIDs());
			// The last region's row lies in view as the first's does.
			OpenRegion("w4");
			Assert.Equal("Golden hour", Label(Popup + "SubTitle"));
			UICamera.Click(GameObject.Find(Popup + "BtnPopupBack"));
			PlayerLoop.Run(1f);

			OpenRegion("w1");
			Assert.Equal("Shards of the bay", Label(Popup + "SubTitle"));
			// The two ruby shards added above are shown against the count the quest needs.
			Assert.Equal("2/2", Label(Popup + "IconBar/FreeQuestItem(Clone)/LbCount"));
			Assert.True(UICamera.Click(GameObject.Find(Popup + "BtnGet")));
			PlayerLoop.Run(4f);
			// The client's player and the server's stored one must agree after the hand-in, so
			// both are checked the same way.
			foreach (Player p in new[] { player, stored })
			{
				Assert.Equal(gold + 200, p.GP);
				Assert.Equal(xp + 50, p.XP);
				Assert.Equal(0, p.CountItem("ruby_shard"));
				Assert.Equal(4, p.CountItem("potion_s"));
				Assert.Equal("quest_w1p2", p.GetCurrentQuestID("w1"));
				Assert.Equal(1, p.GetRegionGuardianStone("w1"));
			}
			Assert.Equal("Blue light", Label(Popup + "SubTitle"));
			// The popup has moved on to the next quest, Blue light, and offers no Get button for
			// it.
			Assert.Null(GameObject.Find(Popup + "BtnGet"));
		}

		[Fact]
		public void GetIsRefusedWithoutTheItemsOrWithAFullBag()
		{
			Player stored = session.Server.StoredPlayer(Session.Captain);
			stored.AddUnlockRegion("w2");
			foreach (string item in new[] { "ruby_shard", "ruby_shard", "sapphire_shard", "diamond_stone", "eternia_dice" })
				stored.AddItem(item, 1);
			// The rest of the bag full.
			while (stored.InventoryItemData().Take(GameData.GetBagSize()).Contains(null))
				stored.AddItem("feather", 99);
			session.Login();
			OpenPalace();
			OpenRegion("w2");
			// One of each jewel does not meet w2's quest, so Get refuses the click and a map
			// button is offered instead.
			Assert.False(UICamera.Click(GameObject.Find(Popup + "BtnGet")));
			Assert.NotNull(GameObject.Find(Popup + "BtnMap"));

			UICamera.Click(GameObject.Find(Popup + "BtnPopupBack"));
			PlayerLoop.Run(1f);
			OpenRegion("w1");
			// Get is clickable because the two shards meet w1's quest; the full bag is reported
			// after the click, and both sides keep the shards and quest_w1p1.
			Assert.True(UICamera.Click(GameObject.Find(Popup + "BtnGet")));
			PlayerLoop.Run(2f);
			Assert.Equal("Your bag is full. Make room for the reward first.", Label("UI Camera/NotifyPopup/Contents"));
			Assert.Equal(2, Player.GetPlayer().CountItem("ruby_shard"));
			Assert.Equal(2, stored.CountItem("ruby_shard"));
			Assert.Equal("quest_w1p1", stored.GetCurrentQuestID("w1"));
		}

		[Fact]
		public void AHandInTheServerRefusesLeavesThePopupsButtonsWorking()
		{
			Player stored = session.Server.StoredPlayer(Session.Captain);
			stored.AddItem("ruby_shard", 2);
			session.Login();
			// Spent since the login: the server refuses the hand-in.
			stored.DeleteItem("ruby_shard", 2);
			OpenPalace();
			OpenRegion("w1");
			// The client still counts two shards, so Get is clickable, and the server's refusal
			// comes back as the general error popup.
			Assert.True(UICamera.Click(GameObject.Find(Popup + "BtnGet")));
			PlayerLoop.Run(2f);
			Assert.Equal("Something went wrong. Try again.", Label("UI Camera/NotifyPopup/Contents"));
			Assert.True(UICamera.Click(GameObject.Find("UI Camera/NotifyPopup/YES")));
			PlayerLoop.Run(1f);
			Assert.True(UICamera.Click(GameObject.Find(Popup + "BtnPopupBack")));
			PlayerLoop.Run(1f);
			// After YES and Back the popup is closed, so its Get no longer takes clicks, and the
			// server's quest stays quest_w1p1.
			Assert.False(UICamera.Click(GameObject.Find(Popup + "BtnGet")));
			Assert.Equal("quest_w1p1", stored.GetCurrentQuestID("w1"));
		}

		[Fact]
		public void LastQuestLeadsToRandomQuestsThatTakeFourJewelsFromTheSlots()
		{
			Player stored = session.Server.StoredPlayer(Session.Captain);
			stored.AddUnlockRegion("w1");
			// Starting at quest_w1p2 makes this hand-in move w1 on to a random quest and unlock
			// w2.
			stored.AddCurrentQuest("w1", "quest_w1p2");
			stored.SetRegionGuardianStone("w1", 1);
			stored.AddItem("ruby_shard", 5);
			stored.AddItem("sapphire_shard", 3);
			session.Login();
			Player player = Player.GetPlayer();
			OpenPalace();
			OpenRegion("w1");
			UICamera.Click(GameObject.Find(Popup + "BtnGet"));
			PlayerLoop.Run(4f);
			QuestData random = GameData.GetQuestData(player.GetCurrentQuestID("w1"));
			Assert.True(random.random);
			Assert.Equal(random.id, stored.GetCurrentQuestID("w1"));
			Assert.Contains("w2", player.GetUnlockRegionIDs());
			Assert.Contains("w2", stored.GetUnlockRegionIDs());

			int gold = player.GP;
			// Four jewels are left after the fixed quest; putting one drops the count to three,
			// and Back returns it, so leaving the popup undoes a put.
			Put(1);
			Assert.Equal(3, player.CountItem("ruby_shard") + player.CountItem("sapphire_shard"));
			UICamera.Click(GameObject.Find(Popup + "BtnPopupBack"));
			PlayerLoop.Run(1f);
			Assert.Equal(4, player.CountItem("ruby_shard") + player.CountItem("sapphire_shard"));

			OpenRegion("w1");
			// Its popup shows the reward item's description, and the item is given.
			Assert.Equal(GameData.GetItemData(random.rewardItemID).Description, Label(Popup + "RewardItemDesc"));
			int rewards = player.CountItem(random.rewardItemID);
			// Filling all four slots uses the four jewels left, bringing both counts to zero after
			// the hand-in.
			for (int slot = 1; slot <= 4; slot++)
				Put(slot);
			Assert.True(UICamera.Click(GameObject.Find(Popup + "BtnGet")));
			PlayerLoop.Run(4f);
			foreach (Player p in new[] { player, stored })
			{
				Assert.Equal(gold + random.rewardGold, p.GP);
				Assert.Equal(0, p.CountItem("ruby_shard") + p.CountItem("sapphire_shard"));
				Assert.Equal(rewards + 1, p.CountItem(random.rewardItemID));
				// Handing in quest_w1r1 leads to quest_w1r2, and handing in quest_w1r2 leads back
				// to quest_w1r1.
				Assert.Equal(random.id == "quest_w1r1" ? "quest_w1r2" : "quest_w1r1", p.GetCurrentQuestID("w1"));
			}
			Assert.Contains(random.id, stored.GetClearedQuestIDs());
		}

		// A tap on the free quest slot through the UI camera, and the inventory's first jewel equipped.
		static void Put(int slot)
		{
			Program.Tap(GameObject.Find(Popup + "IconBar/FreeQuest(Clone)/Slot_" + slot));
			PlayerLoop.Run(0.5f);
			// Each call takes one jewel out of the player's count, as the drop from four to three
			// above shows.
			UICamera.Click(GameObject.Find("UI Camera/ItemInventory/BtnEquip"));
			PlayerLoop.Run(0.5f);
		}
	}
}

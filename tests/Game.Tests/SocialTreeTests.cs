// The town's social tree: the flowers that friends planted, taken off for SP, and the fruits harvested for gold.
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class SocialTreeTests : SessionTests
	{
		/// <summary>
		/// Opens the tree with a tap on its object in the town and then waits 3 s for it to show,
		/// so callers must have logged in first.
		/// </summary>
		static void ShowTree()
		{
			Program.Tap(GameObject.Find("SocialTree"));
			PlayerLoop.Run(3f);
		}

		static Transform Fruit(int slot)
		{
			// Each Slot_n of Tree_1 must hold exactly one fruit object; an empty or doubled slot
			// fails here, before GetChild(0) is read.
			Transform fruit = GameObject.Find("SocialTree/Tree_1/Slot_" + slot).transform;
			Assert.Equal(1, fruit.childCount);
			return fruit.GetChild(0);
		}

		[Fact]
		public void FlowersOfFriendsStandOnTheTreeAndGiveSPWhenTakenOff()
		{
			Player stored = session.Server.StoredPlayer(Session.Captain);
			long friend = session.Server.StoredPlayer("other@players.example").ID;
			// The flower is stored before the login, so the tree built afterwards loads it with
			// the captain as its right player and places it at the stored x, y and z.
			session.Server.StoredFlowers().Add(new SocialFlower { id = 900, leftPlayerID = friend, rightPlayerID = stored.ID, x = 0.5f, y = -1f, z = -2f });
			session.Login();
			int sp = Player.GetPlayer().SP;
			ShowTree();
			GameObject flower = GameObject.Find("SocialTree/Tree/900");
			Assert.Equal(new Vector3(0.5f, -1f, -2f), flower.transform.localPosition);
			Assert.Equal(1, flower.transform.childCount);

			// Taking the flower off removes both its object and the stored flower, and adds 1 SP
			// in the client's player and in the stored one.
			Program.Tap(flower);
			PlayerLoop.Run(1f);
			Assert.Null(GameObject.Find("SocialTree/Tree/900"));
			Assert.Empty(session.Server.StoredFlowers());
			Assert.Equal(sp + 1, Player.GetPlayer().SP);
			Assert.Equal(sp + 1, stored.SP);
			// The SP bar's label follows the new value, for example 7 after 6.
			Assert.Equal((sp + 1).ToString(), GameObject.Find("UI Camera/SocialMain/SPBar/LbSP").GetComponent<UILabel>().text);
		}

		[Fact]
		public void RipeFruitIsHarvestedByATapAndAnUnripeOneAfterThePrompt()
		{
			Player stored = session.Server.StoredPlayer(Session.Captain);
			// A grade 2 tree: fruits grow to grade 2, which they reach after an hour.
			stored.AddSP(10);
			long now = GalreviaTime.GetTime();
			// The first fruit's start lies 5000 before now and the second's only 100 before, so
			// only the first has reached grade 2.
			stored.AddSocialFruit(new SocialFruitProperty(0, now - 5000));
			stored.AddSocialFruit(new SocialFruitProperty(0, now - 100));
			// Both rewards are read from the game data by grade, so the sums below hold whatever
			// gold each grade gives.
			int gold = stored.GP, ripe = GameData.GetSocialFruitData(2).rewardGold, unripe = GameData.GetSocialFruitData(1).rewardGold;
			session.Login();
			ShowTree();
			Program.Tap(Fruit(1).gameObject);
			PlayerLoop.Run(1f);
			Assert.Equal(gold + ripe, Player.GetPlayer().GP);
			Assert.Equal(gold + ripe, stored.GP);
			// The harvest restarts the first stored fruit at or after now, and its slot gets a
			// fresh Fruit_1 clone.
			Assert.True(stored.GetSocialFruit(0).time >= now);
			Assert.Equal("Fruit_1(Clone)", Fruit(1).name);

			// The screen closed with the prompt open and shown again: the fruit's tap opens the prompt again.
			Program.Tap(Fruit(2).gameObject);
			PlayerLoop.Run(1f);
			Assert.True(UICamera.Click(GameObject.Find("UI Camera/SocialMain/Bottom/BtnBack")));
			PlayerLoop.Run(3f);
			ShowTree();
			Program.Tap(Fruit(2).gameObject);
			PlayerLoop.Run(1f);
			// No gold has been added yet, because the unripe fruit's tap only opens the prompt.
			Assert.Equal(gold + ripe, stored.GP);
			Transform prompt = GameObject.Find("UI Camera/SocialMain/PopUp").transform;
			// The prompt is shown at x 0, and it slides out to -640 once OK has harvested.
			Assert.Equal(0f, prompt.localPosition.x);
			Assert.Equal(L.Popup("socialtree", "harvest"), prompt.Find("LbDescription").GetComponent<UILabel>().text);
			Assert.True(UICamera.Click(prompt.Find("BtnOkPopup").gameObject));
			PlayerLoop.Run(1f);
			Assert.Equal(gold + ripe + unripe, Player.GetPlayer().GP);
			Assert.Equal(gold + ripe + unripe, stored.GP);
			Assert.Equal(-640f, prompt.localPosition.x);
			// Closed, off the screen, its OK takes no touch.
			Assert.False(UICamera.Click(prompt.Find("BtnOkPopup").gameObject));
		}
	}
}

// Enchanting a ship with a part item, from the dock's BtnEnchant.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class EnchantTests : SessionTests
	{
		/// <summary>
		/// The enchant view is created as a clone under the dock's Anchor_Center, so every element
		/// is found beneath this prefix.
		/// </summary>
		const string View = "UI Camera/DockMain/Anchor_Center/ShipEnchant(Clone)/";

		// Logs in, opens the dock and its enchant view, taps the ship of the first slot and picks the part.
		ShipProperty ChoosePart(string part)
		{
			session.Login();
			Program.Tap(GameObject.Find("Town/MyDock"));
			PlayerLoop.Run(3f);
			UICamera.Click(GameObject.Find("UI Camera/DockMain/BottomMenu/BtnEnchant/Button"));
			// The dock's first child is the first slot, which holds Ships[0], the ship returned
			// below.
			Program.Tap(GameObject.Find("Dock").transform.GetChild(0).gameObject);
			PlayerLoop.Run(1f);
			// The part is picked by its object name in the item list, so Find returns null unless
			// the player holds that part.
			UICamera.Click(GameObject.Find(View + "Inventory/Panel/Grid/EnchantItemList(Clone)/Items/" + part));
			return Player.GetPlayer().Ships[0];
		}

		[Fact]
		public void PartRaisesTheShipsStatHereAndAtTheServerAndIsUsedUp()
		{
			ShipProperty ship = ChoosePart("part_iron");
			UICamera.Click(GameObject.Find(View + "Middle/Select/BtnEnchantExcute/Button"));
			// Eight seconds cover the enchant's run and the server's answer.
			PlayerLoop.Run(8f);
			ShipProperty stored = session.Server.StoredShips(Session.Captain).Single(s => s.ID == ship.ID);
			// The iron part adds 5 to APPlus, both locally and in the server's copy.
			Assert.Equal(5, Player.GetShip(ship.ID).APPlus);
			Assert.Equal(5, stored.APPlus);
			Assert.Equal(ship.AP + "[00FF00](+5)", GameObject.Find(View + "Middle/Normal/LbAp").GetComponent<UILabel>().text);
			// The part is used up at both ends, and its entry then leaves the item list.
			Assert.Equal(0, Player.GetPlayer().CountItem("part_iron"));
			Assert.Equal(0, session.Server.StoredPlayer(Session.Captain).CountItem("part_iron"));
			Assert.Null(GameObject.Find(View + "Inventory/Panel/Grid/EnchantItemList(Clone)/Items/part_iron"));
			// The execute button's collider is enabled again after the enchant, so another enchant
			// can be started.
			Assert.True(GameObject.Find(View + "Middle").transform.Find("Select/BtnEnchantExcute/Button").GetComponent<BoxCollider>().enabled);
		}

		[Fact]
		public void PartAboveTheShipsRankGivesTheNoticeAndNoCall()
		{
			Player stored = session.Server.StoredPlayer(Session.Captain);
			// Given at the server before login, so the part is loaded with the player.
			stored.AddItem("part_steel", 1);
			ShipProperty ship = ChoosePart("part_steel");
			UICamera.Click(GameObject.Find(View + "Middle/Select/BtnEnchantExcute/Button"));
			PlayerLoop.Run(1f);
			Assert.Equal(L.T("popup.general.enchant"), GameObject.Find("UI Camera/NotifyPopup/Contents").GetComponent<UILabel>().text);
			// The steel part would raise DPPlus; here neither copy changes and the part is kept.
			Assert.Equal(0, Player.GetShip(ship.ID).DPPlus);
			Assert.Equal(0, session.Server.StoredShips(Session.Captain).Single(s => s.ID == ship.ID).DPPlus);
			Assert.Equal(1, Player.GetPlayer().CountItem("part_steel"));
			Assert.Equal(1, stored.CountItem("part_steel"));
		}
	}
}

// The dock: opened from the town, its slots and ships, a ship's detail and fleet position, selling a ship and
// buying a dock page and swiping to it.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class DockTests : SessionTests
	{
		// Logs in and opens the dock with a tap on it in the town; the slot containers of the dock.
		Transform[] OpenDock()
		{
			session.Login();
			Program.Tap(GameObject.Find("Town/MyDock"));
			PlayerLoop.Run(3f);
			return GameObject.Find("Dock").transform.Cast<Transform>().ToArray();
		}

		// A tap on the ship in the slot, then its detail's BtnSell.
		static void Sell(Transform slot)
		{
			Program.Tap(slot.gameObject);
			PlayerLoop.Run(1f);
			UICamera.Click(GameObject.Find("UI Camera/DockMain/ShipDetailInfo/DetailShip/ButtonBar/BtnSell/Button"));
		}

		[Fact]
		public void DockOpensWithThePlayersShipsInTheSlotsOfPageOneAndTheFleetsTags()
		{
			Transform[] slots = OpenDock();
			Player player = Player.GetPlayer();
			Assert.Equal(player.GetTotalDockPage() * 9, slots.Length);
			for (int i = 0; i < slots.Length; i++)
				Assert.Equal(i < player.Ships.Count ? player.Ships[i].Name : null, slots[i].GetComponentInChildren<ShipDecorator>()?.prop.Name);
			// The fleet's position tags read as text, not as the locale table's keys.
			Assert.Equal(new[] { "Leader", "Escort 1", "Escort 2" }, new[] { 1, 2, 3 }.Select(i => Label("UI Camera/PositionTag" + i + "/Label")));
		}

		[Fact]
		public void TappedShipShowsItsDetailAndTakesTheFirstFleetPosition()
		{
			// An enchant's bonus and kills from battles.
			ShipProperty stored = session.Server.StoredShips(Session.Captain)[0];
			stored.APPlus = 5;
			stored.Kills = 3;
			Transform[] slots = OpenDock();
			ShipProperty ship = Player.GetPlayer().Ships[0];
			long escort = Player.GetPlayer().Fleet()[1];
			Program.Tap(slots[0].gameObject);
			PlayerLoop.Run(1f);
			const string Detail = "UI Camera/DockMain/ShipDetailInfo/DetailShip/";
			Assert.Equal(ship.Name, Label(Detail + "InformationBar/LbName"));
			Assert.Equal(ship.Level.ToString(), Label(Detail + "InformationBar/LbLevel"));
			Assert.Equal(new[] { ship.MaxHP.ToString(), ship.AP + "[00ff00](+5)", "(+5)", ship.DP.ToString(), "Kill:3" },
				new[] { "LbHp", "LbAp", "LbApPlus", "LbDp", "LbKills" }.Select(l => Label(Detail + "StatusBar/" + l)));
			Assert.Equal(new[] { L.SkillName(ship.Skill1ID), L.SkillDesc(ship.Skill1ID), L.SkillName(ship.Skill2ID), L.SkillDesc(ship.Skill2ID) },
				new[] { "Title1", "Desc1", "Title2", "Desc2" }.Select(l => Label(Detail + "StatusBar/LbEquipment" + l)));

			UICamera.Click(GameObject.Find("UI Camera/DockMain/ShipDetailInfo/DetailShip/ButtonBar/BtnPosition/Button"));
			UICamera.Click(GameObject.Find("UI Camera/DockMain/ShipDetailInfo/ChangePositionOverView/BtnFirst/Button"));
			PlayerLoop.Run(1f);
			Assert.Equal(new[] { escort, ship.ID }, Player.GetPlayer().Fleet().Take(2));
			Assert.Equal(new[] { escort, ship.ID }, session.Server.StoredPlayer(Session.Captain).Fleet().Take(2));
		}

		[Fact]
		public void ShipOutsideTheFleetIsSoldForItsPriceAndAFleetShipIsNot()
		{
			long sold = session.Server.GiveShip(Session.Captain, "ship_s01").ID;
			Player stored = session.Server.StoredPlayer(Session.Captain);
			int gold = stored.GP;
			Transform[] slots = OpenDock();
			Player player = Player.GetPlayer();
			int price = player.FindShipProperty(sold).GP;
			Sell(slots[3]);
			PlayerLoop.Run(0.5f);
			UICamera.Click(GameObject.Find("UI Camera/NotifyPopup/YES"));
			PlayerLoop.Run(1f);
			Assert.Null(player.FindShipProperty(sold));
			Assert.DoesNotContain(session.Server.StoredShips(Session.Captain), s => s.ID == sold);
			Assert.Null(slots[3].GetComponentInChildren<ShipDecorator>());
			Assert.Equal(gold + price, player.GP);
			Assert.Equal(gold + price, stored.GP);

			Sell(slots[0]);
			Assert.Equal(L.T("popup.mydock.alert.fleetsell"), Label("UI Camera/NotifyPopup/Contents"));
			PlayerLoop.Run(0.5f);
			UICamera.Click(GameObject.Find("UI Camera/NotifyPopup/YES"));
			PlayerLoop.Run(1f);
			Assert.Equal(3, player.Ships.Count);
			Assert.Equal(3, session.Server.StoredShips(Session.Captain).Count);
			Assert.Equal(gold + price, player.GP);
		}

		[Fact]
		public void AddDockBuysAPageOfNineSlotsForStars()
		{
			Transform[] slots = OpenDock();
			Player player = Player.GetPlayer();
			int stars = player.MC;
			UICamera.Click(GameObject.Find("UI Camera/DockMain/BottomMenu/BtnAddDock/Button"));
			PlayerLoop.Run(0.5f);
			UICamera.Click(GameObject.Find("UI Camera/NotifyPopup/YES"));
			PlayerLoop.Run(5f);
			Assert.Equal(slots.Length + 9, GameObject.Find("Dock").transform.childCount);
			Assert.Equal(2, player.GetTotalDockPage());
			Assert.Equal(stars - GameData.GetAddDockMC(), player.MC);
			Player stored = session.Server.StoredPlayer(Session.Captain);
			Assert.Equal(2, stored.GetTotalDockPage());
			Assert.Equal(stars - GameData.GetAddDockMC(), stored.MC);

			// A finger drawn across the dock turns the page; past the last page it stays there, a short drag and a
			// drag back return.
			foreach (string[] drag in new[] { new[] { "-300", "1" }, new[] { "-300", "1" }, new[] { "100", "1" }, new[] { "300", "0" } })
			{
				Program.Run("drag UI Camera/DockMain/DockPanel " + drag[0] + " 0");
				PlayerLoop.Run(1f);
				Assert.Equal(DockData.GetCameraPosition(int.Parse(drag[1])), Camera.main.transform.position);
			}
		}
	}
}

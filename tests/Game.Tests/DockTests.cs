// The dock: opened from the town, its slots and ships, a ship's detail and fleet position, selling a ship and
// buying a dock page.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class DockTests : IDisposable
	{
		readonly Session session = new Session();

		public void Dispose()
		{
			session.Dispose();
		}

		static string Label(string path)
		{
			return GameObject.Find(path).GetComponent<UILabel>().text;
		}

		// Logs in and opens the dock with a tap on it in the town; the slot containers of the dock.
		Transform[] OpenDock()
		{
			session.Login();
			Session.Tap(GameObject.Find("Town/MyDock"));
			PlayerLoop.Run(3f);
			return GameObject.Find("Dock").transform.Cast<Transform>().ToArray();
		}

		[Fact]
		public void DockOpensWithThePlayersShipsInTheSlotsOfPageOne()
		{
			Transform[] slots = OpenDock();
			Player player = Player.GetPlayer();
			Assert.Equal(player.GetTotalDockPage() * 9, slots.Length);
			for (int i = 0; i < slots.Length; i++)
				Assert.Equal(i < player.Ships.Count ? player.Ships[i].Name : null, slots[i].GetComponentInChildren<ShipDecorator>()?.prop.Name);
		}

		[Fact]
		public void TappedShipShowsItsDetailAndTakesTheFirstFleetPosition()
		{
			Transform[] slots = OpenDock();
			ShipProperty ship = Player.GetPlayer().Ships[0];
			long escort = Player.GetPlayer().Fleet()[1];
			Session.Tap(slots[0].gameObject);
			PlayerLoop.Run(1f);
			Assert.Equal(ship.Name, Label("UI Camera/DockMain/ShipDetailInfo/DetailShip/InformationBar/LbName"));
			Assert.Equal(ship.Level.ToString(), Label("UI Camera/DockMain/ShipDetailInfo/DetailShip/InformationBar/LbLevel"));

			UICamera.Click(GameObject.Find("UI Camera/DockMain/ShipDetailInfo/DetailShip/ButtonBar/BtnPosition/Button"));
			UICamera.Click(GameObject.Find("UI Camera/DockMain/ShipDetailInfo/ChangePositionOverView/BtnFirst/Button"));
			PlayerLoop.Run(1f);
			Assert.Equal(new[] { escort, ship.ID }, Player.GetPlayer().Fleet().Take(2));
			Assert.Equal(new[] { escort, ship.ID }, session.Server.StoredPlayer(Session.Captain).Fleet().Take(2));
		}
	}
}

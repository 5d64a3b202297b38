// Combining ships in the dock: material ships give their experience to a base ship for gold.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class CombineTests : SessionTests
	{
		const string View = "UI Camera/DockMain/Anchor_Center/ShipCombine(Clone)";

		// Logs in, opens the dock and its combine view, and taps the base ship of slot 0; the dock's slots.
		Transform[] OpenCombine()
		{
			session.Login();
			Program.Tap(GameObject.Find("Town/MyDock"));
			PlayerLoop.Run(3f);
			Transform[] slots = GameObject.Find("Dock").transform.Cast<Transform>().ToArray();
			UICamera.Click(GameObject.Find("UI Camera/DockMain/BottomMenu/BtnCombine/Button"));
			PlayerLoop.Run(1f);
			Program.Tap(slots[0].gameObject);
			return slots;
		}

		static string Alert()
		{
			return GameObject.Find("UI Camera/NotifyPopup/Contents").GetComponent<UILabel>().text;
		}

		[Fact]
		public void MaterialShipsGiveTheirExperienceToTheBaseShipForTheirCost()
		{
			// A fire base: a fire material of XP 250 (level 2) gives 25 x 2, a lightning one of XP 400 (level 2)
			// its MergeMinXP 70 over 40; the costs are 150 and 300.
			ShipProperty same = session.Server.GiveShip(Session.Captain, "ship_n01");
			ShipProperty other = session.Server.GiveShip(Session.Captain, "ship_s01");
			same.XP = 250;
			other.XP = 400;
			Player stored = session.Server.StoredPlayer(Session.Captain);
			int gold = stored.GP;
			Transform[] slots = OpenCombine();
			Player player = Player.GetPlayer();
			long baseID = player.Ships[0].ID;
			Program.Tap(slots[3].gameObject);
			Program.Tap(slots[4].gameObject);
			Assert.Equal("450", GameObject.Find(View + "/MiddleSelect/LbGold").GetComponent<UILabel>().text);
			UICamera.Click(GameObject.Find(View + "/BottomMenu/BtnCombineExcute/BtnCombine"));
			PlayerLoop.Run(8f);
			Assert.Equal(120, Player.GetShip(baseID).XP);
			Assert.Equal(2, Player.GetShip(baseID).Level);
			Assert.Equal(120, session.Server.StoredShips(Session.Captain).Find(s => s.ID == baseID).XP);
			Assert.Null(player.FindShipProperty(same.ID));
			Assert.Null(player.FindShipProperty(other.ID));
			Assert.Equal(3, session.Server.StoredShips(Session.Captain).Count);
			Assert.Null(slots[3].GetComponentInChildren<ShipDecorator>());
			Assert.Equal(gold - 450, player.GP);
			Assert.Equal(gold - 450, stored.GP);
		}

		[Fact]
		public void FleetShipIsNoMaterialAndTooLittleGoldSendsNoCall()
		{
			session.Server.GiveShip(Session.Captain, "ship_n01");
			Transform[] slots = OpenCombine();
			// Gold the server would still take: only the game's own check keeps the call back.
			Player.GetPlayer().GP = 10;
			Program.Tap(slots[1].gameObject);
			Assert.Equal(L.T("popup.combine.fleet"), Alert());
			PlayerLoop.Run(0.5f);
			UICamera.Click(GameObject.Find("UI Camera/NotifyPopup/YES"));
			PlayerLoop.Run(1f);

			Program.Tap(slots[3].gameObject);
			UICamera.Click(GameObject.Find(View + "/BottomMenu/BtnCombineExcute/BtnCombine"));
			Assert.Equal(L.T("popup.general.gold"), Alert());
			PlayerLoop.Run(1f);
			Assert.Equal(4, session.Server.StoredShips(Session.Captain).Count);
			Assert.Equal(0, session.Server.StoredShips(Session.Captain)[0].XP);
			Assert.Equal(10, Player.GetPlayer().GP);
		}
	}
}

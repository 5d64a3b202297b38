// The gacha: the town's gacha menu, the draw in the Gacha scene by pulling a cannon's cylinder back and letting go,
// a full dock and too few stars.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class GachaTests : SessionTests
	{
		// Taps the town's gacha, then a menu button (after its tab) up to the scene it loads.
		static void Open(string tab, string button)
		{
			// The menu needs 2.5 seconds to open before its tab can be clicked.
			Program.Tap(GameObject.Find("Town/Gacha"));
			PlayerLoop.Run(2.5f);
			UICamera.Click(GameObject.Find("UI Camera/GachaMain/Background/TabBar/" + tab));
			// The button loads the Gacha scene unless a check keeps the player in town, as with a
			// full dock.
			UICamera.Click(GameObject.Find("UI Camera/GachaMain/" + button));
			PlayerLoop.Run(2f);
		}

		[Fact]
		public void GoldDrawFromTheTownAddsTheShipShowsItAndGoesBack()
		{
			session.Login();
			Player player = Player.GetPlayer(), stored = session.Server.StoredPlayer(Session.Captain);
			int gold = player.GP, ships = player.Ships.Count, price = GameData.GetGoldGachaPrice();
			Open("Tab1", "NormalTab/Normal");
			Assert.Equal("Gacha", Application.loadedLevelName);
			// The menu stores the draw's type in PlayerPrefs, where the Gacha scene reads it.
			Assert.Equal("NormalGacha", PlayerPrefs.GetString("GachaType"));

			// A pull of 10 units fires nothing and adds no ship; the pull of 40 that follows fires
			// the draw.
			Program.Swipe(GameObject.Find("GachaObjects/NormalObjects/Cannons/Cylinder2"), new Vector3(0f, -10f, 0f));
			PlayerLoop.Run(1f);
			Assert.Equal(ships, player.Ships.Count);
			Program.Swipe(GameObject.Find("GachaObjects/NormalObjects/Cannons/Cylinder2"), new Vector3(0f, -40f, 0f));
			// Seven seconds cover the shot, the server call and the result screen.
			PlayerLoop.Run(7f);
			ShipProperty drawn = player.Ships.Last();
			Assert.Equal(ships + 1, player.Ships.Count);
			// Locally and at the server, the drawn ship is the last one added.
			Assert.Equal(drawn.ID, session.Server.StoredShips(Session.Captain).Last().ID);
			Assert.Equal(gold - price, player.GP);
			Assert.Equal(gold - price, stored.GP);
			Assert.Equal((gold - price).ToString(), Label("UI Camera/TopBar/GP"));
			Assert.Equal(drawn.Name, Label("UI Camera/DockDetail/DetailShip/InformationBar/LbName"));

			UICamera.Click(GameObject.Find("UI Camera/Gacha/BottomMenu/BtnAgain/Button"));
			PlayerLoop.Run(1f);
			// From the result screen, Back leads to the town with the gacha menu still open.
			UICamera.Click(GameObject.Find("UI Camera/Gacha/BottomMenu/BtnBack_Center/Button"));
			Assert.True(PlayerLoop.RunUntil(() => Application.loadedLevelName == "MainForNGUI", 3f));
			PlayerLoop.Run(1f);
			Assert.True(GameObject.Find("UI Camera/GachaMain").activeSelf);
			Assert.Equal(new[] { "Gacha", "Gacha", "Gold Gacha", "Friend Gacha", "Star Gacha" },
				new[] { "LbGachaTitle", "LbGachaSubTitle", "TabBar/Tab1/Label", "TabBar/Tab2/Label", "TabBar/Tab3/Label" }.Select(l => Label("UI Camera/GachaMain/Background/" + l)));
		}

		[Fact]
		public void FullDockBlocksTheMenu()
		{
			Player stored = session.Server.StoredPlayer(Session.Captain);
			// Ships with ids from 1000 are added until the server holds GetMaxDock() × 9; if
			// GetMaxDock() returned 2, that would be 18 ships.
			for (long id = 1000; session.Server.StoredShips(Session.Captain).Count < GameData.GetMaxDock() * 9; id++)
			{
				ShipProperty ship = new ShipProperty(id, "ship_n01");
				// Added both to the stored player and to the stored ship list, since each is
				// checked on its own.
				stored.AddShip(ship);
				session.Server.StoredShips(Session.Captain).Add(ship);
			}
			session.Login();
			Assert.Equal(GameData.GetMaxDock() * 9, Player.GetPlayer().Ships.Count);
			Open("Tab1", "NormalTab/Normal");
			// With a full dock the button shows its notice and the town stays loaded.
			Assert.Equal("MainForNGUI", Application.loadedLevelName);
			Assert.Equal(L.T("popup.gacha.dock.full"), Label("UI Camera/NotifyPopup/Contents"));
		}

		[Fact]
		public void TooFewStarsAsksToBuyStarsAndDrawsNothing()
		{
			Player stored = session.Server.StoredPlayer(Session.Captain);
			// One star short of the star draw's price.
			stored.MC = GameData.GetCoinGachaPrice() - 1;
			session.Login();
			Player player = Player.GetPlayer();
			int ships = player.Ships.Count;
			Open("Tab3", "PremiumTab/Premium");
			Assert.Equal("PremiumGacha", PlayerPrefs.GetString("GachaType"));

			Program.Swipe(GameObject.Find("GachaObjects/GalreviaStarObjects/Cannons/Cylinder1"), new Vector3(0f, -40f, 0f));
			PlayerLoop.Run(2f);
			Assert.Equal(L.PopupMCMore(), Label("UI Camera/Gacha/Anchor_Center/NotifyPopup(Clone)/Contents"));
			Assert.Equal(new[] { "OK", "Cancel" }, new[] { "YES", "NO" }.Select(b => Label("UI Camera/Gacha/Anchor_Center/NotifyPopup(Clone)/" + b + "/Label")));
			// The stars are unchanged: the local MC still equals the server's, price minus one.
			Assert.Equal(stored.MC, player.MC);
			Assert.Equal(stored.MC.ToString(), Label("UI Camera/TopBar/Star"));
			Assert.Equal(ships, player.Ships.Count);
			Assert.Equal(ships, session.Server.StoredShips(Session.Captain).Count);
		}
	}
}

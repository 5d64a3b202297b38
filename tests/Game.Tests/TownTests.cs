// The town hub: the HUD, the fleet on the port and the ticker after the login, taps on the town's objects, the
// toolbar, the energy regeneration, the mini-game payout and the ending reward.
using System;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class TownTests : SessionTests
	{
		[Fact]
		public void TownShowsTheHudTheFleetAndTheTicker()
		{
			session.Login();
			Player player = Player.GetPlayer();
			// A new captain is at level 1, and the gold and star labels match the logged-in
			// player's values.
			Assert.Equal("1", Label("UI Camera/TopBar/Level"));
			Assert.Equal(player.GP.ToString(), Label("UI Camera/TopBar/GP"));
			Assert.Equal(player.MC.ToString(), Label("UI Camera/TopBar/Star"));
			foreach (string slot in new[] { "Main", "Assist1", "Assist2" })
				Assert.Equal(1, GameObject.Find("Town/Main/Port/" + slot).transform.childCount);
			Assert.Equal(GameData.GetSystemNotice(), GameObject.Find("UI Camera/NoticeBar").GetComponentInChildren<UILabel>().text);
		}

		[Fact]
		public void TapOnTheShopFliesThereAndOpensItAndTheToolbarLoadsTheWorldMap()
		{
			session.Login();
			Transform shop = GameObject.Find("UI Camera/ShopMain").transform;
			Program.Tap(GameObject.Find("Town/Shop"));
			PlayerLoop.Run(2.5f);
			// After 2.5 s the camera has flown to the shop's fixed view and the shop panel has
			// slid in to x 0.
			Assert.Equal(new Vector3(5f, 2f, 4f), Camera.main.transform.position);
			Assert.Equal(0f, shop.localPosition.x);

			UICamera.Click(GameObject.Find("UI Camera/ShopMain/BtnBack"));
			// The toolbar is tapped only after a 2.5 s wait following the shop's back button.
			PlayerLoop.Run(2.5f);
			UICamera.Click(GameObject.Find("UI Camera/BottomToolBar/BtnWorldMap"));
			Assert.True(PlayerLoop.RunUntil(() => Application.loadedLevelName == "WorldMap", 3f));
		}

		[Fact]
		public void EnergyGrowsByWholeIntervalsUpToTheMaximum()
		{
			Player stored = session.Server.StoredPlayer(Session.Captain);
			stored.Energy = stored.MaxEnergy - 5;
			// The player is 5 under the maximum and regeneration started two 300 intervals and 10
			// more ago, so exactly two regen units are added and the extra 10 gives nothing.
			stored.RegenStartTime = GalreviaTime.GetTime() - 2 * 300 - 10;
			session.Login();
			Player player = Player.GetPlayer();
			MainProgressBar bar = GameObject.Find("UI Camera/TopBar/StaminaBar").GetComponent<MainProgressBar>();
			PlayerLoop.Run(2f);
			Assert.Equal(player.MaxEnergy - 5 + 2 * GameData.GetRegenUnitAmount(), player.Energy);
			// The stamina bar shows Energy divided by MaxEnergy, compared to three decimals.
			Assert.Equal((float)player.Energy / player.MaxEnergy, bar.Value, 3);

			// Ten intervals give more than the 5 missing, but energy stops at the maximum and the
			// bar stops at 1.
			player.RegenStartTime = GalreviaTime.GetTime() - 10 * GameData.GetRegenUnitInterval();
			PlayerLoop.Run(2f);
			Assert.Equal(player.MaxEnergy, player.Energy);
			Assert.Equal(1f, bar.Value, 3);
			// The HUD shows the energy when it has been idle for 5 s.
			PlayerLoop.Run(2f);
			Assert.Equal(player.MaxEnergy + "/" + player.MaxEnergy, Label("UI Camera/TopBar/Stamina"));
		}

		[Fact]
		public void MiniGameGoldAndTheEndingRewardArePaidOnceInTheTown()
		{
			Player stored = session.Server.StoredPlayer(Session.Captain);
			// With this first-time flag set to done, the login pays the ending reward and the 40
			// gold saved by the mini-game; the YES click answers the popup shown after the login.
			stored.SetFTE("endingpopup", "done");
			int gold = stored.GP, stars = stored.MC;
			MiniGamePref.SaveGold(40);
			session.Login();
			UICamera.Click(GameObject.Find("UI Camera/NotifyPopup/YES"));
			PlayerLoop.Run(2f);

			// The saved mini-game gold is reset to 0, so it is paid into GP only once.
			Assert.Equal(0, MiniGamePref.GetGold());
			Assert.Equal(gold + 40, Player.GetPlayer().GP);
			Assert.Equal(gold + 40, stored.GP);
			int reward = GameData.GetEndingReward();
			Assert.Equal(stars + reward, Player.GetPlayer().MC);
			Assert.Equal(stars + reward, stored.MC);
			Assert.True(Player.GetPlayer().GetEnding("endingreward"));

			// Reloading the town scene shows no popup, since its scale stays zero, and adds the 40
			// gold no second time.
			LoadingManager.LoadScene(LoadingManager.LoadType.UI, "MainForNGUI");
			PlayerLoop.Run(3f);
			Assert.Equal(Vector3.zero, GameObject.Find("UI Camera/NotifyPopup").transform.localScale);
			Assert.Equal(gold + 40, stored.GP);
		}
	}
}

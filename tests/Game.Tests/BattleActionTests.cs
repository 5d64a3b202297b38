// A battle's actions: quick-slot items, the leader's skills, the timeout, the revive, the pause menu and the ending.
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class BattleActionTests : SessionTests
	{
		const string Popup = "UI Camera/Popup/";

		// The last stage opened by the crystals of all the stages before it, and started.
		void StartFinalStage(Player stored)
		{
			foreach (string stage in new[] { "w1s1", "w1s2", "w2s1", "w2s2", "w3s1", "w3s2", "w4s1" })
				stored.SetStageCrystal(stage, 2);
			BattleTests.StartStage(session, "w4s2");
		}

		[Fact]
		public void AfterTheTimeTheFleetSinksARevivePutsItBackAndNoLosesTheBattle()
		{
			Player stored = session.Server.StoredPlayer(Session.Captain);
			// A brigantine for the caravel, whose heal would mend the timeout's damage.
			stored.Fleet()[2] = session.Server.GiveShip(Session.Captain, "ship_s01").ID;
			StartFinalStage(stored);
			Player player = Player.GetPlayer();
			ShipT9 leader = BattleT9Controller.ships[0];
			int max = leader.prop.MaxHPTotal, hit = (int)(max * 0.15f);
			int[] loss = new[] { 1f, 0f }.Select(c => GameData.CalcDamage(hit, leader.prop.DPTotal, c, "", "")).ToArray();

			// The stage's time is 1 + 40 × its energy of 1.
			Assert.False(PlayerLoop.RunUntil(() => leader.prop.HP < max, 42f));
			Assert.True(PlayerLoop.RunUntil(() => leader.prop.HP < max, 1.6f));
			Assert.Contains(max - leader.prop.HP, loss);
			Assert.All(BattleT9Controller.ships.Take(3), s => Assert.True(s.prop.HP < s.prop.MaxHPTotal));
			int hp = leader.prop.HP;
			PlayerLoop.Run(1.4f);
			Assert.Equal(hp, leader.prop.HP);
			PlayerLoop.Run(0.2f);
			Assert.Contains(hp - leader.prop.HP, loss);

			// The leader's death offers the revive; YES takes its stars here and at the server.
			Transform popup = GameObject.Find(Popup + "ContinuePopupPanel/ContinuePopup").transform;
			Assert.True(PlayerLoop.RunUntil(() => popup.localScale == Vector3.one, 20f));
			Assert.Null(BattleT9Controller.ships[0]);
			int stars = player.MC;
			UICamera.Click(popup.Find("YES").gameObject);
			Assert.True(PlayerLoop.RunUntil(() => BattleT9Controller.ships[0] != null, 3f));
			Assert.All(BattleT9Controller.ships.Take(3), s => Assert.Equal(s.prop.MaxHPTotal, s.prop.HP));
			Assert.Equal(new[] { stars - 5, stars - 5 }, new[] { player.MC, stored.MC });
			// The stage's time starts again.
			Assert.InRange(int.Parse(Label("UI Camera/GUI/Etc/Time/Time")), 39, 41);

			// Another death, NO: the battle is finished as lost.
			PlayerLoop.Run(1f);
			BattleT9Controller.ships[0].prop.HP = 0;
			Assert.True(PlayerLoop.RunUntil(() => popup.localScale == Vector3.one, 2f));
			UICamera.Click(popup.Find("NO").gameObject);
			Assert.True(PlayerLoop.RunUntil(() => Application.loadedLevelName == "WorldMap", 5f));
			Assert.Equal(0, stored.GetStageCrystal("w4s2"));
		}

		[Fact]
		public void APotionHealsOnceInItsCooldownAndTheMenuLeavesTheBattleAsLost()
		{
			Player stored = session.Server.StoredPlayer(Session.Captain);
			stored.AddQuickSlot("potion_s", 0, 2);
			stored.AddQuickSlot("potion_s", 1, 1);
			BattleTests.StartStage(session);
			ShipT9 leader = BattleT9Controller.ships[0];
			UICamera.Click(GameObject.Find("UI Camera/GUI/BottomBar/Item"));
			Transform items = GameObject.Find(Popup + "ItemPopupPanel/ItemPopup/ItemIcon").transform;
			PlayerLoop.Run(0.5f);
			leader.prop.HP = 150;

			// 30% of the maximum HP of 300 (a float's 89.99 or 90); the same kind of item, in either slot, waits for the
			// cooldown.
			UICamera.Click(items.Find("Icon0").gameObject);
			int hp = leader.prop.HP;
			Assert.InRange(hp, 239, 240);
			UICamera.Click(items.Find("Icon0").gameObject);
			UICamera.Click(items.Find("Icon1").gameObject);
			Assert.Equal(hp, leader.prop.HP);
			Assert.Equal("1", items.Find("Icon0/LbItemCount").GetComponent<UILabel>().text);

			// The closed menu's ExitBattle lies off the screen and takes no touch; the menu's ExitBattle, YES, once each
			// has slid into view: the battle is finished as lost, with the potion it used.
			Assert.False(UICamera.Click(GameObject.Find(Popup + "Menu/MenuPopup/ExitBattle")));
			UICamera.Click(GameObject.Find("UI Camera/GUI/Pause"));
			Assert.True(PlayerLoop.RunUntil(() => UICamera.Click(GameObject.Find(Popup + "Menu/MenuPopup/ExitBattle")), 1f));
			Assert.True(PlayerLoop.RunUntil(() => UICamera.Click(GameObject.Find(Popup + "Menu/StopPopup/NotifyPopup/YES")), 1f));
			Assert.True(PlayerLoop.RunUntil(() => Application.loadedLevelName == "WorldMap", 5f));
			Assert.Equal(new[] { 0, 1, 1 }, new[] { stored.GetStageCrystal("w1s1"), stored.GetQuickSlotCount(0), stored.GetQuickSlotCount(1) });
		}

		// A new ship of that kind leads the fleet into w1s1.
		ShipT9 StartLedBy(string shipDataID)
		{
			session.Server.StoredPlayer(Session.Captain).Fleet()[0] = session.Server.GiveShip(Session.Captain, shipDataID).ID;
			BattleTests.StartStage(session);
			return BattleT9Controller.ships[0];
		}

		[Fact]
		public void TheLeadersSkillsFireOnTheirGauge()
		{
			// shot_laser for 50, self_dash for 30.
			ShipT9 leader = StartLedBy("ship_s01");
			GameObject laser = GameObject.Find("UI Camera/GUI/BottomBar/SkillIcon1"), dash = GameObject.Find("UI Camera/GUI/BottomBar/SkillIcon2");
			float gauge = leader.GetSkillGauge();
			UICamera.Click(laser);
			Assert.NotNull(leader.GetComponent<SkillLaser>());
			Assert.Equal(gauge - 50f, leader.GetSkillGauge());

			// Too little gauge is left for the dash, until it has refilled.
			PlayerLoop.Run(0.6f);
			gauge = leader.GetSkillGauge();
			UICamera.Click(dash);
			Assert.Equal(gauge, leader.GetSkillGauge());
			Assert.False(leader.prop.isAppliedTimedEffect("speed"));
			Assert.True(PlayerLoop.RunUntil(() => dash.GetComponent<UIButton>().isEnabled, 4f));
			gauge = leader.GetSkillGauge();
			UICamera.Click(dash);
			Assert.Equal(gauge - 30f, leader.GetSkillGauge());
			Assert.All(BattleT9Controller.ships.Take(3), s => Assert.True(s.prop.isAppliedTimedEffect("speed")));
		}

		[Fact]
		public void TheShieldTakesTheLeadersHits()
		{
			ShipT9 leader = StartLedBy("ship_n02");
			UICamera.Click(GameObject.Find("UI Camera/GUI/BottomBar/SkillIcon1"));
			Assert.Equal((int)(leader.prop.MaxHPTotal * 0.6f), leader.GetShieldHP());
			int hp = leader.prop.HP;
			leader.Hit(100, BattleT9Controller.monsters[0]);
			Assert.Equal(hp, leader.prop.HP);
		}

		[Fact]
		public void TheHealHealsTheFleetByHalfTheLeadersAP()
		{
			ShipT9 leader = StartLedBy("ship_n03");
			foreach (ShipT9 ship in BattleT9Controller.ships.Take(3))
				ship.prop.HP = 100;
			UICamera.Click(GameObject.Find("UI Camera/GUI/BottomBar/SkillIcon1"));
			// Twice as much on a critical.
			int heal = leader.prop.APTotal / 2;
			Assert.All(BattleT9Controller.ships.Take(3), s => Assert.Contains(s.prop.HP - 100, new[] { heal, heal * 2 }));
		}

		[Fact]
		public void TheFirstClearOfTheLastStagePlaysTheEndingAndTheTownPaysItsReward()
		{
			Player stored = session.Server.StoredPlayer(Session.Captain);
			StartFinalStage(stored);
			Player player = Player.GetPlayer();
			int stars = player.MC;
			BattleTests.Attack(BattleT9Controller.monsters.Single());
			BattleTests.ClickClearOK(60f);
			Assert.True(PlayerLoop.RunUntil(() => GameObject.Find("UI Camera/Ending(Clone)") != null, 5f));
			Assert.Equal("BattleT9-3", Application.loadedLevelName);

			// After the credits, the town offers the reward.
			Assert.True(PlayerLoop.RunUntil(() => Application.loadedLevelName == "MainForNGUI", 40f));
			PlayerLoop.Run(1f);
			UICamera.Click(GameObject.Find("UI Camera/NotifyPopup/YES"));
			PlayerLoop.Run(1f);
			Assert.Equal(new[] { stars + GameData.GetEndingReward(), stars + GameData.GetEndingReward() }, new[] { player.MC, stored.MC });
		}
	}
}

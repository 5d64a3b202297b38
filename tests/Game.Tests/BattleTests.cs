// A battle: the stage started from the world map, the fleet moved by a tap on the water, monsters attacked and
// killed, the treasure, the local save, the clear and its finish at the server.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class BattleTests : SessionTests
	{
		const string Map = "UICamera/WorldmapController/";

		// From the town to the battle of the stage on easy, without a supporter, its intro skipped.
		internal static void StartStage(Session session, string stage = "w1s1")
		{
			session.Login();
			WorldMapTests.OpenMap();
			Start(stage, "Easy");
		}

		// From the world map, the stage on that level, without a supporter: its name shows and its intro is skipped.
		internal static void Start(string stage, string level)
		{
			WorldMapTests.Select(stage, level);
			UICamera.Click(GameObject.Find(Map + "SupporterPanel/OK"));
			Assert.True(PlayerLoop.RunUntil(() => Application.loadedLevelName == "BattleT9-3", 5f), stage);
			PlayerLoop.Run(1f);
			Assert.Equal(L.StageName(stage), Label("UI Camera/StageName/Label"));
			UICamera.Click(GameObject.Find("UI Camera/GUI/Skip"));
			PlayerLoop.Run(1f);
		}

		// The clear popup, once it has grown within the time given, and its OK, which finishes the battle.
		internal static void ClickClearOK(float within)
		{
			Transform clear = GameObject.Find("UI Camera/Popup/ClearPopupPanel/ClearPopup").transform;
			Assert.True(PlayerLoop.RunUntil(() => clear.localScale == Vector3.one, within));
			UICamera.Click(clear.Find("OK").gameObject);
		}

		// Taps the monster and answers the one the leader then aims at.
		internal static MonsterT9 Attack(MonsterT9 monster)
		{
			Program.Tap(monster.transform.Find("MonsterRange").gameObject);
			MonsterT9 target = BattleT9Controller.selectedMonsterObject.transform.parent.GetComponent<MonsterT9>();
			Assert.True(PlayerLoop.RunUntil(() => BattleT9Controller.ships[0].GetTargetMonster() == target, 10f));
			return target;
		}

		[Fact]
		public void AStageIsFoughtToItsClear()
		{
			Player stored = session.Server.StoredPlayer(Session.Captain);
			StartStage(session);
			Player player = Player.GetPlayer();
			int gold = player.GP;
			ShipT9[] fleet = BattleT9Controller.ships.Take(3).ToArray();

			// The water where the treasure floats: the buoy is set there, the fleet heads for it and picks the gold up.
			StageTreasure treasure = BattleT9Controller.treasures[0];
			Vector3 at = treasure.transform.position;
			float[] before = fleet.Select(s => Vector3.Distance(s.transform.position, at)).ToArray();
			Program.Tap(treasure.gameObject);
			Vector3 buoy = GameObject.Find("MoveSelection2(Clone)").transform.position;
			Assert.True(Vector3.Distance(buoy, new Vector3(at.x, 1f, at.z)) < 0.5f);
			PlayerLoop.Run(2f);
			Assert.All(fleet, s => Assert.True(Vector3.Distance(s.transform.position, at) < before[Array.IndexOf(fleet, s)] - 1f));
			Assert.True(PlayerLoop.RunUntil(() => player.GP == gold + 30, 10f));

			MonsterT9 seahorse = Attack(BattleT9Controller.monsters.First(m => !m.isBoss));
			Assert.True(PlayerLoop.RunUntil(() => seahorse == null, 30f));
			Battle battle = player.currentBattle, saved = Battle.Load<Battle>("battle");
			Assert.Equal(1, battle.GetKills().Values.Sum());
			Assert.Equal(battle.GetKills(), saved.GetKills());
			Assert.Equal(battle.secret, saved.secret);

			// The boss's death clears the stage: the clear popup, and its OK finishes the battle.
			Attack(BattleT9Controller.monsters.Single(m => m.isBoss));
			ClickClearOK(60f);
			Assert.True(PlayerLoop.RunUntil(() => Application.loadedLevelName == "WorldMap", 5f));
			Assert.Equal(new[] { 1, 1 }, new[] { player.GetStageCrystal("w1s1"), stored.GetStageCrystal("w1s1") });
			Assert.Equal(player.XP, stored.XP);
			Assert.Equal(player.GP, stored.GP);
			foreach (long id in player.Fleet().Take(3))
			{
				ShipProperty ship = player.FindShipProperty(id);
				Assert.True(ship.XP > 0);
				Assert.Equal(ship.XP, session.Server.StoredShips(Session.Captain).Single(s => s.ID == id).XP);
			}
			Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "battle")));
		}

		[Fact]
		public void TheHiddenClearPopupsOkTakesNoClickMidBattle()
		{
			StartStage(session);
			UICamera.Click(GameObject.Find("UI Camera/Popup/ClearPopupPanel/ClearPopup/OK"));
			PlayerLoop.Run(2f);
			Assert.Equal("BattleT9-3", Application.loadedLevelName);
			Assert.Equal(0, session.Server.StoredPlayer(Session.Captain).GetStageCrystal("w1s1"));
		}

		[Fact]
		public void AFinishWithAWrongSecretIsRefused()
		{
			Player stored = session.Server.StoredPlayer(Session.Captain);
			int gold = stored.GP;
			StartStage(session);
			Program.Tap(BattleT9Controller.treasures[0].gameObject);
			Assert.True(PlayerLoop.RunUntil(() => Player.GetPlayer().GP == gold + 30, 10f));
			Battle battle = Player.GetPlayer().currentBattle;
			battle.secret = "forged";
			bool finished = false;
			battle.Finish(true, () => finished = true);
			Assert.True(PlayerLoop.RunUntil(() => finished, 5f));
			Assert.Equal(new[] { gold, 0 }, new[] { stored.GP, stored.GetStageCrystal("w1s1") });
		}
	}
}

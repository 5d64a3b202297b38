// The stages of the game data played in order from the world map: each starts its battle and is cleared by its
// boss's death, which opens the next, through to the ending; the sapphire shard of w1s2's chest on hard.
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class StageTests : SessionTests
	{
		// The boss sinks at once (the test's shortcut: sailing to each boss and fighting it would take minutes); its
		// death clears the stage, and the clear's OK finishes the battle.
		static void SinkTheBoss()
		{
			BattleT9Controller.monsters.Single(m => m.isBoss).Die();
			BattleTests.ClickClearOK(10f);
		}

		static void BackOnTheMap()
		{
			Assert.True(PlayerLoop.RunUntil(() => Application.loadedLevelName == "WorldMap", 5f));
			PlayerLoop.Run(1f);
		}

		[Fact]
		public void EveryStageIsClearedInOrderThroughToTheEnding()
		{
			Player stored = session.Server.StoredPlayer(Session.Captain);
			session.Login();
			WorldMapTests.OpenMap();
			string stage = "w1s1";
			for (; !GameData.CheckFinalStage(stage); stage = GameData.GetNextStageID(stage))
			{
				BattleTests.Start(stage, "Normal");
				SinkTheBoss();
				BackOnTheMap();
			}

			// w1s2 on hard, opened by its clear on normal: the fleet sails to the chest (a second tap when near, as the
			// fleet stops short of a far point) and the shard found there is the player's with the clear.
			BattleTests.Start("w1s2", "Hard");
			StageTreasure chest = BattleT9Controller.treasures[0];
			Program.Tap(chest.gameObject);
			Assert.True(PlayerLoop.RunUntil(() => Vector3.Distance(BattleT9Controller.ships[0].transform.position, chest.transform.position) < 8f, 15f));
			Program.Tap(chest.gameObject);
			Assert.True(PlayerLoop.RunUntil(() => Player.GetPlayer().currentBattle.GetItems().Contains("sapphire_shard"), 10f));
			SinkTheBoss();
			BackOnTheMap();
			Assert.Equal(1, stored.CountItem("sapphire_shard"));

			// The last stage's first clear plays the ending (whose reward in the town BattleActionTests follows).
			BattleTests.Start(stage, "Normal");
			SinkTheBoss();
			Assert.True(PlayerLoop.RunUntil(() => GameObject.Find("UI Camera/Ending(Clone)") != null, 5f));
		}
	}
}

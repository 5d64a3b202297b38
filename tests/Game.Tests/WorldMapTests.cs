// The world map: its stage panels and locks, stage select, the supporter panel, the energy refill, the start of a
// stage, and the buttons back to the town.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class WorldMapTests : SessionTests
	{
		/// <summary>
		/// The map's UI root in the WorldMap scene, written "UICamera" without the space that the
		/// town's "UI Camera" has.
		/// </summary>
		const string Map = "UICamera/WorldmapController/";
		/// <summary>
		/// The holder of the stage objects, whose children are named by stage id.
		/// </summary>
		const string Stages = Map + "ScrollView/Worldmap/WorldmapObject";

		/// <summary>
		/// Loads the map from the town's toolbar, waiting up to 3 s for the WorldMap scene and then
		/// 1 s more for its panels; StageTests uses it as well.
		/// </summary>
		internal static void OpenMap()
		{
			UICamera.Click(GameObject.Find("UI Camera/BottomToolBar/BtnWorldMap"));
			Assert.True(PlayerLoop.RunUntil(() => Application.loadedLevelName == "WorldMap", 3f));
			PlayerLoop.Run(1f);
		}

		// Taps the stage on the map, then that level.
		internal static void Select(string stage, string level = "Easy")
		{
			Program.Tap(GameObject.Find(Stages + "/" + stage));
			PlayerLoop.Run(0.5f);
			// The level dialog's buttons are named Easy, Normal or Hard.
			UICamera.Click(GameObject.Find(Map + "StageLevelDialog/" + level));
			PlayerLoop.Run(0.5f);
		}

		[Fact]
		public void AnOpenStageStartsWithTheGoldSupporter()
		{
			Player stored = session.Server.StoredPlayer(Session.Captain);
			stored.SetStageCrystal("w1s1", 1);
			// One crystal in each of the two stages makes the count show 2.
			stored.SetStageCrystal("w1s2", 1);
			int energy = stored.Energy, gold = stored.GP;
			session.Login();
			OpenMap();
			Transform map = GameObject.Find(Stages).transform;
			// Only these two stages show a Stone child, listed in the map's child order.
			Assert.Equal(new[] { "w1s1", "w1s2" }, map.Cast<Transform>().Where(t => t.Find("Stone") != null).Select(t => t.name));
			Assert.Equal("2/32", GameObject.Find(Map + "MenuPanel/Lightstone/LightstoneCount").GetComponent<UILabel>().text);
			// w2s1 needs 3 crystals: its lock shows them.
			Transform locked = map.Cast<Transform>().Single(t => t.localPosition == GameData.GetStagePosition("w2s1"));
			Assert.Equal("3", locked.Find("Number").GetComponent<UILabel>().text);

			Select("w1s1");
			// LbEN shows the stage's energy cost of 3, which the energy - 3 check below confirms.
			Assert.Equal("3", GameObject.Find(Map + "SupporterPanel/LbEN").GetComponent<UILabel>().text);
			// Picking supporter_002 costs 300 gold at the start, as the gold - 300 check below
			// shows.
			UICamera.Click(GameObject.Find(Map + "SupporterPanel/List/supporter_002"));
			UICamera.Click(GameObject.Find(Map + "SupporterPanel/OK"));
			Assert.True(PlayerLoop.RunUntil(() => Application.loadedLevelName == "BattleT9-3", 5f));

			Player player = Player.GetPlayer();
			Assert.Equal(new[] { energy - 3, gold - 300 }, new[] { player.Energy, player.GP });
			Assert.Equal(new[] { energy - 3, gold - 300 }, new[] { stored.Energy, stored.GP });
			// The supporter fills fleet slot 3 with ship id -1, and GetShip(-1) gives ship_s01.
			Assert.Equal(-1, player.Fleet()[3]);
			Assert.Equal("ship_s01", Player.GetShip(-1).GetShipDataID());
			// The battle's stage id joins the stage and the level in lower case, giving
			// "w1s1_easy".
			Assert.Equal("w1s1_easy", player.currentBattle.stageID);
			Assert.NotEmpty(player.currentBattle.secret);
		}

		[Fact]
		public void TheTenthFriendInTheSupporterListJoinsTheStage()
		{
			// Seeds ten friends for the captain; the tenth one's ships are read below as
			// "friend10".
			FriendTests.Ten(session, Session.Captain, "friend", false, true);
			session.Login();
			OpenMap();
			Select("w1s1");
			// The two paid supporters, then the ten friends, whose rows have no name.
			Assert.Equal(12, GameObject.Find(Map + "SupporterPanel/List").transform.childCount);
			// "#10" picks the tenth of the rows that share a name, so it skips the two paid
			// supporters' rows.
			Program.Run("click " + Map + "SupporterPanel/List/#10");
			UICamera.Click(GameObject.Find(Map + "SupporterPanel/OK"));
			Assert.True(PlayerLoop.RunUntil(() => Application.loadedLevelName == "BattleT9-3", 5f));
			Assert.Equal(-1, Player.GetPlayer().Fleet()[3]);
			// The joined ship is the first stored ship of the tenth friend.
			Assert.Equal(session.Server.StoredShips("friend10")[0].GetShipDataID(), Player.GetShip(-1).GetShipDataID());
		}

		[Fact]
		public void ShortEnergyIsBoughtALockedStageShowsItsLockAndTheButtonsLeaveTheMap()
		{
			Player stored = session.Server.StoredPlayer(Session.Captain);
			stored.SetStageCrystal("w1s1", 3);
			// With 3 crystals from w1s1 and only 1 energy, the w1s1 start below falls 2 short of
			// its cost of 3.
			stored.Energy = 1;
			int stars = stored.MC;
			session.Login();
			OpenMap();
			// w2s1 has its crystals but w1s2 is not cleared; w2s2 has neither.
			foreach (string[] stage in new[] { new[] { "w2s1", "0" }, new[] { "w2s2", "4" } })
			{
				Program.Tap(GameObject.Find(Stages + "/" + stage[0]));
				Transform lockPopup = GameObject.Find(Stages + "/LockPopup(Clone)").transform;
				// Each tap places the lock popup at the tapped stage's position from the game
				// data.
				Assert.Equal(GameData.GetStagePosition(stage[0]), lockPopup.localPosition);
				Assert.Equal(stage[1], lockPopup.Find("Number").GetComponent<UILabel>().text);
			}

			Select("w1s1");
			UICamera.Click(GameObject.Find(Map + "SupporterPanel/OK"));
			PlayerLoop.Run(0.5f);
			Assert.Equal(L.Popup(new[] { "energy", "lack" }), GameObject.Find(Map + "NotifyPopup(Clone)/Contents").GetComponent<UILabel>().text);
			UICamera.Click(GameObject.Find(Map + "NotifyPopup(Clone)/YES"));
			PlayerLoop.Run(1f);
			Player player = Player.GetPlayer();
			// YES refills energy to the maximum for 5 stars, both in the client and at the server.
			Assert.Equal(new[] { player.MaxEnergy, stars - 5 }, new[] { player.Energy, player.MC });
			Assert.Equal(new[] { player.MaxEnergy, stars - 5 }, new[] { stored.Energy, stored.MC });

			UICamera.Click(GameObject.Find(Map + "BackButton"));
			Assert.True(PlayerLoop.RunUntil(() => Application.loadedLevelName == "MainForNGUI", 3f));
			PlayerLoop.Run(1f);
			OpenMap();
			// The gacha button also returns to the town, but there it sets the GACHA state and
			// moves the camera to its fixed gacha view.
			UICamera.Click(GameObject.Find(Map + "GachaButton"));
			Assert.True(PlayerLoop.RunUntil(() => Application.loadedLevelName == "MainForNGUI", 3f));
			PlayerLoop.Run(1f);
			Assert.Equal(GameState.GACHA, GameData.state);
			Assert.Equal(new Vector3(3f, 2f, 8f), Camera.main.transform.position);
		}
	}
}

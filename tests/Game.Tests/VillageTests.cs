// A friend's village from the friend panel's BtnVisit: the friend's name, level and regions, a flower planted on the
// friend's tree, once a day.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class VillageTests : SessionTests
	{
		/// <summary>
		/// The friend's login name, which the village shows as its LbName.
		/// </summary>
		const string Other = "other@players.example";
		public VillageTests()
		{
			// This runs in the constructor, so it is set before every test in this class.
			GameConfig.loadingFriend = false;
		}

		// Friends both ways, before the login.
		Player Befriend()
		{
			Player me = session.Server.StoredPlayer(Session.Captain), friend = session.Server.StoredPlayer(Other);
			// Both directions are stored as accepted, and this friend is the first row that Visit
			// clicks in the friend list.
			session.Server.StoredRelations().AddRange(new[]
			{
				new FriendRelation { leftPlayerID = me.ID, rightPlayerID = friend.ID, accepted = true },
				new FriendRelation { leftPlayerID = friend.ID, rightPlayerID = me.ID, accepted = true },
			});
			return friend;
		}

		static void Visit()
		{
			Assert.True(UICamera.Click(GameObject.Find("UI Camera/BottomToolBar/BtnFriend")));
			PlayerLoop.Run(2f);
			// Clicks BtnVisit on the first row of Window1's grid.
			Assert.True(UICamera.Click(GameObject.Find("UI Camera/FriendMain/Window1/Grid").transform.GetChild(0).Find("BtnVisit").gameObject));
		}

		static string Label(string name)
		{
			// Reads the text of a label under the village's UI, by its name.
			return GameObject.Find("UI Camera/Village/" + name).GetComponent<UILabel>().text;
		}

		[Fact]
		public void VisitShowsTheFriendAndPlantsOneFlowerOnceADay()
		{
			Player friend = Befriend();
			friend.LEVEL = 4;
			friend.AddUnlockRegion("w1");
			friend.AddUnlockRegion("w2");
			Player stored = session.Server.StoredPlayer(Session.Captain);
			session.Login();
			int sp = Player.GetPlayer().SP;
			Visit();
			Assert.True(PlayerLoop.RunUntil(() => Application.loadedLevelName == "FriendVillage", 3f));
			PlayerLoop.Run(1f);
			Assert.Equal(Other, Label("LbName"));
			Assert.Equal("4", Label("LbLevel"));
			// The region rows are in the order the regions were unlocked.
			Assert.Equal(new[] { "w1", "w2" }, GameObject.Find("UI Camera/Village/Regions/Grid").transform.Cast<Transform>().Select(t => t.name));

			// Two taps on the tree leave exactly one stored flower, as Single checks.
			Program.Tap(GameObject.Find("SocialTree"));
			Program.Tap(GameObject.Find("SocialTree"));
			PlayerLoop.Run(1f);
			SocialFlower flower = session.Server.StoredFlowers().Single();
			// The visitor is the left player and the friend whose tree it is is the right one.
			Assert.Equal(new[] { stored.ID, friend.ID }, new[] { flower.leftPlayerID, flower.rightPlayerID });
			// Where the tap hit the tree's front, half a unit before it, relative to SocialTree/Tree.
			Assert.Equal(-2f, flower.z, 3);
			Assert.Equal(sp + 1, Player.GetPlayer().SP);
			Assert.Equal(sp + 1, stored.SP);
			Assert.Equal((sp + 1).ToString(), Label("LbSP"));

			Assert.True(UICamera.Click(GameObject.Find("UI Camera/Village/BtnBack")));
			Assert.True(PlayerLoop.RunUntil(() => Application.loadedLevelName == "MainForNGUI", 3f));
			PlayerLoop.Run(1f);
			// A second visit on the same day leaves the player in the town, which is still the
			// loaded scene 2 s later.
			Visit();
			PlayerLoop.Run(2f);
			Assert.Equal("MainForNGUI", Application.loadedLevelName);
		}
	}
}

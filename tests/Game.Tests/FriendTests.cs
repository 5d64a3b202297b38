// The friend panel from the town's BtnFriend: a request from a level recommendation accepted by the other player,
// a request declined and a friend removed, the platform friends on a device, and each list's tenth row in reach.
using System;
using System.Collections.Generic;
using System.Linq;
using Jalsato;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Not a SessionTests: each test builds its own Session, because some must first set the
	/// platform to Android and log out the authorizer.
	/// </summary>
	public class FriendTests : IDisposable
	{
		const string Other = "other@players.example";
		/// <summary>
		/// Assigned by each test, since the session cannot be built in the constructor; Dispose
		/// expects it to be set.
		/// </summary>
		Session session;

		public FriendTests()
		{
			// The friend lists load once a game: each test is a new game.
			GameConfig.loadingFriend = false;
		}

		public void Dispose()
		{
			session.Dispose();
			// Set back to LinuxPlayer after the tests that switch to Android.
			Application.platform = RuntimePlatform.LinuxPlayer;
			// The local user outlives the test, so the platform friends added here are removed.
			Platform.GetLocalUser().platformFriends.Clear();
		}

		/// <summary>
		/// Tabs by their captions: 1 Friends, 2 Requests, 3 Recommended, 4 Platform Friends. Two
		/// seconds let the panel load before the tab is clicked.
		/// </summary>
		static void Open(int tab)
		{
			Assert.True(UICamera.Click(GameObject.Find("UI Camera/BottomToolBar/BtnFriend")));
			PlayerLoop.Run(2f);
			Assert.True(UICamera.Click(GameObject.Find("UI Camera/FriendMain/Tab" + tab)));
		}

		static List<Transform> Slots(int tab)
		{
			// One frame lets the grid rebuild after a click before its rows are read.
			PlayerLoop.Frame();
			return GameObject.Find("UI Camera/FriendMain/Window" + tab + "/Grid").transform.Cast<Transform>().ToList();
		}

		static string Name(Transform slot)
		{
			return slot.Find("LbName").GetComponent<UILabel>().text;
		}

		// The slot's button, then YES on the question it asks, and the server's answer.
		static void Press(Transform slot, string button)
		{
			// Each click is asserted, so a button outside the touch area fails the test instead of
			// passing silently.
			Assert.True(UICamera.Click(slot.Find(button).gameObject));
			PlayerLoop.Run(0.5f);
			Assert.True(UICamera.Click(GameObject.Find("UI Camera/NotifyPopup/YES")));
			PlayerLoop.Run(1f);
		}

		static string Count()
		{
			return GameObject.Find("UI Camera/FriendMain/Count").GetComponent<UILabel>().text;
		}

		// Ten players NAME1 … NAME10, each with no relation to the player, a request to the player, or friends both ways.
		internal static void Ten(Session session, string player, string name, bool request, bool friends)
		{
			long me = session.Server.StoredPlayer(player).ID;
			for (int i = 1; i <= 10; i++)
			{
				// StoredPlayer creates the accounts by name: with name friend, the tenth is
				// friend10.
				long other = session.Server.StoredPlayer(name + i).ID;
				// A request is one unaccepted row from the other player to this one; friends adds
				// the reverse row as well, both accepted, so ten friends make 20 rows.
				if (request || friends)
					session.Server.StoredRelations().Add(new FriendRelation { leftPlayerID = other, rightPlayerID = me, accepted = friends });
				if (friends)
					session.Server.StoredRelations().Add(new FriendRelation { leftPlayerID = me, rightPlayerID = other, accepted = true });
			}
		}

		List<FriendRelation> Relations(string left, string right)
		{
			long from = session.Server.StoredPlayer(left).ID, to = session.Server.StoredPlayer(right).ID;
			// Direction matters: left is the player who asked and right the one asked.
			return session.Server.StoredRelations().Where(r => r.leftPlayerID == from && r.rightPlayerID == to).ToList();
		}

		[Fact]
		public void RecommendedPlayerGetsTheRequestAndAcceptsIt()
		{
			session = new Session();
			// Creating the account is what makes it the only recommendation.
			session.Server.StoredPlayer(Other);
			session.Login();
			Open(3);
			Transform recommended = Slots(3).Single();
			Assert.Equal(Other, Name(recommended));
			Press(recommended, "BtnInvite");
			Assert.Empty(Slots(3));
			// Inviting stores one unaccepted row from the captain to Other.
			Assert.False(Relations(Session.Captain, Other).Single().accepted);

			// The other player, on another device.
			GameConfig.loadingFriend = false;
			// The second login is a new game for another account.
			LoginManager.Logout();
			Application.LoadLevel("Intro");
			session.Login(Other);
			Open(2);
			Transform request = Slots(2).Single();
			Assert.Equal(Session.Captain, Name(request));
			Press(request, "BtnAccep");
			Assert.Empty(Slots(2));
			// Accepting marks the request accepted and adds the reverse relation, so both
			// directions hold one accepted row.
			Assert.True(Relations(Session.Captain, Other).Single().accepted);
			Assert.True(Relations(Other, Session.Captain).Single().accepted);

			Assert.True(UICamera.Click(GameObject.Find("UI Camera/FriendMain/Tab1")));
			Assert.Equal(Session.Captain, Name(Slots(1).Single()));
			Assert.Equal("(1 / 10)", Count());
			// The tabs' captions, and the open tab's as the screen's title.
			Assert.Equal(new[] { "Friends", "Requests", "Recommended", "Platform Friends", "Friends" },
				new[] { "Tab1/Label", "Tab2/Label", "Tab3/Label", "Tab4/Label", "SubTitle" }.Select(l => GameObject.Find("UI Camera/FriendMain/" + l).GetComponent<UILabel>().text));
		}

		[Fact]
		public void RequestIsDeclinedAndFriendRemoved()
		{
			session = new Session();
			long captain = session.Server.StoredPlayer(Session.Captain).ID;
			long asking = session.Server.StoredPlayer("asking@players.example").ID, friend = session.Server.StoredPlayer(Other).ID;
			// A pending request from the asking player, and a friendship with Other in both
			// directions.
			session.Server.StoredRelations().AddRange(new[]
			{
				new FriendRelation { leftPlayerID = asking, rightPlayerID = captain },
				new FriendRelation { leftPlayerID = friend, rightPlayerID = captain, accepted = true },
				new FriendRelation { leftPlayerID = captain, rightPlayerID = friend, accepted = true },
			});
			session.Login();
			Open(2);
			Press(Slots(2).Single(), "BtnRejection");
			Assert.Empty(Slots(2));

			Assert.True(UICamera.Click(GameObject.Find("UI Camera/FriendMain/Tab1")));
			Transform slot = Slots(1).Single();
			Assert.Equal(Other, Name(slot));
			Assert.Equal("(1 / 10)", Count());
			Press(slot, "BtnDelete");
			Assert.Empty(Slots(1));
			Assert.Equal("(0 / 10)", Count());
			// Rejecting deletes the request row, and deleting the friend removes both friendship
			// rows, so no row is left.
			Assert.Empty(session.Server.StoredRelations());
		}

		[Fact]
		public void PlatformFriendsOnADeviceAreAskedInTheGameOrInvitedToIt()
		{
			// Switched to Android before the session is built, so the login runs as it would on a
			// device.
			Application.platform = RuntimePlatform.Android;
			Authorizer.DirectLogout(null, null);
			session = new Session();
			session.Server.StoredPlayer(Other);
			Platform.GetLocalUser().platformFriends.AddRange(new[] { new Jalsato.User(Other, "Other"), new Jalsato.User("sailor", "Sailor") });
			// No session.Login here: the login runs by itself up to the town.
			Assert.True(PlayerLoop.RunUntil(() => Application.loadedLevelName == "MainForNGUI", 10f));
			PlayerLoop.Run(1f);
			Open(4);
			List<Transform> slots = Slots(4);
			Assert.Equal(new[] { Other, "Sailor" }, slots.Select(Name));
			// Only Other has an account, so only Other's row shows the in-game invite; Sailor's
			// row is left with the invite into the game.
			Assert.True(slots[0].Find("BtnInvite").gameObject.activeSelf);
			Assert.False(slots[1].Find("BtnInvite").gameObject.activeSelf);

			Assert.True(UICamera.Click(slots[1].Find("BtnInviteFriend").gameObject));
			PlayerLoop.Run(1f);
			Assert.Contains("sailor", InviteDialog.Invited);
			// After Sailor is invited into the game, the one row left is Other's, whose in-game
			// request then empties the list.
			Press(Slots(4).Single(), "BtnInvite");
			Assert.Empty(Slots(4));
			Assert.False(Relations(Platform.GetLocalUser().id, Other).Single().accepted);
		}

		[Fact]
		public void EachListsTenthRowTakesItsButtonsTouches()
		{
			Application.platform = RuntimePlatform.Android;
			Authorizer.DirectLogout(null, null);
			session = new Session();
			string me = Platform.GetLocalUser().id;
			// Ten friends add 20 rows and ten requests add 10; the ten unrelated players add none,
			// making the 30 rows counted below.
			Ten(session, me, "friend", false, true);
			Ten(session, me, "asking", true, false);
			Ten(session, me, "player", false, false);
			Platform.GetLocalUser().platformFriends.AddRange(Enumerable.Range(1, 10).Select(i => new Jalsato.User("sailor" + i, "Sailor" + i)));
			Assert.True(PlayerLoop.RunUntil(() => Application.loadedLevelName == "MainForNGUI", 10f));
			PlayerLoop.Run(1f);
			Open(2);
			// Each question the tenth row's button asks is answered No.
			foreach (string[] button in new[] { new[] { "2", "BtnAccep" }, new[] { "2", "BtnRejection" }, new[] { "3", "BtnInvite" }, new[] { "1", "BtnDelete" } })
			{
				// Row 9 is the tenth in each list; answering NO leaves every relation in place.
				Assert.True(UICamera.Click(GameObject.Find("UI Camera/FriendMain/Tab" + button[0])));
				Assert.True(UICamera.Click(Slots(int.Parse(button[0]))[9].Find(button[1]).gameObject));
				PlayerLoop.Run(0.5f);
				Assert.True(UICamera.Click(GameObject.Find("UI Camera/NotifyPopup/NO")));
				PlayerLoop.Run(0.5f);
			}
			// Still 30 rows, so none of the refused questions added or removed a relation.
			Assert.Equal(30, session.Server.StoredRelations().Count);
			Assert.True(UICamera.Click(GameObject.Find("UI Camera/FriendMain/Tab4")));
			Assert.True(UICamera.Click(Slots(4)[9].Find("BtnInviteFriend").gameObject));
			PlayerLoop.Run(1f);
			Assert.Contains("sailor10", InviteDialog.Invited);

			Assert.True(UICamera.Click(GameObject.Find("UI Camera/FriendMain/Tab1")));
			Assert.True(UICamera.Click(Slots(1)[9].Find("BtnVisit").gameObject));
			Assert.True(PlayerLoop.RunUntil(() => Application.loadedLevelName == "FriendVillage", 3f));
			PlayerLoop.Run(1f);
			// The grid keeps the server's order, so the tenth friend's village is friend10's.
			Assert.Equal("friend10", GameObject.Find("UI Camera/Village/LbName").GetComponent<UILabel>().text);
		}
	}
}

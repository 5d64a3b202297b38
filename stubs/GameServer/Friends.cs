// Stand-in for the game server's FriendRelationService: friendships and requests between the stored players.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public partial class Server
	{
		// One entry a direction: the left player asked the right one; a friendship is accepted both ways.
		// Its time is the left player's last visit to the right one (0: none yet).
		readonly List<FriendRelation> relations = new List<FriendRelation>();

		// The friendships and requests the server holds (change them before a login to set up a case).
		public List<FriendRelation> StoredRelations()
		{
			return relations;
		}

		// The relation as the game reads it: with the other player's level, name, platform id and flagship.
		static FriendRelation View(FriendRelation relation, Account other)
		{
			return new FriendRelation
			{
				id = relation.id, leftPlayerID = relation.leftPlayerID, rightPlayerID = relation.rightPlayerID,
				time = relation.time, sweepTime = relation.sweepTime, accepted = relation.accepted,
				playerLevel = other.Player.LEVEL, playerName = other.Player.Name, gid = other.Player.GetGID(),
				shipProperty = other.Ships.Find(s => s.ID == other.Player.Fleet()[0]),
			};
		}

		Account Find(long playerID)
		{
			return players.Values.FirstOrDefault(p => p.Player.ID == playerID);
		}

		FriendRelation Relation(long left, long right, bool accepted)
		{
			return relations.Find(r => r.leftPlayerID == left && r.rightPlayerID == right && r.accepted == accepted);
		}

		// The friends, as the right player of each friendship.
		object FriendsOf(Account account, Call call)
		{
			return relations.Where(r => r.accepted && r.leftPlayerID == account.Player.ID)
				.Select(r => View(r, Find(r.rightPlayerID))).ToList();
		}

		// The requests to the player, as the left player of each.
		object RequestsOf(Account account, Call call)
		{
			return relations.Where(r => !r.accepted && r.rightPlayerID == account.Player.ID)
				.Select(r => View(r, Find(r.leftPlayerID))).ToList();
		}

		// Players within five levels who are neither friends nor asked either way, each as the left player.
		object RecommendFriend(Account account, Call call)
		{
			long me = account.Player.ID;
			return players.Values.Where(p => p != account && Math.Abs(p.Player.LEVEL - account.Player.LEVEL) <= 5
				&& !relations.Any(r => r.leftPlayerID == p.Player.ID && r.rightPlayerID == me || r.leftPlayerID == me && r.rightPlayerID == p.Player.ID))
				.Select(p => View(new FriendRelation { leftPlayerID = p.Player.ID, rightPlayerID = me }, p)).ToList();
		}

		// The players among these platform ids, each as the left player with its platform id.
		object GamerCheck(Account account, Call call)
		{
			List<string> gids = call.Arg<List<string>>(0);
			return players.Where(p => p.Value != account && gids.Contains(p.Key))
				.Select(p => View(new FriendRelation { leftPlayerID = p.Value.Player.ID, rightPlayerID = account.Player.ID }, p.Value)).ToList();
		}

		object IDTransform(Account account, Call call)
		{
			List<string> gids = call.Arg<List<string>>(0);
			return players.Where(p => gids.Contains(p.Key)).Select(p => p.Value.Player.ID).ToList();
		}

		// A request to another player with whom there is no relation yet.
		object RequestFriend(Account account, Call call)
		{
			long me = account.Player.ID, target = call.Arg<long>(1);
			if (target == me || Find(target) == null || relations.Any(r => r.leftPlayerID == me && r.rightPlayerID == target || r.leftPlayerID == target && r.rightPlayerID == me))
				return false;
			relations.Add(new FriendRelation { id = ++lastID, leftPlayerID = me, rightPlayerID = target });
			return true;
		}

		// Accepts the request of the requester: friends both ways.
		object MakeFriend(Account account, Call call)
		{
			long me = account.Player.ID, requester = call.Arg<long>(1);
			FriendRelation request = Relation(requester, me, false);
			if (request == null)
				return false;
			request.accepted = true;
			relations.Add(new FriendRelation { id = ++lastID, leftPlayerID = me, rightPlayerID = requester, accepted = true });
			return true;
		}

		// Declines the request of the requester (the first argument) to the player.
		object DeleteRequest(Account account, Call call)
		{
			return relations.Remove(Relation(call.Arg<long>(0), account.Player.ID, false));
		}

		object DeleteFriend(Account account, Call call)
		{
			long me = account.Player.ID, friend = call.Arg<long>(1);
			return relations.RemoveAll(r => r.accepted && (r.leftPlayerID == me && r.rightPlayerID == friend || r.leftPlayerID == friend && r.rightPlayerID == me)) > 0;
		}
	}
}

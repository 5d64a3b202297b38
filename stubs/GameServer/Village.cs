// Stand-in for the game server's friend villages: VisitFriendService and the flowers of FriendRelationService.
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public partial class Server
	{
		const long Day = 86400;

		// Flowers that visitors (left) planted on their friends' trees (right), at a point relative to the tree.
		readonly List<SocialFlower> flowers = new List<SocialFlower>();

		public List<SocialFlower> StoredFlowers()
		{
			return flowers;
		}

		object FindPlayer(Account account, Call call)
		{
			Account friend = Find(call.Arg<long>(0));
			return friend != null ? friend.Player : (object)Error("unknown player");
		}

		// A friend's visit, once a day: a flower on the friend's tree and the reward SP for the visitor.
		object VisitFriend(Account account, Call call)
		{
			long me = account.Player.ID, friend = call.Arg<long>(1), now = GalreviaTime.GetTime();
			FriendRelation relation = Relation(me, friend, true);
			if (relation == null || relation.time > now - Day)
				return false;
			relation.time = now;
			flowers.Add(new SocialFlower
			{
				id = ++lastID, leftPlayerID = me, rightPlayerID = friend, time = now,
				x = call.Arg<float>(2), y = call.Arg<float>(3), z = call.Arg<float>(4),
			});
			account.Player.AddSP(GameData.GetRewardSP());
			return true;
		}
	}
}

// Stand-in for the game server's social trees: VisitFriendService, the flowers of FriendRelationService and the
// fruits of PlayerService.
using System;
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

		// The flowers that friends planted on the player's tree.
		object FlowersOf(Account account, Call call)
		{
			return flowers.Where(f => f.rightPlayerID == account.Player.ID).ToList();
		}

		// A flower taken off the player's tree gives the reward SP.
		object TakeOffFlower(Account account, Call call)
		{
			if (flowers.RemoveAll(f => f.id == call.Arg<long>(0) && f.rightPlayerID == account.Player.ID) == 0)
				return false;
			account.Player.AddSP(GameData.GetRewardSP());
			return true;
		}

		// New fruits on the social tree, each timed from now, as the game adds them locally.
		object CreateSocialFruit(Account account, Call call)
		{
			List<List<long>> fruits = Fields.Get<List<List<long>>>(account.Player, "socialFruits");
			for (int i = call.Arg<int>(0); i > 0; i--)
				fruits.Add(new List<long> { 0, GalreviaTime.GetTime() });
			return true;
		}

		// The fruit of that slot, grown to a grade, pays the gold of its grade and a new one is planted.
		object HarvestSocialFruit(Account account, Call call)
		{
			List<List<long>> fruits = Fields.Get<List<List<long>>>(account.Player, "socialFruits");
			int slot = call.Arg<int>(0);
			SocialFruitData fruit = slot >= 0 && slot < fruits.Count ? FruitData(account.Player, fruits[slot][1]) : null;
			if (fruit == null)
				return false;
			account.Player.GP += fruit.rewardGold;
			fruits[slot] = new List<long> { 0, GalreviaTime.GetTime() };
			return true;
		}

		// As GameData.GetSocialFruitGrade for this player's tree: the first grade whose maxTime the fruit's age is below,
		// the last grade left out (past all, the one before it), at most the tree's fruitMaxGrade.
		SocialFruitData FruitData(Player player, long planted)
		{
			long age = GalreviaTime.GetTime() - planted;
			List<SocialFruitData> grades = Fields.Get<Dictionary<int, SocialFruitData>>(data, "socialFruitDatas").Values.OrderBy(f => f.grade).ToList();
			SocialFruitData fruit = grades.Take(grades.Count - 1).FirstOrDefault(f => age < f.maxTime) ?? grades[grades.Count - 2];
			int max = GameData.GetSocialTreeData(GameData.GetSocialTreeGrade(player.AccumulateSP)).fruitMaxGrade;
			return GameData.GetSocialFruitData(Math.Min(fruit.grade, max));
		}
	}
}

// Stand-in for the game server's palace quests: the player's unlocked regions, fixed quests handed in for their
// required items, and random quests handed in with four jewels.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public partial class Server
	{
		readonly Random questDice = new Random();

		// As Player.AddUnlockRegion: a region new to the player starts on its first quest.
		object AddUnlockRegionIDs(Account account, Call call)
		{
			foreach (string region in call.Arg<List<string>>(0))
				account.Player.AddUnlockRegion(region);
			return true;
		}

		// The region's current fixed quest, when the player holds its items: they are taken, the rewards given, a
		// guardian piece added (up to the region's quest count) and the next quest set; after the region's last
		// quest the next region is unlocked.
		object CompleteQuest(Account account, Call call)
		{
			Player player = account.Player;
			string region = call.Arg<string>(0);
			QuestData quest = GameData.GetQuestData(player.GetCurrentQuestID(region));
			if (quest == null || quest.random || quest.GetRequirementItems().Any(r => player.CountItem(r.id) < r.number))
				return false;
			foreach (RequiermentItem item in quest.GetRequirementItems())
				player.DeleteItem(item.id, item.number);
			Reward(player, quest);
			player.SetRegionGuardianStone(region, Math.Min(player.GetRegionGuardianStone(region) + 1, GameData.GetQuestCount(region)));
			if (GameData.GetQuestData(quest.unlockQuestID) == null)
				player.AddUnlockRegion(GameData.GetNextRegionID(region));
			else
			{
				player.AddClearedQuestID(quest.id);
				player.AddCurrentQuest(region, quest.unlockQuestID);
			}
			return true;
		}

		// A random quest of a region whose guardian stone is whole; otherwise the current quest stays.
		object GetRandomQuest(Account account, Call call)
		{
			string region = call.Arg<string>(0);
			if (account.Player.GetRegionGuardianStone(region) < GameData.GetQuestCount(region))
				return account.Player.GetCurrentQuestID(region);
			return NextRandomQuest(account.Player, region);
		}

		// The current random quest handed in with four jewels the player holds, each of its slot's kind or rank:
		// they are taken, the rewards given and the next random quest answered. Otherwise the current quest stays.
		object CompleteRandomQuest(Account account, Call call)
		{
			Player player = account.Player;
			string region = call.Arg<string>(0);
			List<string> jewels = call.Arg<List<string>>(1);
			QuestData quest = GameData.GetQuestData(player.GetCurrentQuestID(region));
			List<RequiermentItem> slots = quest != null && quest.random ? quest.GetRequirementItems() : new List<RequiermentItem>();
			if (slots.Count != 4 || jewels.Count != 4 || !jewels.Select((jewel, i) => Fits(jewel, slots[i].id)).All(fits => fits)
				|| jewels.GroupBy(j => j).Any(g => player.CountItem(g.Key) < g.Count()))
				return player.GetCurrentQuestID(region);
			foreach (string jewel in jewels)
				player.DeleteItem(jewel, 1);
			Reward(player, quest);
			player.AddClearedQuestID(quest.id);
			return NextRandomQuest(player, region);
		}

		// As FreeQuestController's check: a slot asks for a jewel kind, or else a rank.
		bool Fits(string jewel, string slot)
		{
			ItemData item;
			if (!items.TryGetValue(jewel, out item) || item.type != "jewel")
				return false;
			return GameData.GetRequiermentType(slot) == "kind" ? item.jewelType == slot : GameData.ConvertJewelRankToString(item.jewelRank) == slot;
		}

		void Reward(Player player, QuestData quest)
		{
			player.GP += quest.rewardGold;
			AddXp(player, quest.rewardXP);
			if (!string.IsNullOrEmpty(quest.rewardItemID) && quest.rewardItemID != "Empty")
				player.AddItem(quest.rewardItemID, 1);
		}

		// Another of the region's random quests than the current one, where there is one, made current.
		string NextRandomQuest(Player player, string region)
		{
			string current = player.GetCurrentQuestID(region);
			List<string> quests = Fields.Get<Dictionary<string, QuestData>>(data, "questDatas").Values
				.Where(q => q.random && q.regionID == region).Select(q => q.id).ToList();
			if (quests.Count > 1)
				quests.Remove(current);
			if (quests.Count == 0)
				return current;
			string next = quests[questDice.Next(quests.Count)];
			player.AddCurrentQuest(region, next);
			return next;
		}
	}
}

// Stand-in for the game server's inventory calls: a bought bag, and the check of what the client changed in its
// inventory (moves, merges and sales) before the server keeps it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public partial class Server
	{
		// One more bag, up to the most bags, for the gold price of the next bag.
		object AddBag(Account account, Call call)
		{
			Player player = account.Player;
			int price = GameData.GetBagPrice(player.nBags + 1);
			if (player.nBags >= Fields.Get<int>(data, "maxBag") || player.GP < price)
				return false;
			player.GP -= price;
			player.nBags++;
			return true;
		}

		// The client's inventory and gold, kept when no item's count grew and the gold is at most the stored gold
		// plus the sale price of the items that went.
		object CheckInventoryChange(Account account, Call call)
		{
			Player player = account.Player;
			List<string> slots = call.Arg<List<string>>(0);
			List<int> counts = call.Arg<List<int>>(1);
			int gold = call.Arg<int>(2);
			Dictionary<string, int> before = Totals(player.InventoryItemData(), player.InventoryCount());
			Dictionary<string, int> after = Totals(slots, counts);
			int ratio = Fields.Get<Dictionary<string, int>>(data, "priceTable")["saleratio"];
			int sold = 0;
			foreach (KeyValuePair<string, int> item in before)
			{
				int left;
				after.TryGetValue(item.Key, out left);
				sold += (int)((item.Value - left) * items[item.Key].val * ratio / 100f + 0.5f);
			}
			if (after.Any(item => !before.ContainsKey(item.Key) || item.Value > before[item.Key]) || gold > player.GP + sold)
				return false;
			Fields.Set(player, "inventoryItemData", slots);
			Fields.Set(player, "inventoryCount", counts);
			player.GP = gold;
			return true;
		}

		static Dictionary<string, int> Totals(List<string> slots, List<int> counts)
		{
			Dictionary<string, int> totals = new Dictionary<string, int>();
			for (int i = 0; i < slots.Count; i++)
				if (slots[i] != null)
					totals[slots[i]] = (totals.ContainsKey(slots[i]) ? totals[slots[i]] : 0) + counts[i];
			return totals;
		}
	}
}

// Stand-in for the game server's dock calls: a dock page bought with stars, a ship's fleet position, a ship sold for its
// price and a ship enchanted with a part.
using System.Collections.Generic;

namespace GameServer
{
	public partial class Server
	{
		// A ship of that ship data given to the stored player of that id, as a gacha would give it.
		public ShipProperty GiveShip(string id, string shipDataID)
		{
			return AddShip(Stored(id), shipDataID);
		}

		// One more dock page while below maxdock, for addDockMC stars.
		object AddDock(Account account, Call call)
		{
			Player player = account.Player;
			int price = Fields.Get<int>(data, "addDockMC");
			if (player.GetTotalDockPage() >= Fields.Get<int>(data, "maxdock") || player.MC < price)
				return false;
			Fields.Set(player, "mydockTotalPage", player.GetTotalDockPage() + 1);
			player.MC -= price;
			return true;
		}

		// As Player.SetFleetPosition: the ship takes the position, and the ship that held it takes the
		// ship's old place among the first three.
		object SetFleet(Account account, Call call)
		{
			long ship = call.Arg<long>(0);
			int position = call.Arg<int>(1);
			List<long> fleet = account.Player.Fleet();
			if (account.Ships.Find(s => s.ID == ship) == null || position < 0 || position >= fleet.Count)
				return false;
			long old = fleet[position];
			for (int i = 0; i < 3; i++)
				if (fleet[i] == ship)
					fleet[i] = old;
			fleet[position] = ship;
			return true;
		}

		// The ship leaves the dock and the fleet, and its price is paid in gold.
		object SellShip(Account account, Call call)
		{
			long id = call.Arg<long>(0);
			ShipProperty ship = account.Ships.Find(s => s.ID == id);
			if (ship == null)
				return false;
			RemoveShip(account, ship);
			account.Player.GP += ship.GP;
			return true;
		}

		// A part the player holds onto a ship of at least the part's rank: its enchant "stat;amount" is added to
		// the ship's stat bonus (AP to apPlus, DP to dpPlus, HP to hpPlus) and one of it leaves the inventory.
		object Enchant(Account account, Call call)
		{
			long id = call.Arg<long>(0);
			ItemData item;
			ShipProperty ship = account.Ships.Find(s => s.ID == id);
			if (ship == null || !items.TryGetValue(call.Arg<string>(1), out item) || item.type != "part"
				|| GameData.GetShipRank(ship.Grade) < GameData.GetShipRank(item.shipRank) || account.Player.DeleteItem(item.id) != 0)
				return Error("no such ship or part to enchant with");
			string[] enchant = item.enchant.Split(';');
			string stat = enchant[0].ToLowerInvariant() + "Plus";
			Fields.Set(ship, stat, Fields.Get<int>(ship, stat) + int.Parse(enchant[1]));
			return ship;
		}
	}
}

// Stand-in for the game server's combine call: material ships give their experience to a base ship.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public partial class Server
	{
		// As CombineViewController counts it: each material gives a tenth of its XP, twice that when it has the
		// base's element, and at least its MergeMinXP, for its MergeCost in gold. The materials leave the dock and
		// the fleet; the reply is the base ship.
		object Combine(Account account, Call call)
		{
			long baseID = call.Arg<long>(0);
			List<long> materialIDs = call.Arg<List<long>>(1);
			ShipProperty ship = account.Ships.Find(s => s.ID == baseID);
			List<ShipProperty> materials = materialIDs.ConvertAll(id => account.Ships.Find(s => s.ID == id));
			if (ship == null || materials.Count == 0 || materials.Contains(null) || materialIDs.Contains(baseID))
				return Error("unknown ship, or the base among the materials");
			int xp = 0, cost = 0;
			foreach (ShipProperty material in materials)
			{
				xp += Math.Max(material.XP / 10 * (material.Element.Equals(ship.Element) ? 2 : 1), material.MergeMinXP);
				cost += material.MergeCost;
			}
			if (!account.Player.UseGP(cost))
				return Error("too little gold for the combine");
			foreach (ShipProperty material in materials)
				RemoveShip(account, material);
			ship.XP += xp;
			return ship;
		}
	}
}

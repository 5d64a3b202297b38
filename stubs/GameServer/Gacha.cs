// Stand-in for the server's gacha service: a ticket for each draw, then the draw of a ship for gold, social points or
// stars, paid from the stored player.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public partial class Server
	{
		static readonly string[] Grades = { "normal", "special", "magic", "rare" };

		// Tickets given and not yet used, with the player each was given to.
		readonly Dictionary<string, Account> tickets = new Dictionary<string, Account>();
		readonly Random draws = new Random();

		object GetGachaTicket(Account account, Call call)
		{
			string ticket = Guid.NewGuid().ToString("N");
			tickets.Add(ticket, account);
			return ticket;
		}

		// Type 0 costs gold, 1 social points, 2 stars. The grade is drawn with the game's rates for the type
		// (GameData.n, s, m, r), then one ship of that grade.
		object GetCacha(Account account, Call call)
		{
			Account owner;
			string ticket = call.Arg<string>(0);
			int type = call.Arg<int>(1);
			if (!tickets.TryGetValue(ticket, out owner) || owner != account)
				return Error("unknown or used ticket");
			tickets.Remove(ticket);
			Dictionary<string, int> prices = Fields.Get<Dictionary<string, int>>(data, "priceTable");
			Player player = account.Player;
			bool paid = type == 0 ? player.UseGP(prices["goldgachaprice"])
				: type == 1 ? player.UseSP(prices["socialgachaprica"])
				: type == 2 && player.UseMC(prices["coingachaprice"]);
			if (!paid)
				return Error("balance too low for the draw");
			int[] rates = { GameData.n[type], GameData.s[type], GameData.m[type], GameData.r[type] };
			int roll = draws.Next(rates.Sum()), grade = 0;
			while (roll >= rates[grade])
				roll -= rates[grade++];
			List<string> ships = Fields.Get<Dictionary<string, ShipData>>(data, "shipDatas")
				.Where(s => s.Value.grade == Grades[grade]).Select(s => s.Key).ToList();
			return AddShip(account, ships[draws.Next(ships.Count)]);
		}
	}
}

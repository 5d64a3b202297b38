// Stand-in for the game server's stage calls: the start of a stage with its supporter, the energy refill for
// stars, the review bonus, the revive of a fleet and the finish of a battle.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GameServer
{
	public partial class Server
	{
		// The ship each paid supporter brings into the fleet.
		static readonly Dictionary<string, string> SupporterShips = new Dictionary<string, string> { { "Coin", "ship_r01" }, { "Gold", "ship_s01" } };
		// A level's energy cost against the stage's, as the supporter panel shows it.
		static readonly Dictionary<string, float> LevelEnergy = new Dictionary<string, float> { { "easy", 1f }, { "normal", 1.1f }, { "hard", 1.15f }, { "hero", 1.2f } };
		// The stars the review prompt promises.
		const int ReviewBonus = 200;

		partial class Account
		{
			// The secret of the battle started last, which its finish brings back.
			public string BattleSecret;
		}

		// The energy regained since the regeneration clock started, as the HUD adds it: whole intervals, up to the cap.
		static void Regenerate(Player player)
		{
			long intervals = (GalreviaTime.GetTime() - player.RegenStartTime) / GameData.GetRegenUnitInterval();
			if (intervals < 1)
				return;
			if (player.Energy < player.MaxEnergy)
				player.Energy = (int)Math.Min(player.MaxEnergy, player.Energy + intervals * GameData.GetRegenUnitAmount());
			player.RegenStartTime = GalreviaTime.GetTime();
		}

		// The energy filled up for the recharge's stars; false when they are short.
		object PurchaseEnergy(Account account, Call call)
		{
			Player player = account.Player;
			if (player.MC < GameData.GetRechargeEnergyCost())
				return false;
			player.MC -= GameData.GetRechargeEnergyCost();
			player.Energy = player.MaxEnergy;
			player.RegenStartTime = GalreviaTime.GetTime();
			return true;
		}

		// Takes the stage level's energy and the paid supporter's price, and answers the battle's secret, whether a
		// friend or a paid supporter joins, and the supporter's ship.
		object StartBattle(Account account, Call call)
		{
			Player player = account.Player;
			string stageID = call.Arg<string>(0);
			object friend = call.Arg<object>(1);
			string supporter = call.Arg<string>(2);
			int energy = Mathf.RoundToInt(GameData.GetStageData(stageID).energy * LevelEnergy[GameData.GetStageLevel(stageID)]);
			Regenerate(player);
			if (player.Energy < energy)
				return Error("not enough energy");
			player.Energy -= energy;
			bool friendJoins = friend != null && relations.Any(r => r.accepted && r.leftPlayerID == player.ID && r.rightPlayerID == Convert.ToInt64(friend));
			bool paid = supporter == "Coin" && player.MC >= GameData.GetCoinSupporterPrice()
				|| supporter == "Gold" && player.GP >= GameData.GetGoldSupporterPrice();
			if (paid && supporter == "Coin")
				player.MC -= GameData.GetCoinSupporterPrice();
			else if (paid)
				player.GP -= GameData.GetGoldSupporterPrice();
			account.BattleSecret = Guid.NewGuid().ToString("N");
			return new Dictionary<string, string>
			{
				{ "secret", account.BattleSecret }, { "friend", friendJoins ? "ok" : "no" },
				{ "supporter", paid ? "ok" : "no" }, { "supporterShipDataID", paid ? SupporterShips[supporter] : "" },
			};
		}

		// The review bonus stars, once.
		object AddBonus(Account account, Call call)
		{
			Player player = account.Player;
			if (call.Arg<string>(0) != "review" || player.GetFTE("reviewbonus") != null)
				return 0;
			player.SetFTE("reviewbonus", "done");
			player.MC += ReviewBonus;
			return ReviewBonus;
		}

		// The revive's stars taken, for the battle started last: "ok", "ne" when the stars are short, "iv" for
		// another secret.
		object Revive(Account account, Call call)
		{
			Player player = account.Player;
			if (account.BattleSecret == null || call.Arg<string>(1) != account.BattleSecret)
				return "iv";
			if (player.MC < GameData.GetReviveMC())
				return "ne";
			player.MC -= GameData.GetReviveMC();
			return "ok";
		}

		// The battle's result applied to the stored player as the game applies it (Settle), when the battle brings back
		// the secret of the battle started last; another secret is refused.
		object FinishBattle(Account account, Call call)
		{
			Battle battle = call.Arg<Battle>(0);
			if (account.BattleSecret == null || battle.secret != account.BattleSecret)
				return false;
			account.BattleSecret = null;
			return Settle(account, battle);
		}
	}
}

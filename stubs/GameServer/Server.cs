// Stand-in for the game's server: an HTTP gateway in NetworkManager's packet format that keeps its players in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;

namespace GameServer
{
	public partial class Server
	{
		// The reply of NoticeService.loadv2: "pass", "ok;text;reviewUrl", "cancel;text" or "url;text;updateUrl".
		public string Notice = "pass";

		// Calls made before a login: they carry no session of their own, so no sequence is checked.
		static readonly string[] Open = { "NoticeService.loadv2", "GameDataService.load", "LoginService.login" };

		// What a new player starts with: three ships in the fleet, some items, energy, gold and stars.
		static readonly string[] StartShips = { "ship_n01", "ship_n02", "ship_n03" };
		static readonly string[] StartItems = { "potion_s", "potion_s", "potion_s", "ap_up", "part_iron" };
		const int StartGold = 3000;
		const int StartStars = 30;
		const string StartStage = "w1s1_easy";

		readonly HttpListener listener = new HttpListener();
		readonly string prefix;
		readonly Dictionary<string, Func<Account, Call, object>> calls;
		readonly Dictionary<string, Account> players = new Dictionary<string, Account>();
		readonly Dictionary<string, Account> sessions = new Dictionary<string, Account>();
		readonly GameData data;
		readonly Dictionary<long, PlayerData> levels;
		readonly Dictionary<string, ItemData> items;
		readonly int bagSize;
		long lastID;
		Thread thread;

		partial class Account
		{
			public User User = new User();
			public Player Player = new Player();
			public List<ShipProperty> Ships = new List<ShipProperty>();
			public int Sequence;
		}

		public Server(string prefix)
		{
			this.prefix = prefix;
			listener.Prefixes.Add(prefix);
			data = DataFile.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GameData.txt"));
			// The game's own rules that the server applies (a battle's crystals) read the tables through GameData.instance.
			GameData.SetInstance(data);
			levels = Fields.Get<Dictionary<long, PlayerData>>(data, "playerLevelTable");
			items = Fields.Get<Dictionary<string, ItemData>>(data, "itemDatas");
			bagSize = Fields.Get<Dictionary<string, int>>(data, "priceTable")["bagsize"];
			calls = new Dictionary<string, Func<Account, Call, object>>
			{
				{ "NoticeService.loadv2", (a, c) => Notice },
				{ "GameDataService.load", (a, c) => data },
				{ "LoginService.login", Login },
				{ "UserService.load", (a, c) => a.User },
				{ "StageService.localSync", (a, c) => Settle(a, c.Arg<Battle>(0)) },
				{ "PlayerService.loadShips", (a, c) => a.Ships },
				{ "PlayerService.load", (a, c) => a.Player },
				{ "FriendRelationService.FriendsOf", FriendsOf },
				{ "FriendRelationService.RequestsOf", RequestsOf },
				{ "FriendRelationService.RecommendFriend", RecommendFriend },
				{ "FriendRelationService.IDTransform", IDTransform },
				{ "PlayerService.createSocialFruit", CreateSocialFruit },
				{ "PlayerService.launchFirstTime", (a, c) => { a.Player.GP += c.Arg<int>(0); return true; } },
				{ "PlayerService.addEndingReward", AddEndingReward },
				{ "FTEService.setFTE", (a, c) => { a.Player.SetFTE(c.Arg<string>(0), c.Arg<string>(1)); return true; } },
				// The help and support pages are on this server's own address.
				{ "OptionService.getHelpURL", (a, c) => prefix + "help" },
				{ "OptionService.getSupportURL", (a, c) => prefix + "support/" + c.Arg<string>(0) },
				{ "WalletService.addMC", AddMC },
				{ "ShopService.buyItem", BuyItem },
				{ "PlayerService.addBag", AddBag },
				{ "PlayerService.checkInventoryChange", CheckInventoryChange },
				{ "PlayerService.addUnlockRegionIDs", AddUnlockRegionIDs },
				{ "QuestService.complete", CompleteQuest },
				{ "QuestService.getRandomQuest", GetRandomQuest },
				{ "QuestService.questCompleteWithGetRandomQuest", CompleteRandomQuest },
				{ "FriendRelationService.GamerCheck", GamerCheck },
				{ "FriendRelationService.RequestFriend", RequestFriend },
				{ "FriendRelationService.MakeFriend", MakeFriend },
				{ "FriendRelationService.DeleteRequest", DeleteRequest },
				{ "FriendRelationService.DeleteFriend", DeleteFriend },
				{ "PlayerService.purchaseEnergy", PurchaseEnergy },
				{ "StageService.start", StartBattle },
				{ "PlayerService.addBonus", AddBonus },
				{ "PlayerService.addDock", AddDock },
				{ "MydockService.setFleet", SetFleet },
				{ "MydockService.sellShip", SellShip },
				{ "GachaService.GetGachaTicket", GetGachaTicket },
				{ "GachaService.GetCacha", GetCacha },
				{ "MydockService.combine", Combine },
				{ "MydockService.setQuickSlot", SetQuickSlot },
				{ "MydockService.unEquipQuickSlot", UnEquipQuickSlot },
				{ "MydockService.enchant", Enchant },
				{ "StageService.finish", FinishBattle },
				{ "VisitFriendService.findPlayer", FindPlayer },
				{ "FriendRelationService.VisitFriend", VisitFriend },
				{ "PlayerService.harvestSocialFruit", HarvestSocialFruit },
				{ "FriendRelationService.FlowersOf", FlowersOf },
				{ "FriendRelationService.TakeOffFlower", TakeOffFlower },
				{ "StageService.revive", Revive },
			};
		}

		// The stored player of that id, made as its first login would make it: what the server holds of it.
		public Player StoredPlayer(string id)
		{
			return Stored(id).Player;
		}

		public List<ShipProperty> StoredShips(string id)
		{
			return Stored(id).Ships;
		}

		Account Stored(string id, string name = null)
		{
			lock (players)
			{
				Account account;
				if (!players.TryGetValue(id, out account))
					players.Add(id, account = NewPlayer(id, name ?? id));
				return account;
			}
		}

		public void Start()
		{
			listener.Start();
			thread = new Thread(Serve) { IsBackground = true };
			thread.Start();
		}

		public void Stop()
		{
			listener.Stop();
			thread?.Join();
		}

		void Serve()
		{
			while (true)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (Exception) when (!listener.IsListening)
				{
					return;
				}
				MemoryStream body = new MemoryStream();
				context.Request.InputStream.CopyTo(body);
				byte[] reply = Answer(body.ToArray());
				context.Response.ContentLength64 = reply.Length;
				context.Response.OutputStream.Write(reply, 0, reply.Length);
				context.Response.Close();
			}
		}

		byte[] Answer(byte[] packet)
		{
			string function = "";
			object reply;
			try
			{
				Call call = new Call(packet);
				function = call.Function;
				reply = Dispatch(call);
			}
			catch (Exception e)
			{
				reply = Error(e.Message);
			}
			ExceptionBridge error = reply as ExceptionBridge;
			Console.WriteLine("GameServer: " + function + (error != null ? ": " + error.ErrorString : ""));
			return Packet.Reply(function, reply);
		}

		object Dispatch(Call call)
		{
			Func<Account, Call, object> handler;
			if (!calls.TryGetValue(call.Function, out handler))
				return Error("unknown function " + call.Function);
			if (Open.Contains(call.Function))
				return handler(null, call);
			Account account;
			if (!sessions.TryGetValue(call.SessionKey, out account))
				return Error("unknown session");
			if (call.Sequence != account.Sequence)
				return Error("wrong sequence " + call.Sequence + ", expected " + account.Sequence);
			object reply = handler(account, call);
			account.Sequence++;
			return reply;
		}

		static ExceptionBridge Error(string text)
		{
			return new ExceptionBridge { ErrorCode = 1, ErrorString = text };
		}

		object Login(Account none, Call call)
		{
			string id = call.Arg<string>(0);
			Account account = Stored(id, call.Arg<string>(1));
			string key = Guid.NewGuid().ToString("N");
			sessions.Add(key, account);
			// After a login the game numbers its calls from 4 (notice 1, game data 2, login 3).
			account.Sequence = 4;
			return new Session { ID = id, SessionKey = key };
		}

		Account NewPlayer(string gid, string name)
		{
			Account account = new Account();
			Player player = account.Player;
			int slots = Fields.Get<int>(data, "maxBag") * bagSize;
			player.ID = ++lastID;
			player.Name = name;
			account.User.Name = name;
			Fields.Set(account.User, "id", player.ID);
			Fields.Set(account.User, "playerID", player.ID);
			Fields.Set(player, "gid", gid);
			Fields.Set(player, "shipIDs", new List<long>());
			player.LEVEL = 1;
			player.MaxEnergy = levels[1].energy;
			player.Energy = player.MaxEnergy;
			player.RegenStartTime = GalreviaTime.GetTime();
			player.GP = StartGold;
			player.MC = StartStars;
			Fields.Set(player, "mydockTotalPage", 1);
			player.nBags = 1;
			Fields.Set(player, "inventoryItemData", new List<string>(new string[slots]));
			Fields.Set(player, "inventoryCount", new List<int>(new int[slots]));
			Fields.Set(player, "clearedStageIDs", new List<string>());
			Fields.Set(player, "stageHistory", new Dictionary<string, int>());
			Fields.Set(player, "regionHistory", new Dictionary<string, int>());
			Fields.Set(player, "clearedQuestIDs", new List<string>());
			Fields.Set(player, "currentQuest", new Dictionary<string, string>());
			Fields.Set(player, "lastQuestID", "");
			Fields.Set(player, "unlockRegionIDs", new List<string>());
			Fields.Set(player, "lastStageID", StartStage);
			Fields.Set(player, "battleQuickSlotIDs", new List<string>(new string[4]));
			Fields.Set(player, "battleQuickSlotCount", new List<int>(new int[4]));
			Fields.Set(player, "socialFruits", new List<List<long>>());
			Fields.Set(player, "fteStatus", new Dictionary<string, string>());
			foreach (string ship in StartShips)
				AddShip(account, ship);
			Fields.Set(player, "fleet", new List<long> { account.Ships[0].ID, account.Ships[1].ID, account.Ships[2].ID, 0 });
			foreach (string item in StartItems)
				player.AddItem(item, 1);
			return account;
		}

		// The ending's reward stars, once, when the ending was seen.
		object AddEndingReward(Account account, Call call)
		{
			Player player = account.Player;
			if (!player.GetEnding("endingpopup") || player.GetEnding("endingreward"))
				return false;
			player.SetFTE("endingreward", "done");
			player.MC += Fields.Get<Dictionary<string, int>>(data, "priceTable")["rewardmc"];
			return true;
		}

		ShipProperty AddShip(Account account, string shipDataID)
		{
			ShipProperty ship = new ShipProperty(++lastID, shipDataID);
			account.Ships.Add(ship);
			Fields.Get<List<long>>(account.Player, "shipIDs").Add(ship.ID);
			return ship;
		}

		// The ship leaves the player's ships and any fleet place it held.
		void RemoveShip(Account account, ShipProperty ship)
		{
			account.Ships.Remove(ship);
			Fields.Get<List<long>>(account.Player, "shipIDs").Remove(ship.ID);
			List<long> fleet = account.Player.Fleet();
			for (int i = 0; i < fleet.Count; i++)
				if (fleet[i] == ship.ID)
					fleet[i] = 0;
		}

		// As Player.AddXp: a level is gained when the XP passes the next level's threshold, and the
		// energy is refilled to the new level's cap.
		void AddXp(Player player, int xp)
		{
			player.XP += xp;
			PlayerData next;
			while (levels.TryGetValue(player.LEVEL + 1, out next) && player.XP > next.xp)
			{
				player.LEVEL++;
				player.MaxEnergy = next.energy;
				player.Energy = next.energy;
				player.RegenStartTime = GalreviaTime.GetTime();
			}
		}

		// What a battle brought, counted as the game counts it: the gold and player XP earned and the quick slots'
		// items used; for a cleared stage also its crystals, the items found and the ships' XP shares and kills.
		object Settle(Account account, Battle battle)
		{
			Player player = account.Player;
			player.GP += Fields.Get<int>(battle, "gp");
			AddXp(player, Fields.Get<int>(battle, "playerXP"));
			List<int> used = Fields.Get<List<int>>(battle, "quickSlotUsage"), counts = Fields.Get<List<int>>(player, "battleQuickSlotCount");
			for (int i = 0; i < Math.Min(used.Count, 4); i++)
			{
				counts[i] = Math.Max(0, counts[i] - used[i]);
				if (counts[i] == 0)
					Fields.Get<List<string>>(player, "battleQuickSlotIDs")[i] = null;
			}
			if (!Fields.Get<bool>(battle, "finished"))
				return true;
			string stage = GameData.GetOriginStageID(battle.stageID);
			Dictionary<string, int> history = Fields.Get<Dictionary<string, int>>(player, "stageHistory");
			int before;
			history.TryGetValue(stage, out before);
			if (battle.GetEarnCrystal() > before)
			{
				player.totalCrystal += battle.GetEarnCrystal() - before;
				history[stage] = battle.GetEarnCrystal();
			}
			List<string> cleared = Fields.Get<List<string>>(player, "clearedStageIDs");
			if (!cleared.Contains(stage))
				cleared.Add(stage);
			foreach (string item in battle.GetItems())
				player.AddItem(item, 1);
			foreach (ShipProperty ship in account.Ships)
			{
				int gained;
				if (battle.GetShipXPs().TryGetValue(ship.ID, out gained))
					ship.XP += gained;
				if (battle.GetKills().TryGetValue(ship.ID, out gained))
					ship.Kills += gained;
			}
			return true;
		}
	}
}

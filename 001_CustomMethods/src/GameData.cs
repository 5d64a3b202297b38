/*
 * Holds the game's static tables (items, ships, monsters, stages, regions, quests, social tree and
 * fruit, prices and payment tables) in one GameData object installed through SetInstance, and
 * exposes them through static getters that dereference that instance. Beyond lookups, it computes
 * damage and healing, rolls weighted reward items, derives ship and social grades from threshold
 * rows, and parses stage IDs such as "w2s3" into region and stage parts. Those parts drive the
 * previous/next-stage, unlock and map-position helpers. A bag purchase runs as a popup flow:
 * PurchaseBag stores the result callback and parent in static fields, and CallbackPurchaseBag
 * reads them on each popup answer. Stage map coordinates are hard-coded and built lazily on first
 * access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[NetSerializable]
public class GameData
{
	[NetIgnore]
	public static bool DevelopmentBuild = false;

	[NetIgnore]
	public static bool SkipFTE = false;

	[NetIgnore]
	public static int[] n = new int[]
	{
		58,
		0,
		0
	};

	[NetIgnore]
	public static int[] s = new int[]
	{
		36,
		40,
		0
	};

	[NetIgnore]
	public static int[] m = new int[]
	{
		5,
		55,
		15
	};

	[NetIgnore]
	public static int[] r = new int[]
	{
		1,
		5,
		85
	};

	[NetIgnore]
	public static string[] cannonIcon = new string[]
	{
		"normal_icon",
		"social_icon",
		"mccoin_icon"
	};

	/// <summary>
	/// The single table set read by the instance-based getters below; it stays null until
	/// SetInstance runs, so calling any of those getters earlier throws a NullReferenceException.
	/// </summary>
	[NetIgnore]
	public static GameData instance;

	[NetIgnore]
	public static TargetStoreTypes TargetStore;

	public string version;

	private Dictionary<long, PlayerData> playerLevelTable;

	private Dictionary<string, ItemData> itemDatas;

	private Dictionary<string, ShipData> shipDatas;

	private Dictionary<string, MonsterData> monsterDatas;

	private Dictionary<string, ShipBaseData> shipBaseDatas;

	private Dictionary<string, StageData> stageDatas;

	private Dictionary<string, RegionMapData> regionMapDatas;

	private Dictionary<string, QuestData> questDatas;

	private Dictionary<string, TreasureData> treasureDatas;

	private Dictionary<string, GuardianStoneData> guardianStoneDatas;

	private Dictionary<string, GuardianStonePieceData> guardianStonePieceDatas;

	private Dictionary<int, SocialTreeData> socialTreeDatas;

	private Dictionary<int, SocialFruitData> socialFruitDatas;

	private Dictionary<string, LocaleData> localeDatas;

	private int reviveMC;

	private int addDockMC;

	private Dictionary<string, int> skillTable;

	private string systemNotice;

	private string gameNotice;

	private string paymentCallbackURL;

	private Dictionary<string, int> paymentTable;

	private string paymentIconURL;

	private int maxdock;

	private int maxBag;

	private int regenUnitInterval;

	private int regenUnitAmount;

	private int rechargeEnergyAmount;

	private int rechargeEnergyCost;

	private Dictionary<string, int> paymentTstoreTable;

	private Dictionary<string, int> paymentAppstoreJPTable;

	private Dictionary<string, int> paymentAppstoreKRTable;

	private Dictionary<string, int> priceTable;

	[NetIgnore]
	private static List<Vector3> stagePosition;

	/// <summary>
	/// Starts at LOGIN and is reset to LOGIN by OnCompleteNetworkFail before the Intro scene
	/// reloads.
	/// </summary>
	[NetIgnore]
	public static GameState state = GameState.LOGIN;

	[NetIgnore]
	private static Dictionary<int, List<Vector3>> stageRootStonePosition;

	/// <summary>
	/// Returned unchanged by GetRewardSP; it is not read from the loaded tables.
	/// </summary>
	[NetIgnore]
	private static int rewardSP = 1;

	/// <summary>
	/// Result callback of the bag purchase currently in progress, set by PurchaseBag and invoked by
	/// CallbackPurchaseBag with "cancel", "max", "lackgp", "buy" or "err"; because it is static,
	/// only one bag purchase can be tracked at a time.
	/// </summary>
	private static Action<string> purchaseBagResult;

	/// <summary>
	/// Remembers which OK-only popup is open ("max" or "lackgp") so CallbackPurchaseBag can report
	/// that outcome when the popup closes; an empty string means the yes/no purchase question was
	/// shown.
	/// </summary>
	private static string purchaseBagResultString;

	/// <summary>
	/// Parent for the follow-up GP shortage popup, saved by PurchaseBag because CallbackPurchaseBag
	/// only receives a bool.
	/// </summary>
	private static Transform purchaseTargetParent;

	private static Action<bool> purchaseMCResult;

	private static Dictionary<string, int> extraTable1;

	private static Dictionary<string, int> extraTable2;

	private static Dictionary<string, int> extraTable3;

	private static Dictionary<string, int> extraTable4;

	private static Dictionary<string, int> extraTable5;

	private static Dictionary<string, int> extraTable6;

	private static Dictionary<string, int> extraTable7;

	/// <summary>
	/// The price getters below index priceTable by fixed keys, so a key missing from the loaded
	/// table throws KeyNotFoundException rather than returning a default.
	/// </summary>
	public static int GetEndingReward()
	{
		return GameData.instance.priceTable["rewardmc"];
	}

	public static int GetGoldGachaPrice()
	{
		return GameData.instance.priceTable["goldgachaprice"];
	}

	public static int GetSocialGachaPrice()
	{
		return GameData.instance.priceTable["socialgachaprica"];
	}

	public static int GetCoinGachaPrice()
	{
		return GameData.instance.priceTable["coingachaprice"];
	}

	public static int GetGoldSupporterPrice()
	{
		return GameData.instance.priceTable["goldsupporter"];
	}

	public static int GetCoinSupporterPrice()
	{
		return GameData.instance.priceTable["coinsupporter"];
	}

	public static int GetRechargeEnergyAmount()
	{
		return GameData.instance.rechargeEnergyAmount;
	}

	public static int GetRechargeEnergyCost()
	{
		return GameData.instance.rechargeEnergyCost;
	}

	public static int GetRegenUnitInterval()
	{
		return GameData.instance.regenUnitInterval;
	}

	public static int GetRegenUnitAmount()
	{
		return GameData.instance.regenUnitAmount;
	}

	/// <summary>
	/// Built on first access from the hard-coded list in GetStagePosition and cached; the list is
	/// shared, so changes made by a caller persist for later callers.
	/// </summary>
	public static List<Vector3> StagePosition
	{
		get
		{
			if (GameData.stagePosition == null)
			{
				GameData.stagePosition = GameData.GetStagePosition();
			}
			return GameData.stagePosition;
		}
	}

	/// <summary>
	/// Picks the payment price table from GameConfig.currentStore. APPSTORE chooses the KR or JP
	/// table by language code, and any other language falls through to the JP table. TSTORE and
	/// GOOGLEPLAY both return the Tstore table, and every other store also ends at the JP table.
	/// </summary>
	public static Dictionary<string, int> GetPaymentTable()
	{
		TargetStoreTypes currentStore = GameConfig.currentStore;
		if (currentStore != TargetStoreTypes.APPSTORE)
		{
			if (currentStore != TargetStoreTypes.TSTORE)
			{
				if (currentStore == TargetStoreTypes.GOOGLEPLAY)
				{
					return GameData.instance.paymentTstoreTable;
				}
			}
			else
			{
				return GameData.instance.paymentTstoreTable;
			}
		}
		else
		{
			if (L.GetLanguageCode() == "kr")
			{
				return GameData.instance.paymentAppstoreKRTable;
			}
			if (L.GetLanguageCode() == "jp")
			{
				return GameData.instance.paymentAppstoreJPTable;
			}
		}
		return GameData.instance.paymentAppstoreJPTable;
	}

	public static string GetPaymentIconURL()
	{
		return GameData.instance.paymentIconURL;
	}

	/// <summary>
	/// Lazily built from GetStageRootStonePosition on first access and cached; building it reads
	/// StagePosition, which initialises that list too.
	/// </summary>
	public static Dictionary<int, List<Vector3>> StageRootStonePosition
	{
		get
		{
			if (GameData.stageRootStonePosition == null)
			{
				GameData.stageRootStonePosition = GameData.GetStageRootStonePosition();
			}
			return GameData.stageRootStonePosition;
		}
	}

	public static int GetMaxBag()
	{
		return GameData.instance.maxBag;
	}

	public static int GetMaxDock()
	{
		return GameData.instance.maxdock;
	}

	public static int GetRewardSP()
	{
		return GameData.rewardSP;
	}

	public static void ShowLinePopup(string message, float time = 2f)
	{
		LinePopupManager.ShowLinePopup(message, time);
	}

	public static void ShowLinePopup(string message, string iconID, float time = 2f)
	{
		LinePopupManager.ShowLinePopup(message, iconID, time);
	}

	public static string GetPaymentCallbackURL()
	{
		return GameData.instance.paymentCallbackURL;
	}

	/// <summary>
	/// Shows a connection-error OK popup under the object tagged "UICamera"; the retry path lives
	/// in OnCompleteNetworkFail.
	/// </summary>
	public static void NetworkFail()
	{
		GameObject parent = GameObject.FindGameObjectWithTag("UICamera");
		NotifyPopup.Show(parent, L.T("popup.general.connection"), NotifyPopup.eDialogStyle.NOTIFY_OK, new NotifyPopup.NotifyCallBack(GameData.OnCompleteNetworkFail), 330);
	}

	/// <summary>
	/// Only a true answer acts. It hides the server loading overlay, returns state to LOGIN and
	/// reloads the Intro scene, dropping the player back to the login flow.
	/// </summary>
	private static void OnCompleteNetworkFail(bool tf)
	{
		if (tf)
		{
			ServerLoading.Hide();
			GameData.state = GameState.LOGIN;
			LoadingManager.LoadScene(LoadingManager.LoadType.UI, "Intro");
		}
	}

	/// <summary>
	/// When several cameras carry the "UICamera" tag the last one in Camera.allCameras wins; with
	/// none, the dialog gets a null parent.
	/// </summary>
	public static void PurchaseMCPopup()
	{
		GameObject parent = null;
		Camera[] allCameras = Camera.allCameras;
		for (int i = 0; i < allCameras.Length; i++)
		{
			Camera camera = allCameras[i];
			if (camera.CompareTag("UICamera"))
			{
				parent = camera.gameObject;
			}
		}
		PurchaseStarDialog.Show(parent, null);
	}

	/// <summary>
	/// Asks a yes/no question first. Yes opens the purchase dialog and passes cancel through to it,
	/// and No calls cancel directly if one was given. The parent camera search works as in
	/// PurchaseMCPopup.
	/// </summary>
	public static void PurchaseMC(Action<string, object> purchaseResult = null, Action cancel = null)
	{
		GameObject parent = null;
		Camera[] allCameras = Camera.allCameras;
		for (int i = 0; i < allCameras.Length; i++)
		{
			Camera camera = allCameras[i];
			if (camera.CompareTag("UICamera"))
			{
				parent = camera.gameObject;
			}
		}
		NotifyPopup.NotifyCallBack notifyCallBack = delegate(bool bflag)
		{
			if (bflag)
			{
				PurchaseStarDialog.Show(parent, cancel);
			}
			else if (cancel != null)
			{
				cancel();
			}
		};
		NotifyPopup.Show(parent, L.PopupMCMore(), NotifyPopup.eDialogStyle.NOTIFY_YESNO, notifyCallBack, 330);
	}

	/// <summary>
	/// Handles every popup answer in the bag purchase flow. A false answer always reports "cancel".
	/// If an OK-only popup ("max" or "lackgp") was showing, its tag is reported and cleared.
	/// Otherwise it charges GP for the next bag. On success it adds the bag locally, then calls
	/// PlayerService.addBag and reports "buy" or, on server failure, shows NetworkFail and reports
	/// "err". On too little GP it reopens itself as the callback of a shortage popup tagged
	/// "lackgp".
	/// </summary>
	private static void CallbackPurchaseBag(bool bflag)
	{
		if (!bflag)
		{
			GameData.purchaseBagResult("cancel");
			GameData.purchaseBagResultString = string.Empty;
			return;
		}
		if (GameData.purchaseBagResultString == "max")
		{
			GameData.purchaseBagResult(GameData.purchaseBagResultString);
			GameData.purchaseBagResultString = string.Empty;
			return;
		}
		if (GameData.purchaseBagResultString == "lackgp")
		{
			GameData.purchaseBagResult(GameData.purchaseBagResultString);
			GameData.purchaseBagResultString = string.Empty;
			return;
		}
		// Prices the bag the player would receive next, e.g. owning 2 bags charges GetBagPrice(3)
		// = 1500.
		int bagPrice = GameData.GetBagPrice(Player.GetPlayer().nBags + 1);
		bool paid = Player.GetPlayer().UseGP(bagPrice);
		if (paid)
		{
			// The bag is added before the server call returns, so the "err" path reports failure
			// after the local count has already changed.
			Player.GetPlayer().AddBags();
			NetworkManager.CallWithLoadingProgress<bool>(new Action<bool>(delegate(bool tf)
			{
				if (tf)
				{
					GameData.purchaseBagResult("buy");
				}
				else
				{
					GameData.NetworkFail();
					GameData.purchaseBagResult("err");
				}
			}), "PlayerService.addBag", new object[0]);
			GameData.purchaseBagResultString = string.Empty;
		}
		else
		{
			NotifyPopup.Show(GameData.purchaseTargetParent.gameObject, L.PopupGPShortage(), NotifyPopup.eDialogStyle.NOTIFY_OK, new NotifyPopup.NotifyCallBack(GameData.CallbackPurchaseBag), 330);
			// Set after showing the shortage popup so that its later answer takes the "lackgp"
			// branch instead of charging again.
			GameData.purchaseBagResultString = "lackgp";
		}
	}

	/// <summary>
	/// Starts a bag purchase. It saves the callback and parent in static fields, falling back to
	/// the last camera tagged "UICamera" when no parent is given. It then shows either a max-bags
	/// OK popup (tagged "max") or a yes/no prompt quoting the next bag's price, and both routes end
	/// in CallbackPurchaseBag. lScale and lPosition are accepted but not read here.
	/// </summary>
	public static void PurchaseBag(Action<string> result, Transform targetParent = null, Vector3? lScale = null, Vector3? lPosition = null)
	{
		GameData.purchaseBagResult = result;
		if (targetParent == null)
		{
			Camera[] allCameras = Camera.allCameras;
			for (int i = 0; i < allCameras.Length; i++)
			{
				Camera camera = allCameras[i];
				if (camera.CompareTag("UICamera"))
				{
					targetParent = camera.transform;
				}
			}
		}
		GameData.purchaseTargetParent = targetParent;
		// Compares the bags owned with the table limit; reaching the limit exactly already blocks
		// the purchase.
		if (Player.GetPlayer().nBags >= GameData.GetMaxBag())
		{
			GameData.purchaseBagResultString = "max";
			NotifyPopup.Show(targetParent.gameObject, L.T("popup.inventory.maxbag"), NotifyPopup.eDialogStyle.NOTIFY_OK, new NotifyPopup.NotifyCallBack(GameData.CallbackPurchaseBag), 330);
		}
		else
		{
			NotifyPopup.Show(targetParent.gameObject, L.Replace(L.Popup(new string[]
			{
				"inventory",
				"add",
				"bag"
			}), new string[]
			{
				GameData.GetBagPrice(Player.GetPlayer().nBags + 1).ToString()
			}), NotifyPopup.eDialogStyle.NOTIFY_YESNO, new NotifyPopup.NotifyCallBack(GameData.CallbackPurchaseBag), 330);
		}
	}

	public static int CalcDamage(int ap, int dp, float critical, string shooterElement, string shooteeElement)
	{
		bool bcritical = false;
		return GameData.CalcDamage(ap, dp, critical, shooterElement, shooteeElement, ref bcritical);
	}

	/// <summary>
	/// Returns 0 for non-positive ap, otherwise at least 1. A critical roll doubles the multiplier,
	/// and an elemental advantage multiplies it by 1.2 within the cycle earth &gt; lightning &gt;
	/// water &gt; fire &gt; earth. The result is then scaled by 100/(100+dp) and truncated.
	/// Example: ap=100, dp=50, no critical, fire on earth gives 100*1.2*100/150 = 80.
	/// </summary>
	public static int CalcDamage(int ap, int dp, float critical, string shooterElement, string shooteeElement, ref bool bcritical)
	{
		if (ap <= 0)
		{
			return 0;
		}
		float multiplier = 1f;
		// The roll is in [0,1], so a critical value of 1 or more always crits, and bcritical is
		// only set to true here, never reset to false.
		if (UnityEngine.Random.Range(0f, 1f) <= critical)
		{
			bcritical = true;
			multiplier = 2f;
		}
		if (shooterElement == "earth" && shooteeElement == "lightning")
		{
			multiplier *= 1.2f;
		}
		else if (shooterElement == "fire" && shooteeElement == "earth")
		{
			multiplier *= 1.2f;
		}
		else if (shooterElement == "water" && shooteeElement == "fire")
		{
			multiplier *= 1.2f;
		}
		else if (shooterElement == "lightning" && shooteeElement == "water")
		{
			multiplier *= 1.2f;
		}
		return (int)Mathf.Max(ap * multiplier * 100f / (100 + dp), 1f);
	}

	/// <summary>
	/// Doubles ap on a critical roll and truncates to int, with a floor of 1 even when ap is zero
	/// or negative; e.g. ap=30 with a crit heals 60.
	/// </summary>
	public static int CalcHeal(int ap, float critical)
	{
		float multiplier = 1f;
		if (UnityEngine.Random.Range(0f, 1f) <= critical)
		{
			multiplier = 2f;
		}
		return (int)Mathf.Max(ap * multiplier, 1f);
	}

	public static string GetServerVersion()
	{
		return GameData.instance.version;
	}

	/// <summary>
	/// Price of the bag with the given ordinal: bag 2 costs 500, bag 3 costs 1500, bag 4 costs
	/// 12000, and any other index returns 10000000.
	/// </summary>
	public static int GetBagPrice(int index)
	{
		if (index == 2)
		{
			return 500;
		}
		if (index == 3)
		{
			return 1500;
		}
		if (index != 4)
		{
			return 10000000;
		}
		return 12000;
	}

	/// <summary>
	/// Non-positive table prices are replaced by 99; an unknown skillId throws
	/// KeyNotFoundException.
	/// </summary>
	public static int GetSkillPrice(string skillId)
	{
		int price = GameData.instance.skillTable[skillId];
		return (price <= 0) ? 99 : price;
	}

	public static string GetLightCrystalID()
	{
		return "light_crystal";
	}

	/// <summary>
	/// Parses "id;weight,id;weight" entries and picks one by cumulative weight. Input that is null,
	/// empty or has no ';' yields null. Example: "a;30,b;70" with a roll of 45 passes 30, then
	/// reaches 100 and returns item b. If the weights sum below the roll, null is returned.
	/// </summary>
	public static ItemData ExtractRewardItem(string items)
	{
		if (items == null || items.Length <= 0 || !items.Contains(";"))
		{
			return null;
		}
		List<int> weights = new List<int>();
		List<string> ids = new List<string>();
		string[] entries = items.Split(new char[]
		{
			','
		});
		for (int i = 0; i < entries.Length; i++)
		{
			string entry = entries[i];
			string[] parts = entry.Split(new char[]
			{
				';'
			});
			ids.Add(parts[0]);
			weights.Add(int.Parse(parts[1]));
		}
		int total = 0;
		// The int overload of Random.Range excludes its upper bound, so the roll is a whole number
		// from 1 to 99.
		float roll = UnityEngine.Random.Range(1, 100);
		for (int j = 0; j < weights.Count; j++)
		{
			total += weights[j];
			if (roll <= total)
			{
				return GameData.GetItemData(ids[j]);
			}
		}
		return null;
	}

	public static int GetReviveMC()
	{
		return GameData.instance.reviveMC;
	}

	public static int GetAddDockMC()
	{
		return GameData.instance.addDockMC;
	}

	/// <summary>
	/// Scans ship base rows keyed grade+type+level from level 1 upward and returns the first level
	/// whose xp threshold exceeds the given xp. Example: if row 1 has xp 100 and row 2 has xp 300,
	/// then xp=150 skips row 1 and returns 2. A missing row before a match throws
	/// KeyNotFoundException.
	/// </summary>
	public static int GetShipLevel(ShipData data, int xp)
	{
		string key = data.grade + data.type;
		for (int i = 1; i <= 99999; i++)
		{
			if (xp < GameData.instance.shipBaseDatas[key + i.ToString()].xp)
			{
				return i;
			}
		}
		return 1;
	}

	/// <summary>
	/// Reads the xp threshold stored on the row for this level; a level with no row returns 999999.
	/// </summary>
	public static int GetShipNextXP(ShipData data, int level)
	{
		string key = data.grade + data.type + level;
		if (GameData.instance.shipBaseDatas.ContainsKey(key))
		{
			return GameData.instance.shipBaseDatas[key].xp;
		}
		return 999999;
	}

	public static ShipBaseData GetShipBaseData(string id)
	{
		Debug.Log("ShipBaseData ID : " + id);
		return GameData.instance.shipBaseDatas[id];
	}

	public static ShipBaseData GetShipBaseData(string grade, string type, int level)
	{
		return GameData.instance.shipBaseDatas[grade + type + level.ToString()];
	}

	public static ItemData GetItemData(string id)
	{
		if (GameData.instance.itemDatas.ContainsKey(id))
		{
			return GameData.instance.itemDatas[id];
		}
		return null;
	}

	public static Dictionary<string, ItemData> GetItemDatas()
	{
		return GameData.instance.itemDatas;
	}

	public static LocaleData GetLocaleData(string locale)
	{
		if (GameData.instance.localeDatas.ContainsKey(locale))
		{
			return GameData.instance.localeDatas[locale];
		}
		return null;
	}

	/// <summary>
	/// Strips any "_level" suffix before lookup, then calls Init on the shared StageData every time
	/// before returning that same object.
	/// </summary>
	public static StageData GetStageData(string id)
	{
		id = GameData.GetOriginStageID(id);
		GameData.instance.stageDatas[id].Init();
		return GameData.instance.stageDatas[id];
	}

	public static TreasureData GetTreasureData(string id)
	{
		if (GameData.instance.treasureDatas.ContainsKey(id))
		{
			return GameData.instance.treasureDatas[id];
		}
		return null;
	}

	public static ShipData GetShipData(string id)
	{
		ShipData result = GameData.instance.shipDatas[id];
		return result;
	}

	public static Dictionary<string, ShipData> GetShipAll()
	{
		return GameData.instance.shipDatas;
	}

	public static MonsterData GetMonsterData(string id)
	{
		return GameData.instance.monsterDatas[id];
	}

	public static RegionMapData GetRegionMapData(string id)
	{
		if (GameData.instance.regionMapDatas.ContainsKey(id))
		{
			return GameData.instance.regionMapDatas[id];
		}
		return null;
	}

	public static Dictionary<string, RegionMapData>.KeyCollection GetRegionMapDataKeys()
	{
		return GameData.instance.regionMapDatas.Keys;
	}

	public static int GetRegionCount()
	{
		return GameData.instance.regionMapDatas.Count;
	}

	public static QuestData GetQuestData(string id)
	{
		if (GameData.instance.questDatas.ContainsKey(id))
		{
			return GameData.instance.questDatas[id];
		}
		return null;
	}

	public static GuardianStoneData GetGuardianStoneData(string id)
	{
		return GameData.instance.guardianStoneDatas[id];
	}

	public static GuardianStonePieceData GetGuardianPieceData(string id)
	{
		return GameData.instance.guardianStonePieceDatas[id];
	}

	public static void SetInstance(GameData data)
	{
		GameData.instance = data;
	}

	/// <summary>
	/// The table stores a percentage, e.g. 70 becomes 0.7.
	/// </summary>
	public static float GetSellingRatio()
	{
		Debug.Log("GetSellingRatio : " + GameData.instance.priceTable["saleratio"]);
		float result = (float)GameData.instance.priceTable["saleratio"] / 100f;
		return result;
	}

	/// <summary>
	/// The null check only logs; the indexer still runs afterwards and throws when priceTable is
	/// null.
	/// </summary>
	public static int GetBagSize()
	{
		if (GameData.instance.priceTable == null)
		{
			Debug.Log("instance.priceTable is null");
		}
		return GameData.instance.priceTable["bagsize"];
	}

	/// <summary>
	/// Unknown ids fall back to the row with key 40.
	/// </summary>
	public static PlayerData GetPlayerData(long id)
	{
		if (!GameData.instance.playerLevelTable.ContainsKey(id))
		{
			return GameData.instance.playerLevelTable[40L];
		}
		return GameData.instance.playerLevelTable[id];
	}

	/// <summary>
	/// Returns the xp stored on the next level's row, or 99999999 when no next row exists.
	/// </summary>
	public static int GetNextRequiredXP(int level)
	{
		if (!GameData.instance.playerLevelTable.ContainsKey((long)(level + 1)))
		{
			return 99999999;
		}
		return GameData.instance.playerLevelTable[(long)(level + 1)].xp;
	}

	/// <summary>
	/// Returns 50 when the stored row is null; a level with no row at all throws
	/// KeyNotFoundException from the indexer.
	/// </summary>
	public static int GetMaxEnergy(int level)
	{
		if (GameData.instance.playerLevelTable[(long)level] == null)
		{
			return 50;
		}
		return GameData.instance.playerLevelTable[(long)level].energy;
	}

	public static string GetStonePanelPath(int maxCount)
	{
		return string.Empty;
	}

	/// <summary>
	/// Builds a language-specific sprite name for slots 0 to 2, e.g. slot 1 with code "kr" gives
	/// "wh_assist1_tag_kr"; any other index returns an empty string.
	/// </summary>
	public static string GetPositionTagPath(int index)
	{
		string result = string.Empty;
		switch (index)
		{
		case 0:
			result = "wh_main_tag_" + L.GetLanguageCode();
			break;
		case 1:
			result = "wh_assist1_tag_" + L.GetLanguageCode();
			break;
		case 2:
			result = "wh_assist2_tag_" + L.GetLanguageCode();
			break;
		}
		return result;
	}

	/// <summary>
	/// Same slot mapping as GetPositionTagPath but with the "ds_..._button_" sprite names.
	/// </summary>
	public static string GetPositionCirclePath(int index)
	{
		string result = string.Empty;
		switch (index)
		{
		case 0:
			result = "ds_main_button_" + L.GetLanguageCode();
			break;
		case 1:
			result = "ds_assist1_button_" + L.GetLanguageCode();
			break;
		case 2:
			result = "ds_assist2_button_" + L.GetLanguageCode();
			break;
		}
		return result;
	}

	/// <summary>
	/// Offsets the index by two so the names start after the base mark's "001": index 0 gives
	/// "symbol_mydockselect002".
	/// </summary>
	public static string GetSelectMarkPath(int index)
	{
		return "symbol_mydockselect00" + (index + 2).ToString();
	}

	public static string GetSelectBaseMarkPath()
	{
		return "symbol_mydockselect001";
	}

	/// <summary>
	/// Sorts the region keys as strings and returns the key after currentRegionID. An ID that is
	/// not found, or that is already last, returns currentRegionID unchanged. Because the sort is
	/// by string, "w10" would come before "w2".
	/// </summary>
	public static string GetNextRegionID(string currentRegionID)
	{
		List<string> regionIDs = new List<string>();
		foreach (string current in GameData.instance.regionMapDatas.Keys)
		{
			regionIDs.Add(current);
		}
		regionIDs.Sort();
		int index = 0;
		bool found = false;
		for (int i = 0; i < regionIDs.Count; i++)
		{
			Debug.Log("regionIDs : " + regionIDs[i]);
			if (regionIDs[i].Equals(currentRegionID))
			{
				index = i + 1;
				found = true;
			}
		}
		if (found)
		{
			if (index < regionIDs.Count)
			{
				Debug.Log("next region ID : " + regionIDs[index]);
				return regionIDs[index];
			}
			return currentRegionID;
		}
		return currentRegionID;
	}

	/// <summary>
	/// Returns a new array holding the same eight positions whatever region is passed, so a caller
	/// can change its copy without affecting others.
	/// </summary>
	public static Vector3[] GetGuardianStonePiecePosition(string regionid)
	{
		Vector3[] result = null;
		result = new Vector3[]
		{
			new Vector3(-7.125381f, 64.20514f, 0f),
			new Vector3(-43.54111f, 13.61908f, 0f),
			new Vector3(-1.213959f, -60.31232f, 0f),
			new Vector3(53.77184f, 3.892578f, 0f),
			new Vector3(-48.87917f, -60.31305f, 0f),
			new Vector3(72.83131f, -52.5304f, 0f),
			new Vector3(-88.86366f, -48.63776f, 0f),
			new Vector3(0f, 0f, 0f)
		};
		return result;
	}

	/// <summary>
	/// Regions w1 to w4 get fixed start times and any other ID starts at 0.
	/// </summary>
	public static float GetGuardianStoneAnimationStartTime(string regionid)
	{
		switch (regionid)
		{
		case "w1":
			return 4f;
		case "w2":
			return 2f;
		case "w3":
			return 1f;
		case "w4":
			return 6f;
		default:
			return 0f;
		}
	}

	/// <summary>
	/// Inverse of ConvertJewelRankToInt for ranks 1 to 10; any other rank returns an empty string.
	/// </summary>
	public static string ConvertJewelRankToString(int rank)
	{
		string result = string.Empty;
		switch (rank)
		{
		case 1:
			result = "shard";
			break;
		case 2:
			result = "stone";
			break;
		case 3:
			result = "dice";
			break;
		case 4:
			result = "pillar";
			break;
		case 5:
			result = "tear";
			break;
		case 6:
			result = "marquise";
			break;
		case 7:
			result = "square";
			break;
		case 8:
			result = "hexagon";
			break;
		case 9:
			result = "bead";
			break;
		case 10:
			result = "brilliant";
			break;
		}
		return result;
	}

	/// <summary>
	/// Unknown names, including null, map to 0.
	/// </summary>
	public static int ConvertJewelRankToInt(string rank)
	{
		int result = 0;
		switch (rank)
		{
		case "shard":
			result = 1;
			break;
		case "stone":
			result = 2;
			break;
		case "dice":
			result = 3;
			break;
		case "pillar":
			result = 4;
			break;
		case "tear":
			result = 5;
			break;
		case "marquise":
			result = 6;
			break;
		case "square":
			result = 7;
			break;
		case "hexagon":
			result = 8;
			break;
		case "bead":
			result = 9;
			break;
		case "brilliant":
			result = 10;
			break;
		}
		return result;
	}

	/// <summary>
	/// The five gem names map to "kind", and everything else, including null, maps to "shape".
	/// </summary>
	public static string GetRequiermentType(string input)
	{
		string result = string.Empty;
		switch (input)
		{
		case "diamond":
			result = "kind";
			break;
		case "sapphire":
			result = "kind";
			break;
		case "emerald":
			result = "kind";
			break;
		case "ruby":
			result = "kind";
			break;
		case "eternia":
			result = "kind";
			break;
		default:
			result = "shape";
			break;
		}
		return result;
	}

	public static string GetGameNotice()
	{
		if (GameData.instance.gameNotice == null)
		{
			Debug.Log("notice is null");
			return string.Empty;
		}
		Debug.Log("notice : " + GameData.instance.gameNotice);
		return GameData.instance.gameNotice;
	}

	public static string GetSystemNotice()
	{
		if (GameData.instance.systemNotice == null)
		{
			Debug.Log("notice is null");
			return string.Empty;
		}
		Debug.Log("notice : " + GameData.instance.systemNotice);
		return GameData.instance.systemNotice;
	}

	/// <summary>
	/// Empties systemNotice; gameNotice is left unchanged.
	/// </summary>
	public static void ClearGameNotice()
	{
		GameData.instance.systemNotice = string.Empty;
	}

	/// <summary>
	/// Takes the text before the first '_', e.g. "w1s3_2" becomes "w1s3"; an ID without '_' is
	/// returned whole.
	/// </summary>
	public static string GetOriginStageID(string stageid)
	{
		string[] parts = stageid.Split(new char[]
		{
			'_'
		});
		return parts[0];
	}

	/// <summary>
	/// Takes the text after the first '_', e.g. "w1s3_2" gives "2"; an ID without '_' throws
	/// IndexOutOfRangeException.
	/// </summary>
	public static string GetStageLevel(string stageid)
	{
		string[] parts = stageid.Split(new char[]
		{
			'_'
		});
		return parts[1];
	}

	public static string BindStageIDAndLevel(string stageid, string level)
	{
		return stageid + "_" + level;
	}

	/// <summary>
	/// The missing-key check only logs, so an unknown grade still throws KeyNotFoundException at
	/// the lookup.
	/// </summary>
	public static SocialTreeData GetSocialTreeData(int grade)
	{
		if (!GameData.instance.socialTreeDatas.ContainsKey(grade))
		{
			Debug.Log("grade is null ");
		}
		Debug.Log("grade : " + grade);
		return GameData.instance.socialTreeDatas[grade];
	}

	public static SocialFruitData GetSocialFruitData(int grade)
	{
		if (GameData.instance.socialFruitDatas.ContainsKey(grade))
		{
			return GameData.instance.socialFruitDatas[grade];
		}
		return null;
	}

	/// <summary>
	/// The age is the current time minus the given time. The fruit grade is the first grade in
	/// ascending key order whose maxTime exceeds the age. The last key is never checked. An age
	/// beyond all checked grades gets the second-to-last grade. The result is then capped by the
	/// fruit max grade of the player's tree. At least two fruit rows are required, or grades[Count
	/// - 2] throws.
	/// </summary>
	public static int GetSocialFruitGrade(long time)
	{
		long age = GalreviaTime.GetTime() - time;
		bool olderThanAll = true;
		int grade = 0;
		List<int> grades = GameData.instance.socialFruitDatas.Keys.ToList<int>();
		grades.Sort();
		for (int i = 0; i < grades.Count - 1; i++)
		{
			SocialFruitData socialFruitData = GameData.instance.socialFruitDatas[grades[i]];
			if (age < GameData.instance.socialFruitDatas[grades[i]].maxTime)
			{
				grade = socialFruitData.grade;
				olderThanAll = false;
				break;
			}
		}
		if (olderThanAll)
		{
			grade = GameData.instance.socialFruitDatas[grades[grades.Count - 2]].grade;
		}
		SocialTreeData socialTreeData = GameData.instance.socialTreeDatas[GameData.GetSocialTreeGrade(Player.GetPlayer().AccumulateSP)];
		if (grade > socialTreeData.fruitMaxGrade)
		{
			grade = socialTreeData.fruitMaxGrade;
		}
		return grade;
	}

	/// <summary>
	/// Walks tree rows in ascending key order and returns the first grade whose requirementSP is
	/// above sp. Example: requirements 10, 50 and 100 with sp=60 return the third row's grade. SP
	/// at or above every requirement gets the last row's grade, and an empty table throws.
	/// </summary>
	public static int GetSocialTreeGrade(int sp)
	{
		bool aboveAll = true;
		int grade = 0;
		List<int> grades = GameData.instance.socialTreeDatas.Keys.ToList<int>();
		grades.Sort();
		for (int i = 0; i < grades.Count; i++)
		{
			SocialTreeData socialTreeData = GameData.instance.socialTreeDatas[grades[i]];
			if (sp < socialTreeData.requirementSP)
			{
				grade = socialTreeData.grade;
				aboveAll = false;
				break;
			}
		}
		if (aboveAll)
		{
			grade = GameData.instance.socialTreeDatas[grades[grades.Count - 1]].grade;
		}
		return grade;
	}

	/// <summary>
	/// Counts only non-random quests of the region; random quests are excluded.
	/// </summary>
	public static int GetQuestCount(string regionid)
	{
		int count = 0;
		foreach (QuestData current in GameData.instance.questDatas.Values)
		{
			if (!current.random && current.regionID.Equals(regionid))
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Twenty-four hard-coded stage positions in map order, indexed by GetIndexByStageID.
	/// </summary>
	private static List<Vector3> GetStagePosition()
	{
		return new List<Vector3>
		{
			new Vector3(-107f, 285f, -5f),
			new Vector3(-43f, 474f, -5f),
			new Vector3(138f, 580f, -5f),
			new Vector3(-13f, 717f, -5f),
			new Vector3(167f, 845f, -5f),
			new Vector3(171f, 1050f, -5f),
			new Vector3(-107f, 1111f, -5f),
			new Vector3(-201f, 1331f, -5f),
			new Vector3(-59f, 1499f, -5f),
			new Vector3(115f, 1645f, -5f),
			new Vector3(42f, 1828f, -5f),
			new Vector3(-129f, 1942f, -5f),
			new Vector3(-109f, 2154f, -5f),
			new Vector3(96f, 2180f, -5f),
			new Vector3(179f, 2338f, -5f),
			new Vector3(-29f, 2437f, -5f),
			new Vector3(-205f, 2533f, -5f),
			new Vector3(-141f, 2699f, -5f),
			new Vector3(48f, 2791f, -5f),
			new Vector3(78f, 2985f, -5f),
			new Vector3(-146f, 3091f, -5f),
			new Vector3(-85f, 3294f, -5f),
			new Vector3(111f, 3403f, -5f),
			new Vector3(232f, 3632f, -5f)
		};
	}

	/// <summary>
	/// Builds one list per stage index. Entry k holds two or three points whose y-values lie
	/// between stage k and stage k+1, and the last index (23) gets an empty list.
	/// </summary>
	private static Dictionary<int, List<Vector3>> GetStageRootStonePosition()
	{
		Dictionary<int, List<Vector3>> dictionary = new Dictionary<int, List<Vector3>>();
		for (int i = 0; i < GameData.StagePosition.Count; i++)
		{
			List<Vector3> list = new List<Vector3>();
			switch (i)
			{
			case 0:
				list.Add(new Vector3(-89f, 348f, -5f));
				list.Add(new Vector3(-80f, 394f, -5f));
				break;
			case 1:
				list.Add(new Vector3(16f, 516f, -5f));
				list.Add(new Vector3(64f, 534f, -5f));
				break;
			case 2:
				list.Add(new Vector3(133f, 632f, -5f));
				list.Add(new Vector3(114f, 681f, -5f));
				list.Add(new Vector3(57f, 690f, -5f));
				break;
			case 3:
				list.Add(new Vector3(7f, 778f, -5f));
				list.Add(new Vector3(38f, 825f, -5f));
				list.Add(new Vector3(98f, 837f, -5f));
				break;
			case 4:
				list.Add(new Vector3(183f, 909f, -5f));
				list.Add(new Vector3(183f, 967f, -5f));
				break;
			case 5:
				list.Add(new Vector3(86f, 1048f, -5f));
				list.Add(new Vector3(16f, 1044f, -5f));
				list.Add(new Vector3(-47f, 1075f, -5f));
				break;
			case 6:
				list.Add(new Vector3(-155f, 1162f, -5f));
				list.Add(new Vector3(-194f, 1208f, -5f));
				list.Add(new Vector3(-194f, 1262f, -5f));
				break;
			case 7:
				list.Add(new Vector3(-175f, 1396f, -5f));
				list.Add(new Vector3(-133f, 1447f, -5f));
				break;
			case 8:
				list.Add(new Vector3(13f, 1519f, -5f));
				list.Add(new Vector3(67f, 1531f, -5f));
				list.Add(new Vector3(97f, 1578f, -5f));
				break;
			case 9:
				list.Add(new Vector3(107f, 1708f, -5f));
				list.Add(new Vector3(86f, 1760f, -5f));
				break;
			case 10:
				list.Add(new Vector3(8f, 1883f, -5f));
				list.Add(new Vector3(-13f, 1919f, -5f));
				list.Add(new Vector3(-66f, 1923f, -5f));
				break;
			case 11:
				list.Add(new Vector3(-143f, 2012f, -5f));
				list.Add(new Vector3(-143f, 2087f, -5f));
				break;
			case 12:
				list.Add(new Vector3(-32f, 2151f, -5f));
				list.Add(new Vector3(27f, 2156f, -5f));
				break;
			case 13:
				list.Add(new Vector3(157f, 2213f, -5f));
				list.Add(new Vector3(172f, 2264f, -5f));
				break;
			case 14:
				list.Add(new Vector3(118f, 2384f, -5f));
				list.Add(new Vector3(54f, 2407f, -5f));
				break;
			case 15:
				list.Add(new Vector3(-104f, 2448f, -5f));
				list.Add(new Vector3(-153f, 2478f, -5f));
				break;
			case 16:
				list.Add(new Vector3(-200f, 2596f, -5f));
				list.Add(new Vector3(-185f, 2643f, -5f));
				break;
			case 17:
				list.Add(new Vector3(-79f, 2738f, -5f));
				list.Add(new Vector3(-26f, 2757f, -5f));
				break;
			case 18:
				list.Add(new Vector3(66f, 2849f, -5f));
				list.Add(new Vector3(72f, 2908f, -5f));
				break;
			case 19:
				list.Add(new Vector3(34f, 3035f, -5f));
				list.Add(new Vector3(-4f, 3076f, -5f));
				list.Add(new Vector3(-61f, 3090f, -5f));
				break;
			case 20:
				list.Add(new Vector3(-171f, 3148f, -5f));
				list.Add(new Vector3(-171f, 3206f, -5f));
				list.Add(new Vector3(-146f, 3249f, -5f));
				break;
			case 21:
				list.Add(new Vector3(-21f, 3337f, -5f));
				list.Add(new Vector3(36f, 3362f, -5f));
				break;
			case 22:
				list.Add(new Vector3(164f, 3456f, -5f));
				list.Add(new Vector3(207f, 3496f, -5f));
				list.Add(new Vector3(230f, 3550f, -5f));
				break;
			}
			dictionary.Add(i, list);
		}
		return dictionary;
	}

	public static Vector3 GetStagePosition(string stageid)
	{
		int indexByStageID = GameData.GetIndexByStageID(stageid);
		return GameData.StagePosition[indexByStageID];
	}

	/// <summary>
	/// The first stage returns a new empty list; any other stage returns the cached list of the
	/// stage before it, so the points lead up to the given stage.
	/// </summary>
	public static List<Vector3> GetStageRootStonePosition(string stageid)
	{
		int num = GameData.GetIndexByStageID(stageid);
		List<Vector3> result = new List<Vector3>();
		if (num == 0)
		{
			return result;
		}
		num--;
		return GameData.StageRootStonePosition[num];
	}

	/// <summary>
	/// Splits an ID such as "w3s12" into region code "w", region number 3, stage code "s" and stage
	/// number 12. The first character is the region code. Digits before the first non-digit form
	/// the region number, and that non-digit becomes the stage code. After it every digit is
	/// appended to the stage number while other characters are skipped, so "w3s12_2" yields stage
	/// number 122.
	/// </summary>
	public static ParseStageID GetParsingInfoByStageID(string stageid)
	{
		string regionCode = string.Empty;
		int num = 0;
		string stageCode = string.Empty;
		int num2 = 0;
		bool flag = true;
		bool flag2 = true;
		for (int i = 0; i < stageid.Length; i++)
		{
			if (i == 0)
			{
				regionCode = stageid.Substring(0, 1);
			}
			else
			{
				int num3;
				if (int.TryParse(stageid.Substring(i, 1), out num3) && flag)
				{
					// Digits are accumulated by string concatenation and reparsed: 0 then "3"
					// gives "03", which parses to 3.
					num = int.Parse(num.ToString() + num3.ToString());
				}
				else
				{
					if (flag2)
					{
						stageCode = stageid.Substring(i, 1);
						flag2 = false;
					}
					else
					{
						int num4;
						if (int.TryParse(stageid.Substring(i, 1), out num4))
						{
							num2 = int.Parse(num2.ToString() + num4.ToString());
						}
					}
					flag = false;
				}
			}
		}
		return new ParseStageID
		{
			regionCode = regionCode,
			regionNumber = num,
			stageCode = stageCode,
			stageNumber = num2
		};
	}

	/// <summary>
	/// Returns 0 for the first stage, whose previous ID is itself. Otherwise it returns 0 or 1 when
	/// the previous stage has crystals, and 2 or 3 when it has none. Within each pair, the lower
	/// code means the player's current crystal count meets the stage's unlockCrystalNumber.
	/// </summary>
	public static int CheckStageUnlock(string stageid)
	{
		string previousStageID = GameData.GetPreviousStageID(stageid);
		if (stageid.Equals(previousStageID))
		{
			return 0;
		}
		StageData stageData = GameData.GetStageData(stageid);
		if (Player.GetPlayer().GetStageCrystal(previousStageID) > 0)
		{
			if (Player.GetPlayer().GetCurrentCrystalCount() >= stageData.unlockCrystalNumber)
			{
				return 0;
			}
			return 1;
		}
		else
		{
			if (Player.GetPlayer().GetCurrentCrystalCount() >= stageData.unlockCrystalNumber)
			{
				return 2;
			}
			return 3;
		}
	}

	/// <summary>
	/// In region 1 the stage number drops by one but stops at 1, so "w1s1" returns itself. In later
	/// regions stage 1 moves to the previous region's last stage. Example: if w1 has 5 stages,
	/// "w2s1" gives "w1s5".
	/// </summary>
	public static string GetPreviousStageID(string stageid)
	{
		ParseStageID parsingInfoByStageID = GameData.GetParsingInfoByStageID(stageid);
		string result = string.Empty;
		int num = parsingInfoByStageID.regionNumber;
		int num2 = parsingInfoByStageID.stageNumber;
		if (num == 1)
		{
			if (num2 - 1 > 0)
			{
				num2--;
			}
			result = parsingInfoByStageID.regionCode + num.ToString() + parsingInfoByStageID.stageCode + num2.ToString();
		}
		else
		{
			if (num2 - 1 > 0)
			{
				num2--;
			}
			else
			{
				num--;
				num2 = GameData.GetRegionMapData(parsingInfoByStageID.regionCode + num.ToString()).GetStageCount();
			}
			result = parsingInfoByStageID.regionCode + num.ToString() + parsingInfoByStageID.stageCode + num2.ToString();
		}
		return result;
	}

	/// <summary>
	/// Advances within the region, or moves to stage 1 of the next region. The final stage of the
	/// last region returns itself. The region count doubles as the highest region number, which
	/// assumes regions are numbered 1 to Count. Example: with 5 stages in w1, "w1s5" gives "w2s1".
	/// </summary>
	public static string GetNextStageID(string stageid)
	{
		ParseStageID parsingInfoByStageID = GameData.GetParsingInfoByStageID(stageid);
		string result = string.Empty;
		int num = parsingInfoByStageID.regionNumber;
		int num2 = parsingInfoByStageID.stageNumber;
		if (num2 < GameData.GetRegionMapData(parsingInfoByStageID.regionCode + num.ToString()).GetStageCount())
		{
			num2++;
		}
		else if (num < GameData.GetRegionMapDataKeys().Count)
		{
			num++;
			num2 = 1;
		}
		else
		{
			num = GameData.GetRegionMapDataKeys().Count;
			num2 = GameData.GetRegionMapData(parsingInfoByStageID.regionCode + num.ToString()).GetStageCount();
		}
		result = parsingInfoByStageID.regionCode + num.ToString() + parsingInfoByStageID.stageCode + num2.ToString();
		Debug.Log("nextStageID : " + result);
		return result;
	}

	public static bool CheckRegionLastStage(string stageID)
	{
		ParseStageID parsingInfoByStageID = GameData.GetParsingInfoByStageID(stageID);
		Debug.Log("regioncode : " + parsingInfoByStageID.regionCode + " regionNumber : " + parsingInfoByStageID.regionNumber);
		int num = GameData.GetRegionMapData(parsingInfoByStageID.regionCode + parsingInfoByStageID.regionNumber.ToString()).GetStageCount();
		return parsingInfoByStageID.stageNumber == num;
	}

	/// <summary>
	/// True only for the last stage of region "w4".
	/// </summary>
	public static bool CheckFinalStage(string stageID)
	{
		ParseStageID parsingInfoByStageID = GameData.GetParsingInfoByStageID(stageID);
		return (parsingInfoByStageID.regionCode + parsingInfoByStageID.regionNumber).Equals("w4") && GameData.CheckRegionLastStage(stageID);
	}

	/// <summary>
	/// Turns a stage ID into a zero-based index along the whole map. Region 1 uses stage-1, while
	/// later regions add the stage counts of all earlier regions. Example: if w1 has 6 stages,
	/// "w2s3" gives 6+3-1 = 8.
	/// </summary>
	public static int GetIndexByStageID(string stageid)
	{
		ParseStageID parsingInfoByStageID = GameData.GetParsingInfoByStageID(stageid);
		if (parsingInfoByStageID.regionNumber == 1)
		{
			return parsingInfoByStageID.regionNumber * parsingInfoByStageID.stageNumber - 1;
		}
		int num = 0;
		for (int i = 1; i < parsingInfoByStageID.regionNumber; i++)
		{
			num += GameData.GetRegionMapData(parsingInfoByStageID.regionCode + i.ToString()).GetStageCount();
		}
		num += parsingInfoByStageID.stageNumber;
		return num - 1;
	}

	/// <summary>
	/// Four crystals are counted per stage in the table.
	/// </summary>
	public static int GetTotalCrystalCount()
	{
		return 4 * GameData.instance.stageDatas.Count;
	}

	/// <summary>
	/// Unknown ranks return 0, the same value as "normal".
	/// </summary>
	public static int GetShipRank(string rank)
	{
		int result = 0;
		switch (rank)
		{
		case "normal":
			result = 0;
			break;
		case "special":
			result = 1;
			break;
		case "magic":
			result = 2;
			break;
		case "rare":
			result = 3;
			break;
		}
		return result;
	}

	/// <summary>
	/// Unknown ranks return fully transparent black.
	/// </summary>
	public static Color GetShipRankColor(string rank)
	{
		Color result = new Color(0f, 0f, 0f, 0f);
		switch (rank)
		{
		case "normal":
			result = new Color(0.99607843f, 0.80784315f, 0.14901961f, 1f);
			break;
		case "special":
			result = new Color(0.8117647f, 0.9254902f, 0.69803923f, 1f);
			break;
		case "magic":
			result = new Color(0.64705884f, 0.48235294f, 0.8627451f, 1f);
			break;
		case "rare":
			result = new Color(0.8745098f, 0.09019608f, 0.14509805f, 1f);
			break;
		}
		return result;
	}

	/// <summary>
	/// Combines a size letter and suffix from the piece type with a colour letter from the region.
	/// Example: ACTIVE in w2 gives "stone_sg_002". INACTIVE returns "stone_sb" for every region,
	/// and an unknown region leaves the colour letter empty.
	/// </summary>
	public static string GetGuardianPieceId(string region, GuardianPieceType type)
	{
		string text = string.Empty;
		string text2 = string.Empty;
		switch (type)
		{
		case GuardianPieceType.ACTIVE:
			text2 = "s";
			text = "002";
			break;
		case GuardianPieceType.INACTIVE:
			return "stone_sb";
		case GuardianPieceType.COMPLETE:
			text2 = "s";
			text = "001";
			break;
		case GuardianPieceType.PERPECT:
			text2 = "b";
			text = "001";
			break;
		}
		string text3 = string.Empty;
		switch (region)
		{
		case "w1":
			text3 = "b";
			break;
		case "w2":
			text3 = "g";
			break;
		case "w3":
			text3 = "r";
			break;
		case "w4":
			text3 = "y";
			break;
		}
		return string.Concat(new string[]
		{
			"stone_",
			text2,
			text3,
			"_",
			text
		});
	}

	/// <summary>
	/// Maps gem kinds and shapes to indicator icon names; unknown types return an empty string.
	/// </summary>
	public static string GetJewelTypeID(string type)
	{
		string result = string.Empty;
		switch (type)
		{
		case "diamond":
			result = "icon_itemindicate_005";
			break;
		case "emerald":
			result = "icon_itemindicate_003";
			break;
		case "eternia":
			result = "icon_itemindicate_004";
			break;
		case "ruby":
			result = "icon_itemindicate_001";
			break;
		case "sapphire":
			result = "icon_itemindicate_002";
			break;
		case "bead":
			result = "icon_itemindicate_014";
			break;
		case "brilliant":
			result = "icon_itemindicate_015";
			break;
		case "dice":
			result = "icon_itemindicate_008";
			break;
		case "hexagon":
			result = "icon_itemindicate_013";
			break;
		case "marquise":
			result = "icon_itemindicate_010";
			break;
		case "pillar":
			result = "icon_itemindicate_010";
			break;
		case "shard":
			result = "icon_itemindicate_006";
			break;
		case "square":
			result = "icon_itemindicate_012";
			break;
		case "stone":
			result = "icon_itemindicate_007";
			break;
		case "tear":
			result = "icon_itemindicate_009";
			break;
		}
		return result;
	}
}

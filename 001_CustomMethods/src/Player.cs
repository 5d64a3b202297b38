/*
 * Holds one player's game state: currencies, energy and level, inventory and quick slots, the ship
 * fleet, stage and quest progress, and several friend lists. A single shared instance is stored by
 * SetPlayer and read by GetPlayer, and the static ship methods act on it, so SetPlayer must run
 * before them. Friend data arrives through chains of NetworkManager.Call callbacks: LoadRequests
 * leads to JalsatoLoadFriendComplete, then GamerCheck, then OnGamerInfoLoadComplete.
 * LoadIgnoreFriends starts both the ignore-list lookup and a chain that goes RecommendFriend, then
 * RequestsOf. Currency, xp and energy changes are announced through OnValueChanged with a key and
 * the change amount. The inventory is two parallel slot lists, in which bag b covers slots
 * b*GameData.GetBagSize() onward.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System;

[NetSerializable]
public class Player
{
    /// <summary>
    /// The single instance stored by SetPlayer; RemoveShip dereferences it, so it throws if
    /// SetPlayer has not run.
    /// </summary>
    [NetIgnore]
    private static Player player = null;

    [NetIgnore]
    private Jalsato.User[] jalsatoUsers;
    [NetIgnore]
    private List<Jalsato.User> jalsatoFriends = new List<Jalsato.User>();

    /// <summary>
    /// Filled by OnRecommendInfoLoadComplete; null until that callback arrives, so the Delete
    /// helpers and accessors see null before then.
    /// </summary>
    [NetIgnore]
    private List<GameFriendInfo> levelRecommendFriends;
    /// <summary>
    /// Filled by OnGamerInfoLoadComplete, which then appends platform-dependent extra entries.
    /// </summary>
    [NetIgnore]
    private List<GameFriendInfo> jalsatoRecommendFriends;

    /// <summary>
    /// Filled by OnRequestInfoLoadComplete, which only runs after the recommend request returns.
    /// </summary>
    [NetIgnore]
    private List<GameFriendInfo> waitingFriends;
    /// <summary>
    /// Replaced as a whole by SetIgnoreFriends, so callers holding the old list keep a detached
    /// copy.
    /// </summary>
    [NetIgnore]
    private List<long> ignoreFriends = new List<long>();
    /// <summary>
    /// One entry is appended per SetRecentBattleResult call and none are removed;
    /// GetRecentBattleResult reads only the last two.
    /// </summary>
    [NetIgnore]
    private List<bool> recentBattleResult = new List<bool>();
	[NetIgnore]
	public Battle currentBattle;

    /// <summary>
    /// Filled by OnFriendInfoLoadComplete; AddMyFriend, DeleteMyFriend and SetSweepTime require it
    /// to be non-null.
    /// </summary>
    [NetIgnore]
    private List<GameFriendInfo> myFriends;

    [field: NetIgnore]
    public event ValueChangedDelegate OnValueChanged = delegate(string a, object b) { };

	/// <summary>
	/// Creates no collections; only fields with inline initialisers are non-null afterwards, so
	/// lists such as shipIDs, fleet and fteStatus must be filled before use.
	/// </summary>
	public Player(){

	}

    private long id;
    private string gid;
    private string name;

    /// <summary>
    /// Reset to the current GalreviaTime by RechargeEnergy; AddEnergy leaves it unchanged.
    /// </summary>
    private long regenStartTime;

	[NetIgnore]
	private static Dictionary<long,ShipProperty> ships = new Dictionary<long, ShipProperty> ();
	private List<long> shipIDs;
    /// <summary>
    /// Builds a new list in shipIDs order by looking up each ID in the static table; an ID with no
    /// entry makes the dictionary indexer throw KeyNotFoundException.
    /// </summary>
    public List<ShipProperty> Ships{
        get{
            foreach(long kkk in shipIDs)
                Debug.Log("key : " + kkk);
            List<ShipProperty> shiplist = new List<ShipProperty>();
            foreach (long key in shipIDs){
                    shiplist.Add(ships[key]);
            }
            return shiplist;
        }
    }
  	
    private int energy;
    private int maxEnergy;
    private int xp;
    private int level;
    private int sp;
    private int accumulateSP;

    private int gp;
    private int mc;
    private int mydockTotalPage;

    /// <summary>
    /// Slot 0 is Main, 1 and 2 are assistants, 3 is Supporter (see SetFleetPosition); 0 marks an
    /// empty slot, as RemoveShip and ReleaseSupporter write.
    /// </summary>
    private List<long> fleet;

    /// <summary>
    /// Number of unlocked bags, raised by AddBags up to 4; every whole-inventory scan stops at
    /// NBags() * bag size.
    /// </summary>
    public int nBags = 0;

    /// <summary>
    /// Slot i holds an item ID (null when empty) and inventoryCount[i] holds its stack size; the
    /// two lists must stay index-aligned.
    /// </summary>
    private List<string> inventoryItemData;
    private List<int> inventoryCount;

    /// <summary>
    /// Kept by SetStageCrystal as the sum of the best crystal count per stage; it is not recomputed
    /// from stageHistory.
    /// </summary>
    public int totalCrystal;
    private List<string> clearedStageIDs;
    private Dictionary<string, int> stageHistory; //Stage ID, crystalCount
    private Dictionary<string, int> regionHistory; //Region ID, guardian stone count

    private List<string> clearedQuestIDs;
    private Dictionary<string, string> currentQuest; //regionID, questid

    private string lastQuestID;
    private List<string> unlockRegionIDs;

    /// <summary>
    /// Returns the live list, so changes by callers change the player's inventory directly.
    /// </summary>
    public List<string> InventoryItemData(){
        return inventoryItemData;
    }
    public List<int> InventoryCount(){
        return inventoryCount;
    }

    private string lastStageID;

    private List<string> battleQuickSlotIDs;
    private List<int> battleQuickSlotCount;
    /// <summary>
    /// Each inner list holds two longs: index 0 is the grade and index 1 the start time, as
    /// AddSocialFruit writes them.
    /// </summary>
    private List<List<long>> socialFruits;
	public enum FleetPosition{
		Main,
		AssistantFirst,
		AssistantSecond,
        Supporter,
		Idle
	}

    /// <summary>
    /// Key-value flags; GetEnding treats the mere presence of a key as true.
    /// </summary>
    private Dictionary<string, string> fteStatus;

    public string GetFTE(string key)
    {
        if (fteStatus.ContainsKey(key))
        {
            return fteStatus[key];
        }
        else
        {
            return null;
        }
    }
    /// <summary>
    /// A null value removes the key and returns before any server call; the default empty string
    /// still creates or overwrites the key. The local change happens first, and with sync the
    /// server call's result is ignored.
    /// </summary>
    public void SetFTE(string key, string value = "", bool sync = false)
    {
        if(value == null)
        {
            fteStatus.Remove(key);
            return;
        }
        if (fteStatus.ContainsKey(key))
        {
            fteStatus[key] = value;
        }
        else
        {
            fteStatus.Add(key, value);
        }
        if (sync == true)
		{
			NetworkManager.Call<bool>((isSuccess) => {}, "FTEService.setFTE", key, value);
		}
    }

    /// <summary>
    /// True for any stored value, including the empty string SetFTE uses by default.
    /// </summary>
    public bool GetEnding(string key)
    {
        if (fteStatus.ContainsKey(key))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Always synchronises with the server, unlike a plain SetFTE call.
    /// </summary>
    public void SetEnding(string key, string value)
    {
        SetFTE(key, value, true);
    }

    /// <summary>
    /// Static, set by JalsatoLoadFriendComplete and read by OnGamerInfoLoadComplete on mobile, so
    /// that callback depends on the earlier one having stored it.
    /// </summary>
    static List<IUserProfile> allFriends;

    public int GetGP()
    {
      return this.gp;
    }

    /// <summary>
    /// A coroutine, so it must be run with StartCoroutine; after the delay it shows the line
    /// translated by L.T, spoken by LINA, and calls del when the NPC sequence ends.
    /// </summary>
    public static IEnumerator ShowingNPC(float time, string line, ValueChangedDelegate del, bool left=true)
    {
        yield return new WaitForSeconds(time);
        NPC npc = NPC.Create();
        npc.OnEnd = del;
        npc.AddNPC( NPC_NAME.LINA, L.T(line), left);
        npc.Play();
    }

    public void LoadFriends()
    {
        // Asynchronous; myFriends keeps its previous value until OnFriendInfoLoadComplete runs.
        NetworkManager.Call<List<FriendRelation>>(OnFriendInfoLoadComplete, "FriendRelationService.FriendsOf", this.id);
    }
    /// <summary>
    /// Makes one GameFriendInfo per distinct leftPlayerID, keeping the first relation seen; left
    /// IDs 5, 7, 5 give entries for 5 and 7 only. A null list yields an empty list, and sweepTime
    /// is not copied.
    /// </summary>
    private List<GameFriendInfo> ChangeTempleteRelationLeft(List<FriendRelation> friendRelations)
    {
        if (friendRelations == null)
            return new List<GameFriendInfo>();
        int nPlayers = friendRelations.Count;
        HashSet<long> existFriends = new HashSet<long>();
        List<GameFriendInfo> result = new List<GameFriendInfo>();
        for (int i = 0; i < nPlayers; i++)
        {
            FriendRelation friendRelation = friendRelations[i];
            if (existFriends.Contains(friendRelation.leftPlayerID))
                continue;
            existFriends.Add(friendRelation.leftPlayerID);
            GameFriendInfo gamer = new GameFriendInfo(friendRelation.leftPlayerID);
            gamer.level = friendRelation.playerLevel;
            gamer.name = friendRelation.playerName;
            gamer.shipProperty = friendRelation.shipProperty;
            gamer.time = friendRelation.time;
            result.Add(gamer);
        }
        return result;
    }

    /// <summary>
    /// Same as the left-side version but keyed on rightPlayerID, and it also copies sweepTime.
    /// </summary>
    private List<GameFriendInfo> ChangeTempleteRelationRight(List<FriendRelation> friendRelations)
    {
        if (friendRelations == null)
            return new List<GameFriendInfo>();
        int nPlayers = friendRelations.Count;
        HashSet<long> existFriends = new HashSet<long>();
        List<GameFriendInfo> result = new List<GameFriendInfo>();
        for (int i = 0; i < nPlayers; i++)
        {
            FriendRelation friendRelation = friendRelations[i];
            if (existFriends.Contains(friendRelation.rightPlayerID))
                continue;
            existFriends.Add(friendRelation.rightPlayerID);
            GameFriendInfo gamer = new GameFriendInfo(friendRelation.rightPlayerID);
            gamer.level = friendRelation.playerLevel;
            gamer.name = friendRelation.playerName;
            gamer.shipProperty = friendRelation.shipProperty;
            gamer.time = friendRelation.time;
            gamer.sweepTime = friendRelation.sweepTime;
            result.Add(gamer);
        }
        return result;
    }

    /// <summary>
    /// No de-duplication, and time is fixed at 0; each player's first ship comes from Ships[0],
    /// which throws when that player has no ships.
    /// </summary>
    private List<GameFriendInfo> ChangeTempleteRelationString(List<Player> players)
    {
        if (players == null)
            return new List<GameFriendInfo>();
        int nPlayers = players.Count;
        List<GameFriendInfo> result = new List<GameFriendInfo>();
        for (int i = 0; i < nPlayers; i++)
        {
            GameFriendInfo gamer = new GameFriendInfo(players[i].ID);
            gamer.level = players[i].LEVEL;
            gamer.name = players[i].Name;
            gamer.shipProperty = players[i].Ships[0];
            gamer.time = 0;
            result.Add(gamer);
        }
        return result;
    }

    public void OnFriendInfoLoadComplete(List<FriendRelation> friendRelations)
    {
        // Friends are taken from the right side of each relation, while the recommend and request
        // lists use the left side.
        myFriends = ChangeTempleteRelationRight(friendRelations);
    }
    public void OnRecommendInfoLoadComplete(List<FriendRelation> friendRelations)
    {
        levelRecommendFriends = ChangeTempleteRelationLeft(friendRelations);
        // The request list is fetched only after recommendations arrive, so waitingFriends fills
        // second.
        NetworkManager.Call<List<FriendRelation>>(OnRequestInfoLoadComplete, "FriendRelationService.RequestsOf", this.id);
    }
    public void OnRequestInfoLoadComplete(List<FriendRelation> friendRequests)
    {
        waitingFriends = ChangeTempleteRelationLeft(friendRequests);

    }
    /// <summary>
    /// On mobile, each profile in allFriends whose id equals no relation's gid is appended as a
    /// non-gamer entry, then "loadgamerinfor" is raised. The check compares every profile with
    /// every relation.
    /// </summary>
    public void OnGamerInfoLoadComplete(List<FriendRelation> friendRelations)
    {
        Debug.Log("OnGamerInfoLoadComplete");
        jalsatoRecommendFriends = ChangeTempleteRelationLeft(friendRelations);
        int nPlayers = friendRelations.Count;
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            int nAllFriends = allFriends.Count;
            Debug.Log("nPlayers : " + nPlayers);
            Debug.Log("nAllFriends : " + nAllFriends);
            for (int i = 0; i < nAllFriends; i++)
            {
                IUserProfile userProfile = allFriends[i];
                Debug.Log("currentUser.userName" + userProfile.userName);
                bool isSame = false;
                for (int j = 0; j < nPlayers; j++)
                {
                    if (userProfile.id == friendRelations[j].gid)
                    {
                        Debug.Log("currentUser.id " + userProfile.id + " friendRelations[j].gid : " + friendRelations[j].gid);
                        isSame = true;
                    }
                }
                if (!isSame)
                {
                    Debug.Log("!same id " + userProfile.id);
                    GameFriendInfo gamer = new GameFriendInfo(false, userProfile.userName, userProfile.image, 0, userProfile.id);
                    Debug.Log(userProfile.userName);
                    jalsatoRecommendFriends.Add(gamer);
                }
            }
            Debug.Log("before loadgamerinfor");
            this.OnValueChanged("loadgamerinfor", string.Empty); //Just notice to FriendListController
        }
        else
        {
            GameFriendInfo test = new GameFriendInfo(false, "1");
            test.gid = "0";
            jalsatoRecommendFriends.Add(test);
            test = new GameFriendInfo(false, "2");
            test.gid = "1";
            jalsatoRecommendFriends.Add(test);
            test = new GameFriendInfo(false, "3");
            test.gid = "2";
            jalsatoRecommendFriends.Add(test);
        }

    }
    public void JalsatoLoadFriendComplete(List<IUserProfile> result)
    {
        // Stored before anything else because OnGamerInfoLoadComplete reads it later; on
        // non-mobile platforms this is null.
        allFriends = result;//for load complete jalsato

        List<string> friendsGID = new List<string>();
        // Only mobile collects gids and raises "loadfriendcomplete"; elsewhere result is not
        // touched and an empty gid list is sent.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            int nAllFriends = result.Count;
            Debug.Log("Jalsato Friend Number");
            Debug.Log(nAllFriends);
            for (int i = 0; i < nAllFriends; i++)
            {
                friendsGID.Add(result[i].id);
            }
            this.OnValueChanged("loadfriendcomplete", string.Empty); //Just notice to FriendListController
        }

        // Sent on every platform, so OnGamerInfoLoadComplete always follows.
        NetworkManager.Call<List<FriendRelation>>(OnGamerInfoLoadComplete, "FriendRelationService.GamerCheck", friendsGID);
    }

    public void OnIgnoreFriendsLoadComplete(List<long> ignoredFriends)
    {
        Debug.Log("OnIgnoreFriendsLoadComplete  ignoredCount : " + ignoreFriends);
        foreach (long test in ignoreFriends)
        {
            Debug.Log(test);
        }
        // Replaces the whole ignore list with the server's ID list.
        this.SetIgnoreFriends(ignoredFriends);
    }

    public void LoadedIgnoreFriends(List<string> ignoredFriendsGid)
    {
        Debug.Log("LoadedIgnoreFriends count : " + ignoredFriendsGid.Count);
        // The platform friend service reports gids; IDTransform converts them to player IDs before
        // they are stored.
        NetworkManager.Call<List<long>>(OnIgnoreFriendsLoadComplete, "FriendRelationService.IDTransform", ignoredFriendsGid);
    }
    public void LoadIgnoreFriends()
    {
        // Skipped entirely while GameConfig.loadingFriend is set; otherwise the ignore lookup and
        // the recommend chain run side by side, in no fixed order of completion.
        if (!GameConfig.loadingFriend)
        {
            MyJalsato.IgnoreFriends(LoadedIgnoreFriends);
            NetworkManager.Call<List<FriendRelation>>(OnRecommendInfoLoadComplete, "FriendRelationService.RecommendFriend", this.id);
        }
    }

    public void LoadRequests()
    {
        // On other platforms the callback is called directly with null, which keeps the rest of
        // the chain running.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
            MyJalsato.LoadFriends(JalsatoLoadFriendComplete); //When complete call JalsatoLoadFriendComplete
        else
            this.JalsatoLoadFriendComplete(null);
    }

	/// <summary>
	/// Adds or overwrites entries in the static table only; shipIDs is left unchanged, so Ships
	/// does not list the new ships.
	/// </summary>
	public static void SetShips(List< ShipProperty> shipList){
		foreach(ShipProperty sp in shipList){
			ships[sp.ID] = sp;
		}
	}

	/// <summary>
	/// Removes the ship from the table and from the stored player's list, then writes 0 into any
	/// fleet slot holding it.
	/// </summary>
	public static void RemoveShip(long shipid){
		ships.Remove (shipid);
		player.shipIDs.Remove (shipid);
		for (int i = 0; i < player.fleet.Count; i++) {
			if(player.fleet[i]!=0){
				if(player.fleet[i]==shipid)
					player.fleet[i]=0;
			}
		}
	}

	/// <summary>
	/// Unlike SetShips, also adds the ID to this player's list, so a repeated ID appears twice in
	/// Ships; then notifies EventManager.
	/// </summary>
	public void AddShip(ShipProperty ship){
		ships [ship.ID] = ship;
		shipIDs.Add (ship.ID);
        EventManager.NewShip();
        return;
	}

	/// <summary>
	/// Adds or replaces the table entry; the logging lists every stored key on each call.
	/// </summary>
	public static void SetShip(ShipProperty ship){
        Debug.Log("target id : " + ship.ID);
        foreach (long key in ships.Keys){
            Debug.Log("ship id : " + key);
        }
		if (ships.ContainsKey (ship.ID)) {
            Debug.Log("set ship : " + ship.APPlus);
            ships[ship.ID] = ship;
        }else {
            ships.Add(ship.ID, ship);
        }
	}

	/// <summary>
	/// Throws KeyNotFoundException for an unknown ID; FindShipProperty returns null in that case.
	/// </summary>
	public static ShipProperty GetShip(long shipid) {
        Debug.Log("get ship : " + ships[shipid].APPlus);
       
        return ships[shipid];
    }

	public static void SetPlayer (Player pl){
		Player.player = pl;
		Debug.Log ("Player reload.");
	}

	public static Player GetPlayer (){
		return Player.player;
	}

	public string GetGID(){
		return this.gid;
	}

//  delete element of given id.
    public bool DeleteElement(List<GameFriendInfo> list, long id)
    {
        // Removes only the first matching entry and stops; returns false with nothing changed if
        // none matches. A null list throws.
        int nPlayers = list.Count;
        bool isSuccess = false;
        for (int recommendIndex = 0; recommendIndex < nPlayers; recommendIndex++)
        {
            if (list[recommendIndex].UserId() == id)
            {
                list.RemoveAt(recommendIndex);
                isSuccess = true;
                break;
            }
        }
        return isSuccess;
    }

    //delete element of given name.
    public bool DeleteElement(List<GameFriendInfo> list, string name)
    {
        // Matches on display name, so of two entries with the same name only the earlier is
        // removed.
        int nPlayers = list.Count;
        bool isSuccess = false;
        for (int recommendIndex = 0; recommendIndex < nPlayers; recommendIndex++)
        {
            if (list[recommendIndex].name == name)
            {
                list.RemoveAt(recommendIndex);
                isSuccess = true;
                break;
            }
        }
        return isSuccess;
    }

    //delete element of given id.
    public bool DeleteElement(List<WaitingFriendInfo> list, long id)
    {
        // Same first-match removal as the other overloads, for WaitingFriendInfo lists.
        int nPlayers = list.Count;
        bool isSuccess = false;
        for (int recommendIndex = 0; recommendIndex < nPlayers; recommendIndex++)
        {
            if (list[recommendIndex].UserId() == id)
            {
                list.RemoveAt(recommendIndex);
                isSuccess = true;
                break;
            }
        }
        return isSuccess;
    }
    // Using delete element in jalsatoRecommendFriends
    public bool DeleteJalsatoRecommendFriend(long id)
    {
        return DeleteElement(jalsatoRecommendFriends, id);
    }

    //delete jalsato Invite friend
    public bool DeleteJalsatoInviteFriend(string name)
    {
        return DeleteElement(jalsatoRecommendFriends, name);
    }

    // Using delete element in levelRecommendFriends
    public bool DeleteLevelRecommendFriend(long id)
    {
        return DeleteElement(levelRecommendFriends, id);
    }


    // Using delete element in waitingFriends
    public bool DeleteWaitingFriend(long id)
    {
        return DeleteElement(waitingFriends, id);
    }
    // Using delete element in myFriends
    public bool DeleteMyFriend(long id)
    {
        return DeleteElement(myFriends, id);
    }

    // Using add element in myFriends
    public bool AddMyFriend(GameFriendInfo info)
    {
        // No duplicate check; always returns true.
        myFriends.Add(info);
        return true;
    }

    public List<GameFriendInfo> MyFriends()
    {
        return myFriends;
    }

    /// <summary>
    /// Stamps every entry with that player ID, not only the first, with the current GalreviaTime.
    /// </summary>
    public void SetSweepTime(long friendPlayerID)
    {
        for (int i = 0; i < myFriends.Count; i++)
        {
            if (myFriends[i].PlayerID() == friendPlayerID)
            {
                myFriends[i].sweepTime = GalreviaTime.GetTime();
            }
        }
    }

    // list friends info
    public List<GameFriendInfo> LevelRecommendFriends()
    {
        return levelRecommendFriends;
    }
    
    public List<GameFriendInfo> JalsatoRecommendFriends()
    {
        return jalsatoRecommendFriends;
    }

    public List<GameFriendInfo> WaitingFriends()
    {
        return waitingFriends;
    }

    public List<long> IgnoreFriends()
    {
        return ignoreFriends;
    }

    //end friend info

    public void SetIgnoreFriends(List<long> ignoreFriends)
    {
        this.ignoreFriends = ignoreFriends;
    }

    public int LEVEL
    {
        get
        {
            return this.level;
        }
        set
        {
            this.level = value;
        }
    }

    public int XP
    {
        get
        {
            return this.xp;
        }
        set
        {
            this.xp = value;
        }
    }

    public int GP{
		get {
      			return this.gp;
    		}
		set {
      			this.gp = value;
    		}
	}

    public int SP
    {
        get{
                return this.sp;      
        }
        set{
                this.sp = value;
        }
    }

    /// <summary>
    /// Read-only; AddSP raises it, but UseSP does not lower it, so it counts all SP ever earned.
    /// </summary>
    public int AccumulateSP
    {
        get
        {
            return accumulateSP;
        }
    }

    public int MC
    {
		get {
      		return this.mc;
    	}
		set {
      			this.mc = value;
    		}
	}

    public int Energy
    {
        get
        {
            return this.energy;
        }
        set
        {
            this.energy = value;
        }
    }

    public int MaxEnergy
    {
        get
        {
            return this.maxEnergy;
        }
        set
        {
            this.maxEnergy = value;
        }
    }

    public long RegenStartTime
    {
        get
        {
            return this.regenStartTime;
        }
        set
        {
            this.regenStartTime = value;
        }
    }

    /// <summary>
    /// Taken from GameData, so it is the same for every player.
    /// </summary>
    public int RegenUnitInterval
    {
        get
        {
            return GameData.GetRegenUnitInterval();
        }
    }

    public int RegenUnitAmount
    {
        get
        {
            return GameData.GetRegenUnitAmount();
        }
    }

    public long ID
    {
        get
        {
            return this.id;
        }
        set
        {
            this.id = value;
        }
    }

    public string Name
    {
        get
        {
            return this.name;
        }
        set
        {
            this.name = value;
        }
    }

    public void AddGP(int gp)
    {
        // Only zero is skipped; a negative amount lowers gp and raises the event with that
        // negative value.
        if (gp == 0)
        {
            return;
        }
        this.gp += gp;
        this.OnValueChanged("gp", gp);
    }

    /// <summary>
    /// On failure gp is unchanged; on success the event carries the negative change, e.g. gp 100,
    /// UseGP(30) gives gp 70 and ("gp", -30).
    /// </summary>
    public bool UseGP(int gp)
    {
        if (this.gp < gp)
        {
            return false;
        }
        this.gp -= gp;
        this.OnValueChanged("gp", -1 * gp);
        return true;
    }

    public void AddMC(int mc)
    {
        // Unlike AddGP, zero and negative amounts are both ignored.
        if (mc <= 0)
        {
            return;
        }
        this.mc += mc;
        this.OnValueChanged("mc", mc);
    }

    public bool UseMC(int mc)
    {
        if (this.mc < mc)
        {
            return false;
        }
        this.mc -= mc;
        this.OnValueChanged("mc", -1 * mc);
        return true;
    }

    public void AddXp(int xp)
    {
        if (xp <= 0)
        {
            return;
        }
        this.xp += xp;
        this.OnValueChanged("xp", xp);
        // At most one level is gained per call, on a strict greater-than test. If the table listed
        // 100 for level 4, a level-3 player at 90 xp would reach level 4 with AddXp(15), since 105
        // > 100.
        if (this.XP > PlayerData.Get(this.LEVEL+1).xp)
        {
            this.LEVEL++;
            // MaxEnergy is updated before the recharge so the refill uses the new level's cap;
            // RechargeEnergy also resets RegenStartTime.
            this.MaxEnergy = PlayerData.Get(this.LEVEL).energy;
            this.OnValueChanged("levelup", this.LEVEL);
            
            this.RechargeEnergy(this.maxEnergy - this.energy);
            Debug.Log("Levelup!!!!!!!!!!!!!!!!!");            
        }
    }

    public void AddSP(int sp)
    {
        if (sp <= 0)
        {
            return;
        }
        this.sp += sp;
        // Also added to the lifetime total that UseSP never lowers.
        this.accumulateSP += sp;
        this.OnValueChanged("sp", sp);
    }
 
    public bool UseSP(int sp)
    {
        if (this.sp < sp)
        {
            return false;
        }
        this.sp -= sp;
        this.OnValueChanged("sp", -1 * sp);
        return true;
    }

    public void AddEnergy(int energy)
    {
        // Clamps at maxEnergy and reports only what was really added: energy 8, max 10, add 5
        // gives 10 and ("addEnergy", 2). When energy is already at or above max, nothing changes
        // and no event is raised.
        if (this.energy + energy > this.maxEnergy )
        {
            if (this.energy < this.maxEnergy)
            {
                int difenergy = (this.energy + energy) - this.maxEnergy;
                int realenergy = this.maxEnergy - this.energy;
                if (realenergy > 0)
                {
                    this.OnValueChanged("addEnergy", realenergy);
                    this.energy = this.maxEnergy;
                }
            }
        }
        else
        {
            this.OnValueChanged("addEnergy", energy);
            this.energy += energy;
        }

    }

    /// <summary>
    /// No clamp: energy may exceed maxEnergy. The event fires before the change, and the regen
    /// timer restarts.
    /// </summary>
    public void RechargeEnergy(int amount){
        this.OnValueChanged("addEnergy", amount);
        this.energy += amount;
		this.RegenStartTime = GalreviaTime.GetTime();
	}

    public bool UseEnergy(int energy)
    {
        // On failure energy is unchanged and no event is raised.
        if (this.energy < energy)
        {
            return false;
        }
        this.energy -= energy;
        Debug.Log("OnUsedEnergy " + energy );

        this.OnValueChanged("useEnergy", energy);
        return true;
    }

    

    public void AddclearedStageID(string stageid)
    {
        clearedStageIDs.Add(stageid);
    }

    public int NBags()
    {
        return nBags;
    }

    /// <summary>
    /// Allows at most 4 bags.
    /// </summary>
    public bool AddBags()
    {
        int maxBag = nBags;
        if (maxBag >= 4)
        {
            Debug.Log("You can't add more bag");
            return false;
        }
        nBags++;
        return true;
    }

    /// <summary>
    /// Searches only bag bagNumber's slots. The first empty slot receives the whole item.number at
    /// once; otherwise the stack is spread over same-ID slots, but only if their free room covers
    /// all of it, so a partial fit changes nothing and returns false.
    /// </summary>
    public bool PutIntoBag(int bagNumber, ItemProperty item)
    {
		int bagSize = GameData.GetBagSize();
		
		int baseIndex = bagNumber*bagSize;
		int invalidIndex = -1;
		
		for(int i=0; i<bagSize; i++){
			int checkedIndex = i+baseIndex;
			if(inventoryItemData[checkedIndex]==null){
				invalidIndex = checkedIndex;
				break;
			}
		}
		
		if(invalidIndex!=-1){
			AddItemAt(invalidIndex, item);
			return true;
		}
		
		int emptySpaceInExist = 0;
		
		for(int i=0; i<bagSize; i++){
			int checkedIndex = i+baseIndex;
			if(inventoryItemData[checkedIndex]==item.ID){  //check the same item
				int leftSpace = ItemData.Get(item.ID).maxBundle - inventoryCount[checkedIndex];
				emptySpaceInExist += leftSpace;
			}
		}
		
		// Example: maxBundle 10, matching slots holding 7 and 9, item.number 3: room is 3 + 1 = 4,
		// so the item fits. The first slot takes 3 and the second takes 0.
		if(emptySpaceInExist < item.number){
			return false;
		}
		
		int givenItems = item.number;
		for(int i=0; i< bagSize; i++){
			int checkedIndex = i+baseIndex;
			if(inventoryItemData[checkedIndex]==item.ID){  //check the same item
				int leftSpace = ItemData.Get(item.ID).maxBundle - inventoryCount[checkedIndex];
				int giveItemNumber = Mathf.Min(leftSpace, givenItems);//num of item could put into
				// Writes through GetPlayer(), so the stored player's inventory is changed, not
				// necessarily this instance's.
				Player.GetPlayer().AddItemAtExisting(checkedIndex, Mathf.Min(leftSpace, giveItemNumber)); //give itemnums which can put into inventory
				givenItems-=giveItemNumber;      // left item's num
			}
		}
		
		
		if(givenItems==0)
			return true;
		else
			Debug.Log("Something Wrong");
		return false;
	}

	/// <summary>
	/// Only counts slots in unlocked bags, so items outside NBags() * bag size are ignored.
	/// </summary>
	public int CountItem(string itemid){
		// find in bag
		int nInventory = NBags() * GameData.GetBagSize();
		int result = 0;
		for(int i=0; i< nInventory; i++){
			if(inventoryItemData[i] == itemid){
				result+=inventoryCount[i];
			}
		}
		return result;
	}

    /// <summary>
    /// Has no bounds check, so an out-of-range index throws; GetItem returns null instead.
    /// </summary>
    public ItemData GetItemData(int index)
    {
        if (inventoryItemData[index] == null)
        {
            return null;
        }
        else{
            return ItemData.Get(inventoryItemData[index]);
        }
    }

	/// <summary>
	/// Returns a new ItemProperty built from the slot, so changing it does not write back to the
	/// inventory.
	/// </summary>
	public ItemProperty GetItem(int index){
		if(inventoryItemData.Count <= index || index <0){
			return null;
		}
		if(inventoryItemData[index]==null){
			return null;
		}

		ItemProperty tempitem = new ItemProperty(ItemData.Get(inventoryItemData[index]), inventoryCount[index]);
		return tempitem;
	}
	
	/// <summary>
	/// Adds first, then undoes the change when it would pass maxBundle: max 10, count 8, add 3
	/// gives 11, so the count returns to 8 and the result is false.
	/// </summary>
	public bool AddItemAtExisting(int place, int number){
		inventoryCount[place] += number;
		if(ItemData.Get(inventoryItemData[place]).maxBundle < inventoryCount[place]){
			inventoryCount[place] -= number;
			return false;
		}
		return true;
	}
	
	public bool AddItemAt(int place, ItemProperty ip){
		if(inventoryItemData[place]!=null)
			return false;
		inventoryItemData[place] = ip.ID;
		inventoryCount[place] = ip.number;
		return true;
	}
	
	/// <summary>
	/// An empty ID returns 0 without adding anything, the same value as a complete success.
	/// </summary>
	public int AddItem(string itemId){
        if (itemId.Equals(string.Empty))
        {
            return 0;
        }
        else
        {
            return AddItem(itemId, 1);
        }
	}
	
	/// <summary>
	/// The first pass tops up existing stacks of the same ID, and the second pass fills empty slots
	/// up to maxBundle each; it returns the count that did not fit. With max 10, one slot at 7 and
	/// n 15: 3 go into that slot, then 10 and 2 into new slots, and the result is 0.
	/// </summary>
	public int AddItem(string itemId, int n){
		int nInventory = NBags() * GameData.GetBagSize();
		int remains = n;
		for(int i=0; i< nInventory; i++){
			if(remains==0)
				break;
            if (inventoryItemData[i] == null)
            {
                continue;
            }
			if(inventoryItemData[i]==itemId){
				int emptySpace = ItemData.Get(itemId).maxBundle - inventoryCount[i];
				emptySpace = Mathf.Min(emptySpace, remains);
				remains-=emptySpace;
				inventoryCount[i]+=emptySpace;
			}
		}
		
		for(int i=0; i< nInventory; i++){
			if(remains==0)
				break;
			if(inventoryItemData[i]==null){
				inventoryItemData[i]=itemId;
				int newItemSpace = ItemData.Get(itemId).maxBundle;
				newItemSpace = Mathf.Min(newItemSpace, remains);
				remains-=newItemSpace;
				inventoryCount[i]+=newItemSpace;
			}
		}
		return remains;
	}
	
	public int AddItem(ItemProperty property){
		return this.AddItem(property.ID, property.number);
	}

    /// <summary>
    /// Both slots must be occupied. The contents are swapped; if both hold the same ID in different
    /// slots they merge into place, with overflow left in the dragged slot. For example, 6 + 7 with
    /// max 10 gives 10 and 3.
    /// </summary>
    public bool SwapItem(int mDraggedPlace, int place)
    {
        ItemProperty draggedItem = Player.GetPlayer().GetItem(mDraggedPlace);
        ItemProperty droppedItem = Player.GetPlayer().GetItem(place);

        if (droppedItem == null || draggedItem == null)
        {
            Debug.Log("At least One side of itemSwap is null");
            return false;
        }

        this.inventoryItemData[mDraggedPlace] = droppedItem.ID;
        this.inventoryCount[mDraggedPlace] = droppedItem.number;

        this.inventoryItemData[place] = draggedItem.ID;
        this.inventoryCount[place] = draggedItem.number;

        if (place != mDraggedPlace)
        {
            if (draggedItem.ID == droppedItem.ID)
            {
                int totalnumber = draggedItem.number + droppedItem.number;
                int maxBundle = ItemData.Get(draggedItem.ID).maxBundle;
                if (totalnumber <= maxBundle)
                {
                    this.inventoryItemData[mDraggedPlace] = null;
                    this.inventoryCount[mDraggedPlace] = 0;
                    this.inventoryCount[place] = totalnumber;
                }
                else
                {
                    this.inventoryCount[place] = maxBundle;
                    this.inventoryCount[mDraggedPlace] = totalnumber - maxBundle;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Always succeeds; an out-of-range place throws.
    /// </summary>
    public bool DeleteItemAllAt(int place)
    {
        this.inventoryItemData[place] = null;
        this.inventoryCount[place] = 0;
        return true;
    }

    public int DeleteItem(string itemId)
    {
        return DeleteItem(itemId, 1);
    }

    //Delete 할 아이템의 남은 갯수 반환
    public int DeleteItem(string itemId, int n)
    {
        // Walks slots from lowest to highest, clearing a slot's ID when its count reaches 0; with
        // 4 and 5 in two slots and n 6, the first is emptied and the second left at 3. Removals
        // are kept even when the result is above 0.
        int nInventory = NBags() * GameData.GetBagSize();
        List<int> deleteIndex = new List<int>();
        int remains = n;
        for (int i = 0; i < nInventory; i++)
        {
            if (remains == 0)
                break;
            if (inventoryItemData[i] == null)
            {
                continue;
            }
            if (inventoryItemData[i] == itemId)
            {
                int removeNumber = inventoryCount[i];
                removeNumber = Mathf.Min(removeNumber, remains);
                remains -= removeNumber;
                inventoryCount[i] -= removeNumber;
                if (inventoryCount[i] == 0)
                {
                    inventoryItemData[i] = null;
                }
            }
        }
        return remains;
    }

    public int DeleteItem(ItemProperty ip, int n)
    {
        return DeleteItem(ip.ID, n);
    }

    public int DeleteItem(ItemProperty ip)
    {
        return DeleteItem(ip.ID, ip.number);
    }

    public bool IsInventoryFull()
    {
        // Only unlocked bags are checked, so with zero bags the inventory counts as full.
        int nEquipSlot = NBags() * GameData.GetBagSize();
        for (int i = 0; i < nEquipSlot; i++)
        {
            if (inventoryItemData[i] == null)
            {

                return false;
            }
        }
        return true;
    }

	/// <summary>
	/// The slot is cleared even when AddItem returns leftovers; in that case the result is false.
	/// </summary>
	public bool UnEquipQuickSlot(int index){
		if(battleQuickSlotIDs[index]==null)
			return false;
		bool result = false;
		int retval = this.AddItem(battleQuickSlotIDs[index], battleQuickSlotCount[index]);
		battleQuickSlotIDs[index]=null;
		battleQuickSlotCount[index]=0;
		if(retval == 0)
			result =  true;
		else
			result =  false;
		return result;
	}
	
	/// <summary>
	/// Scans every slot in the list, not only unlocked bags, and adds an ID once per slot holding a
	/// "part" item.
	/// </summary>
	public List<string> GetEnchantItems(){
		List<string> result = new List<string>();
		foreach(string item in inventoryItemData){
			if(item!=null){
				ItemData data = ItemData.Get(item);
				if(data.type=="part")
					result.Add(item);
			}
		}
		return result;
	}

	public ItemData GetQuickSlotItemData(int index){
		if(battleQuickSlotIDs[index]!=null)
			return ItemData.Get(battleQuickSlotIDs[index]);
		else
			return null;
	}

	public string GetQuickSlot (int index){
		return battleQuickSlotIDs [index];
	}
	
	public int GetQuickSlotCount(int index){
		return battleQuickSlotCount[index];
	}

	/// <summary>
	/// Returns true for any filled slot with item data, but only "spend" items are consumed and
	/// passed to currentBattle; other types return true with the count unchanged.
	/// </summary>
	public bool UseQuickSlotItem(int index){
		if(GetQuickSlotCount(index)>=1) {
			ItemData data = GetQuickSlotItemData (index);
			 if(data!=null){
				if(data.type=="spend"){
					battleQuickSlotCount[index]-=1;
					if (battleQuickSlotCount[index]<=0){
						battleQuickSlotIDs[index]=null;
					}
					currentBattle.UseQuickSlot (index);
				}
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Rejects indexes 4 and above and occupied slots. The item is not removed from the inventory
	/// here.
	/// </summary>
	public bool AddQuickSlot(string itemid, int index, int counts){
		if (index >= 4) {
			return false;
		}
		string oldItem = battleQuickSlotIDs [index];
		Debug.Log ("!!!" + oldItem);
		if (oldItem != null) {
			return false;
		}
		battleQuickSlotIDs [index] = itemid;
		battleQuickSlotCount [index] = counts;
		return true;
	}
 
	
	public void SetFleetPosition(long shipid, FleetPosition position){

		// FleetPosition.Idle falls through to the default case and keeps index -1: the ship leaves
		// the fleet, and no slot takes it.
		int index = -1;
		long oldshipid =  0;

        switch (position) {

		case FleetPosition.Main:
			index = 0;
			break;

		case FleetPosition.AssistantFirst:
			index = 1;
			break;

		case FleetPosition.AssistantSecond:
			index = 2;
			break;

		case FleetPosition.Supporter:
			index = 3;
			break;

        default :
        	Debug.Log("Default SetFleetPosition");
        	break;
        }

		// Remembering the current occupant turns the move into a swap. With fleet [10,20,30,0],
		// moving ship 30 to Main gives old 10, slot 2 becomes 10, and slot 0 becomes 30:
		// [30,20,10,0].
		if (index >= 0 && fleet[index] >0)
			oldshipid = fleet [index];
		for (int i=0; i<3; i++){
			if(fleet[i]>0 && fleet[i] == shipid){
				fleet[i]=oldshipid;
			}
		}

		if (index >= 0)
			fleet[index] = shipid;

		// The server gets the enum's int value, after the local fleet has already changed.
		if(shipid >= 0){
			NetworkManager.Call<bool>(success => {
				Debug.Log("changeposition : " + success);
			}
			, "MydockService.setFleet", shipid, (int) position);
		}
    }

    public void ReleaseSupporter()
    {
        // Local only; no server call is made.
        fleet[3] = 0;
    }
	
	public bool IsFleet(long shipid){
		return fleet.Contains(shipid);
	}

    /// <summary>
    /// Returns true when ship.Level reads differently after the XP change; an unknown ship ID
    /// returns false without changes.
    /// </summary>
    public bool AddShipXP(long shipID, int xp)//if levelUp, return true else return false
    {        
        int prevLevel = 0;
        int nextLevel = 0;
        ShipProperty ship = FindShipProperty(shipID);
        if (ship != null)
        {
            prevLevel = ship.Level;
            ship.XP = ship.XP + xp;
            nextLevel = ship.Level;
        }
        return !(prevLevel == nextLevel);
    }

    public bool AddShipKill(long shipID, int kills)
    {
        ShipProperty ship = FindShipProperty(shipID);
        if (ship != null)
        {
            ship.Kills = ship.Kills + kills;
            return true;
        }
        return false;
    }

    public void AddBonus(string bonusType)
    {
        // The server answer arrives in OnRewardReviewBonus.
        NetworkManager.CallWithLoadingProgress<int>(OnRewardReviewBonus, "PlayerService.addBonus", bonusType);
    }

    private void OnRewardReviewBonus(int bonus)
    {
        // A reply of exactly 1000000000 goes to GameData.NetworkFail and grants nothing.
        if (bonus == 1000000000)
        {
            GameData.NetworkFail();
            return ;
        }
        // Any non-zero bonus marks the "reviewbonus" flag as done on the server and adds MC; AddMC
        // ignores a negative bonus.
        if (bonus != 0)
        {
            this.SetFTE("reviewbonus", "done", true);
            this.AddMC(bonus);
        }
    }

    public ShipProperty FindShipProperty(long id)
    {
        if (ships.ContainsKey(id))
            return ships[id];
        else
            return null;

    }

    public List<long> Fleet()
    {
        return fleet;
    }

    public void SetRegionGuardianStone(string regionid, int getGuardianStone)
    {
        // Overwrites any earlier count, even with a lower one.
        if (regionHistory.ContainsKey(regionid))
        {
            regionHistory[regionid] = getGuardianStone;
        }
        else
        {
            regionHistory.Add(regionid, getGuardianStone);
        }
        Debug.Log("SetRegionGuardianStone : " + getGuardianStone);
    }

    public int GetRegionGuardianStone(string regionid)
    {
        if (regionHistory.ContainsKey(regionid))
        {
            Debug.Log("GetRegionGuardianStone : " + regionHistory[regionid]);
            return regionHistory[regionid];
        }
        else
        {
            return 0;
        }
    }

    public void SetStageCrystal(string stageid, int getcrystal)
    {
        // IDs are normalised with GetOriginStageID so variants of a stage share one record.
        stageid = GameData.GetOriginStageID(stageid);
        if (stageHistory.ContainsKey(stageid))
        {
            // Only an improvement is kept, and totalCrystal grows by the difference: stored 1, new
            // 3 gives +2.
            if (stageHistory[stageid] < getcrystal)
            {
                totalCrystal += getcrystal - stageHistory[stageid];
                stageHistory[stageid] = getcrystal;
            }
            
        }
        else
        {
            
            // The first record for a stage also sets the review-bonus popup flag.
            GameConfig.showReviewBonusPopup = true;
            stageHistory.Add(stageid, getcrystal);
            totalCrystal += getcrystal;
        }
    }

    public int GetStageCrystal(string stageid)
    {
        stageid = GameData.GetOriginStageID(stageid);
        if (stageHistory.ContainsKey(stageid))
        {
            return stageHistory[stageid];
        }
        else
        {
            return 0;
        }
    }

    public string GetBestOfStageID()
    {
        List<string> stageIDs = new List<string>();
        foreach (string stageid in stageHistory.Keys)
        {
            stageIDs.Add(stageid);
        }
        // Sorted as strings, so "s10" comes before "s9"; the last entry after sorting is returned,
        // or an empty string when no stage is recorded.
        stageIDs.Sort();
        
        foreach (string stageid in stageIDs)
        {
            Debug.Log("cleared stage id : " + stageid);
        }

        if (stageIDs.Count > 0)
        {
            return stageIDs[stageIDs.Count - 1];
        }
        return string.Empty;
    }

    /// <summary>
    /// Recomputed from stageHistory on each call, independent of totalCrystal.
    /// </summary>
    public int GetCurrentCrystalCount()
    {
        int currentCrystal = 0;
        foreach (int crystalCount in stageHistory.Values)
        {
            currentCrystal += crystalCount;
        }
        return currentCrystal;
    }

    public void AddUnlockRegion(string regionid)
    {
        Debug.Log("AddUnlockRegion : " + regionid);
        // Repeated unlocks are ignored; the first unlock sets the region's current quest, e.g.
        // region "r2" gives "quest_r2p1".
        if (!unlockRegionIDs.Contains(regionid))
        {
            unlockRegionIDs.Add(regionid);
            string lastquestid = "quest_" + regionid + "p1";
            this.AddCurrentQuest(regionid, lastquestid);
        }

    }

    public List<string> GetUnlockRegionIDs()
    {
        return unlockRegionIDs;
    }

    public void AddClearedQuestID(string questid)
    {
        clearedQuestIDs.Add(questid);
    }

    public List<string> GetClearedQuestIDs()
    {
        return clearedQuestIDs;
    }

    public void AddCurrentQuest(string regionid, string questid)
    {
        // Adds or overwrites, so each region has exactly one current quest.
        if (!currentQuest.ContainsKey(regionid))
        {
            currentQuest.Add(regionid, questid);
        }else
        {
            currentQuest[regionid] = questid;

        }

    }

    public string GetCurrentQuestID(string regionid)
    {
        string result = string.Empty;
        if (currentQuest.ContainsKey(regionid))
        {
            result = currentQuest[regionid].ToString();
        }
        else
        {
            // An unknown region returns the literal "Empty", not an empty string.
            result = "Empty";
        }
        return result;
    }

    public void SetLastQuestID(string questid)
    {
        lastQuestID = questid;
    }

    public string GetLastQuestID()
    {
        return lastQuestID;
    }

    public void SetLastStageID(string stageid)
    {
        lastStageID = stageid;
    }

    public string GetLastStageID()
    {
        return lastStageID;
    }

    public Battle SetBattle(string secret, string stageID)
    {
        // Replaces any previous battle; the fleet list is passed to the battle's SetFleet.
        currentBattle = new Battle();
        currentBattle.secret = secret;
        currentBattle.stageID = stageID;
		currentBattle.SetFleet (fleet);
		
        return currentBattle;
    }

    public int GetMaxFriend()
    {
        // Levels 1–5 allow 10 friends, 6–10 allow 20, 11–15 allow 30, 16–20 allow 40, 21–25 allow
        // 60, 26–30 allow 80, 31–35 allow 110 and 36–40 allow 150.
        int result = 10;
        if (level < 6)
        {
            result = 10;
        }
        else if (level < 11)
        {
            result = 20;
        }
        else if (level < 16)
        {
            result = 30;
        }
        else if (level < 21)
        {
            result = 40;
        }
        else if (level < 26)
        {
            result = 60;
        }
        else if (level < 31)
        {
            result = 80;
        }
        else if (level < 36)
        {
            result = 110;
        }
        else if (level < 41)
        {
            result = 150;
        }

        return result;
    }

    public void AddSocialFruit(SocialFruitProperty item)
    {
        // Stored as [grade, time] so it can be serialised as plain longs.
        List<long> itemtemplate = new List<long>();
        itemtemplate.Add(item.grade);
        itemtemplate.Add(item.time);
        socialFruits.Add(itemtemplate);
    }

    public SocialFruitProperty GetSocialFruit(int index)
    {
        // Throws for an index outside the list.
        return new SocialFruitProperty((int)socialFruits[index][0], socialFruits[index][1]);
    }

    public void SetStartTimeSocialFruit(int index, long time)
    {
        socialFruits[index][1] = time;
    }

    public void UpgradeGradeOfSocialFruit(int index, int grade)
    {
        socialFruits[index][0] = grade;
    }

    /// <summary>
    /// Time elapsed since the fruit's start, capped at its grade's maxTime; with maxTime 100, a
    /// start 150 units ago gives 100.
    /// </summary>
    public long GetTimeSocialFruit(int index)
    {
        long nowtime = GalreviaTime.GetTime();
        long timeDiff = nowtime - socialFruits[index][1];
        long maxTime = SocialFruitData.Get(GetGradeOfSocialFruit(index)).maxTime;

        if (timeDiff > maxTime)
        {
            timeDiff = maxTime;
        }

        return timeDiff;
    }

    public int GetGradeOfSocialFruit(int index)
    {
        return GameData.GetSocialFruitGrade(socialFruits[index][1]);
    }

    public int GetSocialFruitCount()
    {
        return socialFruits.Count;
    }

    public bool Buy(string itemID, int count)
    {
        // Always returns false.
        return false;
    }

    public int GetTotalDockPage()
    {
        return mydockTotalPage;
    }

    public bool AddTotalDockPage()
    {
        // Requires at least GameData.GetAddDockMC() MC and room below GameData.GetMaxDock(); MC is
        // not deducted here.
        if (GameData.GetAddDockMC() > MC || mydockTotalPage + 1 > GameData.GetMaxDock())
        {
            return false;
        }
        else
        {
            // The page is added before the server answers; a failed reply sends the game back to
            // the login state and the "Intro" scene.
            mydockTotalPage ++;
            NetworkManager.CallWithLoadingProgress<bool>(
                success =>
                {
                    if (!success)
                    {
                        GameData.state = GameState.LOGIN;
                        LoadingManager.LoadScene(LoadingManager.LoadType.UI, "Intro");
                    }                    
                }, "PlayerService.addDock");
            return true;
        }        
    }

	public void SetRecentBattleResult(bool bflag)
    {
        recentBattleResult.Add(bflag);
        
    }

    /// <summary>
    /// True only when the last two recorded results are both false; with fewer than two records it
    /// returns false.
    /// </summary>
    public bool GetRecentBattleResult()
    {
        int size = recentBattleResult.Count;
        
        if (size >= 2)
        {
            return (!recentBattleResult[size - 1] && !recentBattleResult[size - 2]);
        }
        else
        {
            return false;
        }
    }
}

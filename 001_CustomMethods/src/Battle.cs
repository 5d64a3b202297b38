/*
 * Tracks one stage run's rewards (player XP, GP, items, per-ship XP and kills, quick-slot use) and
 * persists them. Each reward method credits the Player at once and records the same amount here.
 * It then rewrites an encrypted local file named "battle", so a run cut short before Finish can be
 * sent later through RecoverLocalSync. Finish sends the run to the server and deletes that file
 * when the call returns. ApplyResultToPlayer splits ship XP among the top three ships by kills and
 * keeps items the player could not take in remainItems.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Debug = UnityEngine.Debug;
using Mathf = UnityEngine.Mathf; 
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;

[System.Serializable]
[NetSerializable]
public class Battle {

	public string secret = string.Empty;
	public string stageID = string.Empty;
    private int playerXP;
    private int gp;
    private List<string> items = new List<string>();
	private Dictionary<long, int> shipXPs = new Dictionary<long, int>();
	private Dictionary<long, int> shipKills = new Dictionary<long, int>();
	private bool finished = false;
	private List<int> quickSlotUsage = new List<int>();

	/// <summary>
	/// Items the player could not accept in ApplyResultToPlayer; GotRemainItems moves them back
	/// into items.
	/// </summary>
	[NetIgnore]
	private List<string> remainItems = new List<string>();

	[NetIgnore]
	private float lastSavedTime = 0f;

	[NetIgnore]
	private float xpTotal = 0f;

	/// <summary>
	/// Cache for CalcShipXP: a non-null shipRankList means xpTotal and calculatedShipXPs are
	/// already computed and are reused.
	/// </summary>
	[NetIgnore]
	private List<long> shipRankList = null;

	[NetIgnore]
	private Dictionary<long, int> calculatedShipXPs = null;

	[NetIgnore]
	private static float[] xpDistTable = new float[]{.5f, .3f, .2f};

	public List<string> GetRemainItems(){ return remainItems; }

	public List<string> GetItems(){ return items; }

	/// <summary>
	/// The split is computed once, so XP added after the first call is not reflected.
	/// </summary>
	public Dictionary<long, int> GetShipXPs() {
		CalcShipXP();
		return calculatedShipXPs;
	}

	public Dictionary<long, int> GetKills(){ return shipKills; }

	/// <summary>
	/// Registers each fleet ship with 0 XP and 0 kills, so CalcShipXP finds a shipKills entry for
	/// every ranked ship even if it scored nothing.
	/// </summary>
	public void SetFleet(List<long> ids){
		foreach(long shipID in ids){
			AddShipXP(shipID, 0);
			AddShipKill(shipID, 0);
		}
	}

	/// <summary>
	/// The local save comes before the server call, and only the server callback deletes the file,
	/// so the result stays on disk if the call never returns.
	/// </summary>
	public void Finish(bool done, Action afterFinish){
		Player.GetPlayer().SetRecentBattleResult(done);
		finished = done;

		SyncToLocal();
		SyncToServer(afterFinish);
	}

	/// <summary>
	/// Pads the list with four zero counters the first time, so index must be 0 to 3; for example,
	/// UseQuickSlot(2) on an empty list gives [0,0,1,0].
	/// </summary>
	public void UseQuickSlot(int index){
		if(quickSlotUsage == null){ quickSlotUsage = new List<int>(); }
		if( quickSlotUsage.Count < 4 ){
			for (int i = 0; i < 4; i++) {
				quickSlotUsage.Add(0);
			}
		}
		quickSlotUsage[index]++;

		SyncToLocal();
	}

	public void GotRemainItems(){
		foreach (string itemID in GetRemainItems()) {
			AddItem(itemID);
		}
		remainItems.Clear();

		SyncToLocal();
	}

	/// <summary>
	/// A negative shipID credits only player XP and GP; a shipID of 0 or more also adds shipXP and
	/// shipKill to that ship.
	/// </summary>
	public void DefeatMonster(int xp, int gp, long shipID, int shipXP, int shipKill){
		AddPlayerXP(xp);
		AddGP(gp);
		if (shipID >= 0) {
			if (shipXPs.ContainsKey (shipID))
				shipXPs [shipID] += shipXP;
			else
				shipXPs.Add (shipID, shipXP);

			if (shipKills.ContainsKey(shipID))
				shipKills[shipID] += shipKill;
			else
				shipKills.Add(shipID, shipKill);
		}

		SyncToLocal();
	}

	public void GotTreasure(List<string> itemIDs, int gp){
		foreach (string itemID in itemIDs) {
			AddItem(itemID);
		}
		AddGP(gp);

		SyncToLocal();
	}

	private void AddItem(string itemId){
		items.Add(itemId);
	}

	private void AddShipXP(long shipID, int xp){
		if (shipXPs.ContainsKey (shipID))
			shipXPs [shipID] += xp;
		else
			shipXPs.Add (shipID, xp);
	}

	private void AddShipKill(long shipID, int count = 1){
		if (shipKills.ContainsKey (shipID))
			shipKills [shipID] += count;
		else
			shipKills.Add (shipID, count);
	}

	private void AddGP(int amount){
		gp += amount;
		Player.GetPlayer().AddGP(amount);
	}

	private void AddPlayerXP(int xp){
		playerXP += xp;
		Player.GetPlayer().AddXp(xp);
	}

	public int GetEarnCrystal(){
		switch (GameData.GetStageLevel(stageID)) {
		case "easy" : return 1;
		case "normal" : return 2;
		case "hard" : return 3;
		case "hero" : return 4;
		default : return 0;
		}
	}

	public string GetJewelType(){ 
		StageData stage = GameData.GetStageData(stageID);
		if(stage != null){ return stage.GetJewelType(); }
		return null;
	}

	/// <summary>
	/// Sums all ship XP, sorts ships with positive IDs by kills in descending order, and gives each
	/// of the first three ceil(xpTotal × share). Tied kills share a rank because rankIndex only
	/// advances when kills drop: kills A 5, B 5, C 2 with xpTotal 100 give A 50, B 50, C 30.
	/// </summary>
	private void CalcShipXP(){
		if(shipRankList != null){ return; }

		xpTotal = 0;
		shipRankList = new List<long>();

		foreach (long shipID in shipXPs.Keys) {
			xpTotal += shipXPs[shipID];
			// Ships with ID 0 or less add to xpTotal but are never ranked, so their XP goes to the
			// ranked ships.
			if(shipID > 0){ shipRankList.Add(shipID); }
		}

		for (int i = 0; i < shipRankList.Count()-1; i++) for (int j = i + 1; j < shipRankList.Count(); j++){
			if(shipKills[shipRankList[i]] < shipKills[shipRankList[j]]){
				long temp = shipRankList[i];
				shipRankList[i] = shipRankList[j];
				shipRankList[j] = temp;
			}
		}

		calculatedShipXPs = new Dictionary<long, int>();
		int rankIndex = 0;
		for (int i = 0; i < 3; i++) {
			if(i > 0 && shipKills[shipRankList[i-1]] > shipKills[shipRankList[i]]){
				rankIndex++;
			}
			calculatedShipXPs.Add(shipRankList[i], (int)Mathf.Ceil( xpTotal * xpDistTable[rankIndex] ));
		}
	}

	/// <summary>
	/// Hands items over in order. At the first item for which Player.AddItem returns more than 0,
	/// that item and every later one move to remainItems and the method returns false. True means
	/// every item was accepted.
	/// </summary>
	public bool ApplyResultToPlayer(){
		CalcShipXP();

 		Player.GetPlayer().SetStageCrystal(stageID, GetEarnCrystal());

		for (int i = 0; i < 3; i++){
			Player.GetPlayer().AddShipXP(shipRankList[i], calculatedShipXPs[shipRankList[i]]);
		}

		foreach(long shipID in shipKills.Keys){
			Player.GetPlayer().AddShipKill(shipID, shipKills[shipID]);
		}

		for (int i = 0; i < items.Count; i++) {
			string itemId = items[i];
			if (Player.GetPlayer().AddItem(itemId) > 0) {
				for (int j = i; j < items.Count; j++) {
					remainItems.Add(items[j]);
				}
				items.RemoveRange(i, items.Count - i);
				return false;
			}
		}

		return true;
	}

	private void SyncToLocal(){
		Battle.Save("battle", this);
	}

	/// <summary>
	/// Sends the player's currentBattle to StageService.finish, not necessarily this instance; the
	/// local file is removed only in the callback.
	/// </summary>
	private void SyncToServer(Action afterFinish){
		NetworkManager.CallWithLoadingProgress<bool>((tf) =>{
			Battle.Remove("battle");
			if(afterFinish != null)
				afterFinish();
		}, "StageService.finish", Player.GetPlayer().currentBattle);
	}

	/// <summary>
	/// A file that exists and loads is sent to StageService.localSync, and synced runs after the
	/// call returns and the file is deleted. A missing file or a load exception calls synced
	/// immediately.
	/// </summary>
	public static void RecoverLocalSync(string fileName, Action synced){
		string path = Path.Combine(Application.persistentDataPath, fileName);
		if (File.Exists(path)) {
			Battle b = null;
			try{
				b = Load<Battle>(fileName);

				if(b != null){
					Debug.Log("!!!!!!!!!!!!!!!!!!!!! Recovering GP : "+b.gp+ " xp : "+b.playerXP );
					NetworkManager.CallWithLoadingProgress<bool>((tf) =>{
						Remove(fileName);
						synced();
					}, "StageService.localSync", b);
				}
				return;
			}catch(Exception e){
				Debug.Log("Recover battle error : "+e.Message);
			}
		}else{
			Debug.Log("Nothing to recover.");
		}
		synced();
	}

	public static void Remove(string fileName){
		string path = Path.Combine(Application.persistentDataPath, fileName);
		File.Delete(path);
	}

	static byte[] FileReader(string path){
		byte[] data = File.ReadAllBytes(path);
		data = decryptData(data);
		return data;
	}

	/// <summary>
	/// StartCoroutine runs this up to its first yield at once, so the file is written inside Save.
	/// </summary>
	static IEnumerator FileWriter(string path, byte[] data){
		data = encryptData(data);
		File.WriteAllBytes(path, data);
		yield return null;
	}

	public static T Load<T>(string fileName){
		string path = Path.Combine(Application.persistentDataPath, fileName);
		byte[] data = FileReader(path);
		return (T)NetworkManager.DecPacket(data, typeof(T));
	}

	public static void Save(string fileName, params object[] args){
		string path = Path.Combine(Application.persistentDataPath, fileName);
		byte[] data = NetworkManager.EncPacket(fileName, args);
		NetworkManager.nmr.StartCoroutine(FileWriter(path, data));
	}

	/// <summary>
	/// Rijndael in ECB mode with PKCS7 padding; decryptData must use the same key and settings, or
	/// files saved earlier can no longer be read.
	/// </summary>
	public static byte[] encryptData(byte[] toEncryptArray) {
		byte[] keyArray = Encoding.UTF8.GetBytes ("12345678901234567890123456789012");
		RijndaelManaged rDel = new RijndaelManaged ();
		rDel.Key = keyArray;
		rDel.Mode = CipherMode.ECB;
		rDel.Padding = PaddingMode.PKCS7;
		ICryptoTransform cTransform = rDel.CreateEncryptor ();
		byte[] resultArray = cTransform.TransformFinalBlock (toEncryptArray, 0, toEncryptArray.Length);
		return resultArray;
	}

	public static byte[] decryptData(byte[] toDecryptArray) {
		byte[] keyArray = Encoding.UTF8.GetBytes("12345678901234567890123456789012");
		RijndaelManaged rDel = new RijndaelManaged ();
		rDel.Key = keyArray;
		rDel.Mode = CipherMode.ECB;
		rDel.Padding = PaddingMode.PKCS7;
		ICryptoTransform cTransform = rDel.CreateDecryptor();
		byte[] resultArray = cTransform.TransformFinalBlock (toDecryptArray, 0, toDecryptArray.Length);

		return resultArray;
	}
}

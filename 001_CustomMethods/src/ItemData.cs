using System.Globalization;
using UnityEngine;

[NetSerializable]
/// <summary>アイテムデータ</summary>
public class ItemData
{
	/*
	 * アイテムのID
	 * ="itemid" value="id"
	 */
	public string id;

	/*
	 * アイテムの名前
	 * ="itemname" value="name"
	 */
	private string name;

	/*
	 * アイテムの説明
	 * ="itemdesc" value="description"
	 */
	private string description;

	/*
	 * １スロットあたりの最大所持数
	 * ="itemmaxbundle" value="maxBundle"
	 */
	public int maxBundle;

	/*
	 * クールタイム
	 * ="itemcooltime" value="coolTime"
	 */
	public float coolTime;

	/*
	 *
	 * ="itemlevel" value="level"
	 */
	public int level;
	
	/*
	 *
	 * ="potion" value="ハイポーションの回復量"
	 * ="ap_recovery" value="古文書の回復量"
	 */
	public int val;
	
	/*
	 *
	 * ="itemtype" value="herbs"
	 */
	public string type;

	/*
	 * シップランク
	 * ="itemshiprank" value="SSRR"
	 */
	public string shipRank;

	/*
	 * スキルチェンジ結晶計算パラメータ
	 * ="itemjeweltype" value="FIRE"
	 */
	public string jewelType;

	/*
	 * スキルチェンジ結晶計算パラメータ
	 * ="itemjewelrank" value="Lv"
	 */
	public int jewelRank;

	/*
	 *
	 * ="itemskillid" value="skillId"
	 */
	public string skillId;

	/*
	 * メダルの引き継ぎ情報
	 * ="itemenchant" value="SPEED;1"
	 */
	public string enchant;

	/* アイコン名 */
	public string iconName;
	
	/*
	 * アイテム売却可能かどうか(y=true,none=false)
	 */
	public bool sellable;
		
	/*getter setter*/
	public string Name {
		// The name and description come from the locale table by id, not from the private fields.
		get {return L.ItemName(id);}
	}
	public string Description {
	    get {return L.ItemDesc(id);}
	}

	/* アイテムマスターデータを返す */
	public static ItemData Get(string id) {
		return GameData.GetItemData(id);
	}

	/* アイテム情報を返す */
	public ItemProperty CreateItemProperty() {
		return new ItemProperty(this);
	}
	public ItemProperty CreateItemProperty(int n) {
		return new ItemProperty(this, n);
	}

	/* id */
	public string GetSkillId()
	{
		// skillId holds ';'-separated parts. For "X;1.5;3" this returns "X" and GetSkillValue(1)
		// returns 1.5. A null skillId throws.
		return skillId.Split(';')[0];
	}
	public float GetSkillValue(int index)
	{
		// An index past the last part throws, and the value is parsed with the invariant
		// culture's decimal separator.
		return float.Parse(skillId.Split(';')[index], CultureInfo.InvariantCulture);
	}
	public string GetJewelRankToString()
	{
		return GameData.ConvertJewelRankToString(jewelRank);
	}
}

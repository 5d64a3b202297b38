/*
 * Serializable base stats for one ship grade, type and level, fetched from GameData either by id
 * or by those three keys.
 */
using UnityEngine;

[NetSerializable]
public class ShipBaseData{

	public string id;
	public int level;
	public string type;
	public string grade;
	public int xp;
	public int ap;
	public int dp;
	public float accuracy;
	public float critical;
	public float visibleRange;
	public float attackRange;
	public float reload;
	public int maxHp;
	public float maxSkillGauge;
	public float skillGaugeRefillInSec;
	public float speed;
	public float acceleration;
	public int gp;
	public int mergeMinXP;
	public int mergeCost;

	public ShipBaseData()
	{
	}

	public static ShipBaseData Get(string id)
	{
		return GameData.GetShipBaseData(id);
	}

	/// <summary>
	/// ShipProperty builds the single-id form by joining grade, type and level.
	/// </summary>
	public static ShipBaseData Get(string grade, string type, int level)
	{
		return GameData.GetShipBaseData(grade, type, level);
	}
}

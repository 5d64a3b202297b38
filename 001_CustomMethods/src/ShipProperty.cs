/*
 * Holds the state of one owned ship. The persisted part is its id, ship definition id, xp, stat
 * bonuses and kills; battle-only values are marked NetIgnore. Most stats add the base from
 * ShipBaseData, chosen by grade, type and the level derived from xp, to the stored bonus and any
 * active timed bonus. The base record is refetched only when xp changes, while definition fields
 * are read from ShipData on every access. Timed effects start with AddTimedEffect and expire only
 * as UpdateTimedEffect receives elapsed time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[NetSerializable]
public class ShipProperty 
{
	//db table
	private long id;
	private string shipDataId;
	private int xp;
	private int hpPlus;
	private int apPlus;
	private int dpPlus;
	private float accuracyPlus;
	private float criticalPlus;
	private float reloadPlus;
	private int kills;

	//transient
	[NetIgnore]
	private int hp;
	[NetIgnore]
	private float skillGauge;
	[NetIgnore]
	private bool readyToFire;
	[NetIgnore]
	private bool isWrecked;
	
	//caching
	[NetIgnore]
	private string baseDataId;
	[NetIgnore]
	private int cachedXP;
	[NetIgnore]
	private ShipBaseData cachedBase;
	
	[NetIgnore]
	private List<string> timedEffectTypes;
	[NetIgnore]
	private List<float> timedEffectTimes;
	[NetIgnore]
	private List<float> timedEffectValues;

	
	[NetIgnore]
	private int apTimed = 0;
	[NetIgnore]
	private int dpTimed = 0;
	[NetIgnore]
	private float criticalTimed = 0;
	[NetIgnore]
	private float speedTimed = 0;
	[NetIgnore]
	private float reloadTimed = 0;

	public ShipProperty () {
	}

	public ShipProperty(long id, string shipDataID)
	{
		this.id = id;
		this.shipDataId = shipDataID;
	}

	public void SetID(long id) {
		this.id = id;
	}
	
	public string GetBaseID() {
		// Grade and type do not depend on xp, so their concatenation is cached once and the level
		// is appended on each call. For example, "rare" plus "cruiser" at level 3 gives
		// "rarecruiser3".
		if(baseDataId == null || baseDataId.Equals(string.Empty)) {
			baseDataId = ShipData.Get(this.shipDataId).grade + ShipData.Get(this.shipDataId).type; 
		}
		
		return baseDataId + this.Level;
	}

	public string GetShipDataID()
	{
		return shipDataId;
	}

	public long ID
	{
		get{ return id; }
		private set{ id = value; }
	}
	
	public string Name
	{
		get{ return L.ShipName(ShipData.Get(this.shipDataId).modelId); }
	}
	
	public int Level
	{
		get{ return GameData.GetShipLevel(ShipData.Get(this.shipDataId), this.xp); }
	}

	public int XP
	{
		get{ return xp; }
		set{ xp = value; }
	}
	
	public string Grade
	{
		get{ return ShipData.Get(this.shipDataId).grade; }
	}
	
	public string Type
	{
		get{ return ShipData.Get(this.shipDataId).type; }
	}
	
	public int HP
	{
		get{ return hp; }
		set{ 
			// The value is clamped only from above, so negative values are stored as given.
			if(value > this.MaxHPTotal) {
				hp = this.MaxHPTotal;
			}else{
				hp = value;
			}
		}
	}

	// Skill Gauge
	public float SkillGauge
	{
		get{ return skillGauge; }
		set{ skillGauge = value; }
	}

	
	// AP Total
	public int APTotal
	{
		get{ return AP + APPlus + apTimed; }
	}
	
	// AP
	public int AP
	{
		get{ return GetShipBase().ap;  }
	}
	
	// AP Plus
	public int APPlus
	{
		get{ return apPlus; }
		set{ apPlus = value; }
	}
	
	// DP Total
	public int DPTotal
	{
		get{ return DP + DPPlus + dpTimed; }
	}
	
	// DP
	public int DP
	{
		get{ return GetShipBase().dp; }
	}
	
	// DP Plus
	public int DPPlus
	{
		get{ return dpPlus; }
		set{ dpPlus = value; }
	}


	// Accuracy Total
	public float AccuracyTotal
	{
		get{ return Accuracy + AccuracyPlus; }
	}
	
	// Accuracy
	public float Accuracy
	{
		get{ return GetShipBase().accuracy; }
	}
	
	// Accuracy Plus
	public float AccuracyPlus
	{
		get{ return accuracyPlus; }
		set{ accuracyPlus = value; }
	}

	// Critical Total
	public float CriticalTotal
	{
		get{ return Critical + CriticalPlus + criticalTimed; }
	}
	
	// Critical
	public float Critical
	{
		get{ return GetShipBase().critical; }
	}
	
	// Critical Plus
	public float CriticalPlus
	{
		get{ return criticalPlus; }
		set{ criticalPlus = value; }
	}

	// Kills
	public int Kills
	{
		get{ return kills; }
		set{ kills = value; }
	}

	// VisibleRange
	public float VisibleRange
	{
		get{ return GetShipBase().visibleRange; }
	}

	// AttackRange
	public float AttackRange
	{
		get{ return GetShipBase().attackRange; }
	}
	
	// MaxHP Total
	public int MaxHPTotal
	{
		get{ return MaxHP + HPPlus;  }
	}
	
	// MaxHP
	public int MaxHP
	{
		get{ return GetShipBase().maxHp; }
	}
	
	// HP Plus
	public int HPPlus
	{
		get{ return hpPlus; }
	}

	// MaxSkillGauge
	public float MaxSkillGauge
	{
		get{ return GetShipBase().maxSkillGauge; }
	}

	// SkillGaugeRefillInSec
	public float SkillGaugeRefillInSec
	{
		get{ return GetShipBase().skillGaugeRefillInSec; }
	}

	public string Skill1ID
	{
		get{ return ShipData.Get(this.shipDataId).skill1Id; }
	}

	public string Skill2ID
	{
		get{ return ShipData.Get(this.shipDataId).skill2Id; }
	}
	
	// SkillGaugePercent
	public float SkillGaugePercent
	{
		get{ return skillGauge / GetShipBase().maxSkillGauge; }
	}

	public int CanUseHealSkill() {
		// Returns 0 if skill 1 is a heal skill the gauge can pay for, 1 for the same on skill 2,
		// and -1 otherwise. Skill 2 is checked only when skill 1 is not a heal skill at all, so an
		// unaffordable heal in slot 1 yields -1.
		if(Skill1ID.Equals("shot_prayer") || Skill1ID.Equals("shot_heal")) {
			if(skillGauge >= GameData.GetSkillPrice(Skill1ID)) {
				return 0;
			}
		}else if(Skill2ID.Equals("shot_prayer") || Skill2ID.Equals("shot_heal")) {
			if(skillGauge >= GameData.GetSkillPrice(Skill2ID)) {
				return 1;
			}
		}

		return -1;
	}

	public float HPRate
	{
		// The float casts avoid integer division, e.g. 30 / 120 gives 0.25 rather than 0.
		get{ return (float)hp / (float)MaxHPTotal; }
	}

	public void Rebirth() {
		hp = MaxHPTotal;
		skillGauge = MaxSkillGauge;
	}

	// Reload
	public float Reload
	{
		get{ return GetShipBase().reload; }
	}
	
	// Reload Total
	public float ReloadTotal
	{
		// Bonuses shorten the base reload, floored at zero. A base of 2 with bonus 0.5 and timed 2
		// gives 0.
		get{ return Mathf.Max (0f, Reload - ReloadPlus - reloadTimed); }
	}

	private ShipBaseData GetShipBase()
	{
		// The cache is keyed on xp because level comes from xp. The first call fetches even when
		// xp is 0, because cachedBase is still null.
		if(cachedXP != this.xp || cachedBase == null) {
			cachedBase = ShipBaseData.Get(this.GetBaseID());
			cachedXP = this.xp;
		}
		
		return cachedBase;
	}
	
	// Reload Plus
	public float ReloadPlus
	{
		get{ return reloadPlus; }
		set{ reloadPlus = value; }
	}

	public string ModelID
	{
		get{ return ShipData.Get(this.shipDataId).modelId; }
	}

	public string Element
	{
		get{ return ShipData.Get(this.shipDataId).element; }
	}

	public bool IsWrecked
	{
		get{ return isWrecked; }
		set{ isWrecked = value; }
	}

	public bool ReadyToFire
	{
		get{ return readyToFire; }
		set{ readyToFire = value; }
	}

	
	// Speed Total
	public float SpeedTotal
	{
		get{ return Speed + speedTimed; }

	}
	
	// Speed
	public float Speed
	{
		get{ return GetShipBase().speed;  }
	}

	// Acceleration
	public float Acceleration
	{
		get{ return GetShipBase().acceleration; }
	}

	public int GP
	{
		get{ return GetShipBase().gp; }
	}

	public int MergeMinXP
	{
		get{ return GetShipBase().mergeMinXP; }
	}

	public int MergeCost
	{
		get{ return GetShipBase().mergeCost; }
	}
	
	public int NextXp {
		get{ return GameData.GetShipNextXP(ShipData.Get(this.shipDataId), this.Level + 1); }
	} 

	// Timed Effect
	public void AddTimedEffect(string type, float value, float time)
	{
		// The three lists are parallel, with one effect per index holding its type, value and
		// remaining time.
		if(timedEffectTypes == null) {
			timedEffectTypes = new List<string>();
			timedEffectTimes = new List<float>();
			timedEffectValues = new List<float>();
		}

		// The bonus applies immediately, and repeated effects of one type stack.
		SetTimedEffect(type, value);

		timedEffectTypes.Add(type);
		timedEffectValues.Add(value);
		timedEffectTimes.Add(time);
	}

	void SetTimedEffect(string type, float value) 
	{
		switch(type) 
		{
			case "ap":
				// ap and dp bonuses are rounded up to whole points. Types not listed in the switch
				// change nothing.
				apTimed += Mathf.CeilToInt(value);
				break;
			case "dp":
				dpTimed += Mathf.CeilToInt(value);
				break;
			case "critical":
				criticalTimed += value;
				break;
			case "dash":
			case "speed":
				// "dash" and "speed" feed one total, truncated to whole units: 1.5 adds 1.
				speedTimed += (int)value;
				break;
			case "reload":
				reloadTimed += value;
				break;
		}
	}

	public bool isAppliedTimedEffect(string type)
	{
		// Reports whether the accumulated total is nonzero, not whether an effect of that type is
		// listed.
		switch(type) 
		{
			case "ap":
				return (apTimed == 0 ? false : true);
			case "dp":
				return (dpTimed == 0 ? false : true);
			case "critical":
				return (criticalTimed == 0 ? false : true);
			case "dash":
			case "speed":
				return (speedTimed == 0 ? false : true);
			case "reload":
				return (reloadTimed == 0 ? false : true);
		}
		
		return false;
	}
		

	public void UpdateTimedEffect(float deltaTime)
	{
		if(timedEffectTypes == null)  {
			return;
		}
		
		if(timedEffectTypes.Count <= 0) {
			// With no effects left, the ap, dp, critical and speed totals are reset to zero.
			apTimed = dpTimed = 0;
			criticalTimed = 0;
			speedTimed = 0;
		} else {
			for(int i=0; i<timedEffectTimes.Count; i++) {
				// Each remaining time is decremented once per call. On expiry, the bonus is
				// reversed with the negated value and all three entries are removed, and i steps
				// back so the entry shifted into this slot is still visited. For example, times
				// [0.1, 5] with dt 0.2 leave [4.8].
				timedEffectTimes[i] -= deltaTime;

				if(timedEffectTimes[i] <= 0) {
					SetTimedEffect(timedEffectTypes[i], -timedEffectValues[i]);

					timedEffectTypes.RemoveAt(i);
					timedEffectTimes.RemoveAt(i);
					timedEffectValues.RemoveAt(i);

					i--;
				}
			}
		}
	}

	public GameObject CreateGameObject()
	{
		// Instantiates the prefab named by ModelID and adds a ShipDecorator, which textures the
		// model for this ship's element.
		GameObject ship =  ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.SHIP, ModelID);
		ShipDecorator decorator = ship.AddComponent<ShipDecorator>() as ShipDecorator;
		
		decorator.Init(this);
		
		return ship;
	}
	
	/// <summary>
	/// These four delegate to the ship definition on each call.
	/// </summary>
	public string GetRankTagSpriteName()
	{
		return	ShipData.Get(this.shipDataId).GetRankTagSpriteName();
	}

	public string GetRankSpriteName()
	{
		return	ShipData.Get(this.shipDataId).GetRankSpriteName();
	}

	public string GetListRankPath()
	{
		return	ShipData.Get(this.shipDataId).GetListRankPath();
	}

	public string GetIconName()
	{
		return	ShipData.Get(this.shipDataId).GetIconName();
	}
}

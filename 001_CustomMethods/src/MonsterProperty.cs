/*
 * Wraps one MonsterData record for a live monster: base stats are read from that record on every
 * access, while level, current HP, skill gauge, fire and death flags and external modifiers live
 * on this object. AP is the only stat computed here, scaled by ExtDifficult with a floor of 1.
 * CreateGameObject ties the property to the scene by spawning the model prefab and handing itself
 * to a MonsterDecorator for texturing.
 */
using System;
using UnityEngine;

public class MonsterProperty
{
	private MonsterData monsterData;

	/// <summary>
	/// Set from outside through ID; the constructor leaves it null.
	/// </summary>
	private string id;

	private int level;
	private int hp;

	private float skillGauge;
	private bool readyToFire;
	private bool isDead;

	/// <summary>
	/// Set from outside; in this class only extDifficult enters a computed value, through AP.
	/// </summary>
	private float extSpeed;
	private int extAP;
	private int extDP;
	private float extReload;

	/// <summary>
	/// Starts at 0, so AP reads 1 until a caller sets this.
	/// </summary>
	private float extDifficult;

	/// <summary>
	/// Keeps a reference, not a copy: the stat getters read this record live, and the private
	/// setters write into it.
	/// </summary>
	public MonsterProperty(MonsterData data)
	{
		this.monsterData = data;
	}


	public string ID
	{
		get { return this.id; }
		set { this.id = value; }
	}
	public string Name
	{
		get { return L.MonsterName(ModelID, Element); }
	}
	public int LEVEL
	{
		get { return level; }
		set { this.level = value; }
	}
	public int HP
	{
		get { return this.hp; }
		set { this.hp = value; }
	}
	public float SkillGauge
	{
		get { return this.skillGauge; }
		set { this.skillGauge = value; }
	}

	public float ExtReload
	{
		get { return this.extReload; }
		set { this.extReload = value; }
	}
	public float ExtSpeed
	{
		get { return extSpeed; }
		set { this.extSpeed = value; }
	}
	public int ExtAP
	{
		get { return this.extAP; }
		set { this.extAP = value; }
	}
	public int ExtDP
	{
		get { return this.extDP; }
		set { this.extDP = value; }
	}
	public float ExtDifficult
	{
		get { return this.extDifficult; }
		set { this.extDifficult = value; }
	}

	public int AP
	{
		// Scales base AP by ExtDifficult, truncates toward zero and floors at 1: ap 10 at 0.25
		// gives 2, while ap 10 at 0.05 gives 0.5, truncated to 0, raised to 1.
		get { return (int)((float)this.monsterData.ap * this.extDifficult) < 1 ? 1 : (int)((float)this.monsterData.ap * this.extDifficult); }
		private set { this.monsterData.ap = value; }
	}
	public int DP
	{
		get { return this.monsterData.dp; }
		private set { this.monsterData.dp = value; }
	}
	public float Accuracy
	{
		get { return this.monsterData.accuracy; }
		private set { this.monsterData.accuracy = value; }
	}
	public float Critical
	{
		get { return this.monsterData.critical; }
		private set { this.monsterData.critical = value; }
	}
	public float AttackRange
	{
		get { return this.monsterData.attackRange; }
		private set { this.monsterData.attackRange = value; }
	}
	public float VisibleRange
	{
		get { return this.monsterData.visibleRange; }
		private set { this.monsterData.visibleRange = value; }
	}
	public int MaxHP
	{
		get { return this.monsterData.maxHp; }
		private set { this.monsterData.maxHp = value; }
	}
	public float HPRate
	{
		// Float division, e.g. hp 30 of maxHp 120 gives 0.25; a maxHp of 0 yields Infinity or NaN
		// rather than throwing.
		get { return (float)this.hp / (float)this.monsterData.maxHp; }
	}
	public int SKillCount
	{
		get { return monsterData.SkillCount(); }
		private set { }
	}
	public string SkillID(int index)
	{
		return monsterData.Skill(index);
	}
	public float Reload
	{
		get { return this.monsterData.reload; }
		private set { this.monsterData.reload = value; }
	}
	public string ModelID
	{
		get { return this.monsterData.modelId; }
		private set { this.monsterData.modelId = value; }
	}
	public string Element
	{
		get { return this.monsterData.element; }
		private set { this.monsterData.element = value; }
	}
	public string Type
	{
		get { return this.monsterData.type; }
		private set { this.monsterData.type = value; }
	}

	public bool IsDead
	{
		get { return this.isDead; }
		set { this.isDead = value; }
	}
	public bool ReadyToFire
	{
		get { return readyToFire; }
		set { readyToFire = value; }
	}

	public ColliderType CollType
	{
		get
		{
			// Matching is exact and case-sensitive, so null, "Cube" or any other unlisted value
			// falls back to Capsule.
			switch (monsterData.colliderType)
			{
				case "capsule":
					return ColliderType.Capsule;
				case "cube":
					return ColliderType.Cube;
				case "sphere":
					return ColliderType.Sphere;
				default:
					return ColliderType.Capsule;
			}
		}
	}

	public Vector3 ColliderCenter
	{
		get
		{
			return new Vector3(monsterData.colliderX, monsterData.colliderY, monsterData.colliderZ);
		}
	}
	public float ColliderHeight
	{
		get { return this.monsterData.colliderHeight; }
		private set { this.monsterData.colliderHeight = value; }
	}
	public float ColliderWidth
	{
		get { return this.monsterData.colliderWidth; }
		private set { this.monsterData.colliderWidth = value; }
	}

	public float Speed
	{ 
		get 
		{ 
			return monsterData.speed; 
		} 

		private set 
		{ 
			monsterData.speed = value; 
		} 
	}

	public float Acceleration
	{
		get { return monsterData.acceleration; }
		private set { monsterData.acceleration = value; }
	}

	public int RewardXP
	{
		get { return monsterData.rewardXP; }
		private set { monsterData.rewardXP = value; }
	}
	public int RewardShipXP
	{
		get { return monsterData.rewardShipXP; }
		private set { monsterData.rewardShipXP = value; }
	}
	public int RewardGP
	{
		get { return monsterData.rewardGP; }
		private set { monsterData.rewardGP = value; }
	}
	public ItemData RewardItem
	{
		// Parses the reward string through GameData on every read, so a caller needing it twice
		// can keep the result.
		get { return GameData.ExtractRewardItem(monsterData.rewardItem); }
	}

	public GameObject CreateGameObject()
	{
		// The decorator is added and initialized before returning, so the caller receives an
		// object whose render mesh already carries the element texture.
		GameObject go = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.MONSTER, ModelID);
		MonsterDecorator monsterDecorator = go.AddComponent<MonsterDecorator>();
		monsterDecorator.Init(this);
		return go;
	}
}

/*
 * Holds one monster's stat, collider and reward values as flat public fields, with skills packed
 * into one semicolon-separated string that SkillCount and Skill split again on every call. Get
 * looks a record up through GameData, and CreateProprty wraps this record in a MonsterProperty,
 * which reads these fields for a live monster.
 */
using System;
using System.Collections;
using UnityEngine;

[NetSerializable]
public class MonsterData
{
	public string id;
	public string name;
	public string modelId;
	public string type;

	public string thumbnail;

	public string element;
	public int ap;
	public int dp;
	public float accuracy;
	public float critical;
	public float visibleRange;
	public float attackRange;
	public float reload;
	public int maxHp;
	public string skillIds;
	public string pattern;

	public string colliderType;
	public float colliderX;
	public float colliderY;
	public float colliderZ;
	public float colliderHeight;
	public float colliderWidth;

	public int rewardXP;
	public int rewardGP;
	public string rewardItem;
	public int rewardShipXP;
	public float speed;
	public float acceleration;
	[NetIgnore]
	private static Hashtable cache;
	/// <summary>
	/// For example "a;b" gives 2, and an empty string still gives 1 because Split returns one empty
	/// element.
	/// </summary>
	public int SkillCount()
	{
		return this.skillIds.Split(new char[]
		{
			';'
		}).Length;
	}
	/// <summary>
	/// Skill(1) on "a;b" returns "b"; an index past the last entry throws IndexOutOfRangeException.
	/// </summary>
	public string Skill(int index)
	{
		return this.skillIds.Split(new char[]
		{
			';'
		})[index];
	}

	public static MonsterData Get(string id)
	{
		return GameData.GetMonsterData(id);
	}


	public MonsterProperty CreateProprty()
	{
		return new MonsterProperty(this);
	}
}

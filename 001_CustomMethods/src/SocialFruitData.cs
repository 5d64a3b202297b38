/*
 * Network-serializable fruit grade data (model, time limits, gold reward) looked up by grade from
 * GameData, plus a plain pair of grade and time.
 */
using UnityEngine;

[NetSerializable]
public class SocialFruitData : System.Object
{
	public string id;
	public int grade;
	public string modelID;
	public int minimumTime;
	public int maxTime;
	public int rewardGold;

	public static SocialFruitData Get(int grade)
	{
		return GameData.GetSocialFruitData(grade);
	}

	/// <summary>
	/// The thumbnail name is the fruit's id itself.
	/// </summary>
	public string GetThumbnailName()
	{
		return id;
	}
}

public class SocialFruitProperty
{
	public int grade;
	public long time;
	
	public SocialFruitProperty(int grade, long time)
	{
		this.grade = grade;
		this.time = time;
	}
}

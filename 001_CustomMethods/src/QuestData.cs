/*
 * Serializable quest definition whose requirement fields are expanded into RequiermentItem
 * entries, with debug logging along the way.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[NetSerializable]
public class QuestData {
	
	public string id;
	public string regionID;
	public string name;
	public string unlockQuestID;
	public int rewardXP;
	public int rewardGold;
	public string rewardItemID;
	public string guardianPieceID;
	public string requirementID_1;
	public string requirementID_2;
	public string requirementID_3;
	public string requirementID_4;
	public bool random;
	
	
	public QuestData()
	{
	}
	
	/// <summary>
	/// Each non-empty requirement field, in field order, becomes one item, so the list holds zero
	/// to four entries. "wood;3" gives id wood with count 3, while "wood" gives count 1. A value
	/// with two separators, such as "a;2;x", splits into three parts and also gets count 1 with id
	/// "a". A non-numeric count makes int.Parse throw, and a null field throws at Equals.
	/// </summary>
	public List<RequiermentItem> GetRequirementItems()
	{
		Debug.Log("quest : " + id);
		List<RequiermentItem> requirementList = new List<RequiermentItem>();
		if(!requirementID_1.Equals(string.Empty)){
			Debug.Log("requirementID_1 : " + requirementID_1);
			char[] charSeparator = new char[] {';'};
			string[] strings = requirementID_1.Split(charSeparator);
			RequiermentItem dynamicItem = new RequiermentItem();
			if(strings.Length == 2){
				dynamicItem.id = strings[0];
				dynamicItem.number = int.Parse(strings[1]);
			}else{
				dynamicItem.id = strings[0];
				dynamicItem.number = 1;
			}
			requirementList.Add(dynamicItem);
		}
		if(!requirementID_2.Equals(string.Empty)){
			Debug.Log("requirementID_2 : " + requirementID_2);
			char[] charSeparator = new char[] {';'};
			string[] strings = requirementID_2.Split(charSeparator);
			RequiermentItem dynamicItem = new RequiermentItem();
			if(strings.Length == 2){
				dynamicItem.id = strings[0];
				dynamicItem.number = int.Parse(strings[1]);
			}else{
				dynamicItem.id = strings[0];
				dynamicItem.number = 1;
			}
			requirementList.Add(dynamicItem);
		}	
		if(!requirementID_3.Equals(string.Empty)){
			Debug.Log("requirementID_3 : " + requirementID_3);
			char[] charSeparator = new char[] {';'};
			string[] strings = requirementID_3.Split(charSeparator);
			RequiermentItem dynamicItem = new RequiermentItem();
			if(strings.Length == 2){
				dynamicItem.id = strings[0];
				dynamicItem.number = int.Parse(strings[1]);
			}else{
				dynamicItem.id = strings[0];
				dynamicItem.number = 1;
			}
			requirementList.Add(dynamicItem);
		}	
		if(!requirementID_4.Equals(string.Empty)){
			Debug.Log("requirementID_4 : " + requirementID_4);
			char[] charSeparator = new char[] {';'};
			string[] strings = requirementID_4.Split(charSeparator);
			RequiermentItem dynamicItem = new RequiermentItem();
			if(strings.Length == 2){
				dynamicItem.id = strings[0];
				dynamicItem.number = int.Parse(strings[1]);
			}else{
				dynamicItem.id = strings[0];
				dynamicItem.number = 1;
			}
			requirementList.Add(dynamicItem);
		}
		Debug.Log("count : " + requirementList.Count);
		return requirementList;
	}
}

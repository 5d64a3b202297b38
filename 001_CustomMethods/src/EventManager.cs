/*
 * Keeps game-wide flags in static fields for a new ship, new shop items and the daily gacha, and
 * only these methods change them. Each Is method reads a flag, and its paired method sets or
 * clears it. PossibleCompleteQuest checks each region's current quest against the player's item
 * counts.
 */
using UnityEngine;
using System.Collections.Generic;

public class EventManager
{
	private static bool newShip = false;
	private static bool newItem = true;
	private static bool dayGacha = true;

	public static void NewShip()
	{
		newShip = true; 
	}
	public static void IdentityNewShip()
	{
		newShip = false; 
	}
	public static bool IsNewShip()
	{
		return newShip;
	}
	public static bool IsDayGacha()
	{
		return dayGacha;
	}
	public static void UseDayGacha ()
	{
		dayGacha = false;
	}
	public static bool IsNewItemInShop()
	{
		return newItem;
	}
	public static void IdentityNewItem()
	{
		newItem = false;
	}
	public static string PossibleCompleteQuest()
	{
		List<string> possibleQuest= new List<string>();
		bool isPossibleComplete = false;

		foreach (string regionKey in GameData.GetRegionMapDataKeys())
		{

			// The flag is reset for every region, so one short item only rules out that region's
			// quest.
			isPossibleComplete = true;
			string questId = Player.GetPlayer().GetCurrentQuestID(regionKey);
			QuestData quest = GameData.GetQuestData(questId);

			if (quest == null) continue;

			foreach( RequiermentItem item in quest.GetRequirementItems() )
			{
				int currentHas = Player.GetPlayer().CountItem(item.id);
				int requirementNumber = item.number;
				if(  currentHas < requirementNumber ) isPossibleComplete = false;
			}

			if(isPossibleComplete)
					possibleQuest.Add(questId);
		}


		// Returns only the first quest that qualifies, in region-key order, or null if none does.
		if(possibleQuest.Count > 0 ) return possibleQuest[0];
		return null;
	}
}

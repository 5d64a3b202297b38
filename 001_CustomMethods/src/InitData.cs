/*
 * Supplies fixed sample friend lists for the friend screens. Each public accessor builds its list
 * on the first call and caches it in a static field. Later calls return the same List instance, so
 * any change a caller makes to it is seen by every later caller.
 */
using UnityEngine;
using System.Collections.Generic;

public class InitData {

	private static NPC npc;


	private static List<GameFriendInfo> myFriends;
	private static List<GameFriendInfo> levelRecommendFriends;
	private static List<GameFriendInfo> jalsatoRecommendFriends;
	private static List<WaitingFriendInfo> waitingFriends;

    public static int regionCount = 6;
    public static int stageCount = 4;
									
	public static List<GameFriendInfo> MyFriends()
	{
		// Null only before the first call; the field is private and no method here clears it, so
		// the list is built once per run.
		if (myFriends == null) 
		{
			myFriends = CreateMyFriendList();
		}
		
		return myFriends;
	}

	public static List<GameFriendInfo> LevelRecommendFriends()
	{
		if (levelRecommendFriends == null) 
		{
			levelRecommendFriends = CreateLevelRecommendFriendList();
		}

		return levelRecommendFriends;
	}

	public static List<GameFriendInfo> JalsatoRecommendFriends()
	{
		if (jalsatoRecommendFriends == null) 
		{
			jalsatoRecommendFriends = CreateJalsatoRecommendFriendList();
		}
		
		return jalsatoRecommendFriends;
	}

	/// <summary>
	/// Seven entries with IDs 1 to 7 and levels from 2 to 32; the three-argument constructor used
	/// here logs each name and sets isGamer to true.
	/// </summary>
	private static List<GameFriendInfo> CreateMyFriendList()
	{
		List<GameFriendInfo> myFriendList = new List<GameFriendInfo>();

		GameFriendInfo friendInfo = new GameFriendInfo(1, "sailor01", 29);
		myFriendList.Add(friendInfo);

		friendInfo = new GameFriendInfo(2, "sailor02", 5);
		myFriendList.Add(friendInfo);

		friendInfo = new GameFriendInfo(3, "sailor03", 25);
		myFriendList.Add(friendInfo);

		friendInfo = new GameFriendInfo(4, "sailor04", 2);
		myFriendList.Add(friendInfo);

		friendInfo = new GameFriendInfo(5, "sailor05", 22);
		myFriendList.Add(friendInfo);

		friendInfo = new GameFriendInfo(6, "sailor06", 18);
		myFriendList.Add(friendInfo);

		friendInfo = new GameFriendInfo(7, "sailor07", 32);
		myFriendList.Add(friendInfo);
		
		return myFriendList; 
	}

	/// <summary>
	/// Two entries, IDs 10 and 11, at levels 4 and 2.
	/// </summary>
	private static List<GameFriendInfo> CreateLevelRecommendFriendList()
	{
		List<GameFriendInfo> levelRecommendFriendList = new List<GameFriendInfo>();

		GameFriendInfo friendInfo = new GameFriendInfo(10, "sailor10", 4);
		levelRecommendFriendList.Add(friendInfo);

		friendInfo = new GameFriendInfo(11, "sailor11", 2);
		levelRecommendFriendList.Add(friendInfo);

		return levelRecommendFriendList; 
	}

	/// <summary>
	/// One entry, ID 12 at level 23.
	/// </summary>
	private static List<GameFriendInfo> CreateJalsatoRecommendFriendList()
	{
		List<GameFriendInfo> jalsatoRecommendFriendList = new List<GameFriendInfo>();


		GameFriendInfo friendInfo = new GameFriendInfo(12, "sailor12", 23);
		jalsatoRecommendFriendList.Add(friendInfo);

		return jalsatoRecommendFriendList; 
	}

	/// <summary>
	/// Builds two WaitingFriendInfo entries, IDs 8 and 9, each with false as the last argument.
	/// </summary>
	private static List<WaitingFriendInfo> CreateWaitingFriendList()
	{
		List<WaitingFriendInfo> waitingFriendList = new List<WaitingFriendInfo>();

		WaitingFriendInfo wfGuy = new WaitingFriendInfo(8, "sailor08", 9, false);
		waitingFriendList.Add(wfGuy); 

		WaitingFriendInfo wfGirl = new WaitingFriendInfo(9, "sailor09", 12, false);
		waitingFriendList.Add(wfGirl); 
		
		return waitingFriendList; 
	}
}

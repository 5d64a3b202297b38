/*
 * Holds friend lists: each private Load method asks InitData for one list, keeps it in the
 * matching field and returns it.
 */
using UnityEngine;
using System.Collections.Generic;

public class FriendManager : MonoBehaviour {	
	/// <summary>
	/// Each list stays null until its Load method runs.
	/// </summary>
	List<GameFriendInfo> myFriends;
	List<GameFriendInfo> levelRecommendFriends;
	List<GameFriendInfo> jalsatoRecommendFriends;
	List<GameFriendInfo> waitingFriends;
	
	private List<GameFriendInfo> LoadMyFriends(){
		myFriends = InitData.MyFriends();
		return myFriends;
	}
	
	private List<GameFriendInfo> LoadLevelRecommendFriends(){
		levelRecommendFriends = InitData.LevelRecommendFriends();
		return levelRecommendFriends;
	}
	
	private List<GameFriendInfo> LoadJalsatoRecommendFriends(){
		jalsatoRecommendFriends = InitData.JalsatoRecommendFriends();
		return jalsatoRecommendFriends;
	}
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}

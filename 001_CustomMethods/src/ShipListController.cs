/*
 * Slides the ship list panel to local x 0 on Show and x 640 on Hide with iTween over 0.3 seconds;
 * Show also starts LoadTabs, which yields one frame and ends. NormalTabController fills its four
 * labels and cannon sprite from GameData arrays indexed by level.
 */
using System.Security.Cryptography;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class NormalTabController : TabController
{

	public UILabel n;
	public UILabel s;
	public UILabel m;
	public UILabel r;
	public UISprite cannon;
	public int level;

	void Start ()
	{


	}

	void Update ()
	{
	
	}

	/// <summary>
	/// Every GameData array read here needs an entry at index level, or the lookup throws.
	/// </summary>
	protected void Setting()
	{
		n.text = GameData.n[level].ToString();
		s.text = GameData.s[level].ToString();
		m.text = GameData.m[level].ToString();
		r.text = GameData.r[level].ToString();
		cannon.spriteName = GameData.cannonIcon[level];
		
		
	}

}

public class ShipListController : MonoBehaviour {
	
	public TabBarController tabController;


	public void Show()
	{
		StartCoroutine(LoadTabs());
		iTween.MoveTo(gameObject, iTween.Hash("x", 0, "islocal", true, "time", 0.3f));
	}
	
	IEnumerator LoadTabs()
	{
		yield return null;
	}
	
	public void Hide()
	{
		iTween.MoveTo(gameObject, iTween.Hash("x", 640, "islocal", true, "time", 0.3f));
	}

}


public class ShipListTabController : Behaviour
{
	

	public UILabel n;
	public UILabel s;
	public UILabel m;
	public UILabel r;
	public UISprite cannon;
	public int level;
	
	
}

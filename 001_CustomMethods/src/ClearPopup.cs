/*
 * Shows the battle-clear result: earned crystals and an experience bar for each of three fleet
 * ships. Start caches the widgets for the three ship slots, builds the stone panel and shrinks the
 * popup to zero scale. Show(true) scales it up and Init fills each slot. When the scale tween
 * ends, CalculateExp animates each bar from the ship's current XP toward XP plus the battle gain.
 * A bar that reaches full shows the next level and plays that slot's ShipLevelUp. Clicking OK
 * disables the button, hides the popup and calls MainController.ProcessBattleClear.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ClearPopup : MonoBehaviour
{
	public UIButton m_OK;
	public ShipLevelUp[] m_ShipLevelUp;

	BattleT9Controller MainController;
	GameObject m_StageLevel;
	GameObject m_Exp;
	GameObject m_Icon;
	Battle m_Battle;
	/// <summary>
	/// Maps a ship ID to the experience that ship gained in this battle.
	/// </summary>
	Dictionary<long, int> m_ShipExp;

	bool m_bShow;

	UISlider[] m_ExpGauge = new UISlider[3];
	UILabel[] m_LbExp = new UILabel[3];
	UISprite[] m_spIcon = new UISprite[3];
	UISprite[] m_spRank = new UISprite[3];
	UILabel[] m_LbLevel = new UILabel[3];
	ShipProperty[] m_Ship = new ShipProperty[3];

	/// <summary>
	/// Number of animation steps; the bar moves gain/100 per step.
	/// </summary>
	int CalculateStep = 100;
	// Use this for initialization

	public void SetMainController(BattleT9Controller controller)
	{
		MainController = controller;
	}
	
	void Start ()
	{
		m_StageLevel = transform.Find ("StageLevel").gameObject;

		m_Icon = transform.Find("Exp/Icon").gameObject;
		m_Exp = transform.Find("Exp/Exp").gameObject;

		UIEventListener Child = GetComponentInChildren<UIEventListener>();
		Child.onClick += OnClick;

		m_Battle = Player.GetPlayer().currentBattle;
		StonePanel.CreateStonePanel( m_StageLevel, m_Battle.GetEarnCrystal(), m_Battle.GetJewelType(), "StonePanel", string.Empty, Vector3.zero);

		string SpriteName = "ShipIcon";
		string LabelName = "ShipExp";
		for(int i = 0 ; i < 3 ; ++i)
		{
			string name = SpriteName + i.ToString();
			m_spIcon[i] = m_Icon.transform.Find(name + "/Icon").GetComponent<UISprite>();
			m_spRank[i] = m_Icon.transform.Find(name + "/Rank").GetComponent<UISprite>();
			m_LbLevel[i] = m_Icon.transform.Find(name + "/LbLevel").GetComponent<UILabel>();
			
			name = LabelName + i.ToString();
			m_ExpGauge[i] = m_Exp.transform.Find(name+"/ExpGauge").GetComponent<UISlider>();
			m_LbExp[i] = m_Exp.transform.Find(name+"/LbExp").GetComponent<UILabel>();
		}
		TweenScale.Begin(gameObject, 0.0f, Vector3.zero); 
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	void OnClick( GameObject go )
	{
		m_OK.isEnabled = false;
		Show(false);
		MainController.ProcessBattleClear();
	}

	void Init()
	{
		List<long> Ships = Player.GetPlayer().Fleet();

		m_ShipExp = m_Battle.GetShipXPs();

		for(int i = 0 ; i < 3 ; ++i)
		{
			// The fleet list must hold at least three entries. Each shown ship's ID must also be a
			// key in m_ShipExp, or the indexer below throws KeyNotFoundException.
			m_Ship[i] = Player.GetPlayer().FindShipProperty( Ships[i] );
			if(null == m_Ship[i])
				continue;

			if(m_Ship[i] != null)
			{
				m_spIcon[i].spriteName = m_Ship[i].GetIconName();
				m_spRank[i].spriteName = m_Ship[i].GetRankSpriteName();
				m_LbLevel[i].text = m_Ship[i].Level.ToString();
				m_LbExp[i].text = "+"+m_ShipExp[m_Ship[i].ID].ToString();

				// The starting bar is the current progress, for example XP 30 of NextXp 100 gives
				// 0.3.
				m_ExpGauge[i].sliderValue = (float)m_Ship[i].XP / (float)m_Ship[i].NextXp;
			}
		}
	}

	public void Show(bool bflag)
	{
		m_bShow = bflag;
		if(bflag)
		{
			// Snapping to zero first makes the grow tween always start from nothing.
			TweenScale.Begin(gameObject, 0.0f, Vector3.zero);
			TweenScale tweenscale = TweenScale.Begin(this.gameObject, 0.2f, Vector3.one);
			tweenscale.method = UITweener.Method.EaseOut; 
			tweenscale.onFinished = OnFinished;
			Init();
		}
		else
		{
			TweenScale.Begin(gameObject, 0.0f, Vector3.one);
			TweenScale tweenscale = TweenScale.Begin(this.gameObject, 0.2f, Vector3.zero);
			tweenscale.method = UITweener.Method.EaseOut; 
		}
	}

	private void OnFinished(UITweener tween)
	{
		StartCoroutine( CalculateExp() );
	}

	IEnumerator CalculateExp()
	{
		// This runs 101 steps (i = 0..100), each at least 0.01 s apart, so it takes roughly one
		// second or more.
		for(int i = 0 ; i <= CalculateStep; ++i)
		{
			for(int j = 0 ; j < 3 ; ++j)
			{
				if(null == m_Ship[j])
					continue;
				// Integer math: i*gain is multiplied before the divide by 100, so the step keeps
				// precision. The last step is i=100, so the bar reaches the full
				// gain.
				int NewExp = m_Ship[j].XP + i * m_ShipExp[m_Ship[j].ID] / CalculateStep;
				m_ExpGauge[j].sliderValue = (float)NewExp / (float)m_Ship[j].NextXp;
			}
			yield return new WaitForSeconds(0.01f);
		}

		for(int i = 0 ; i < 3 ; ++i)
		{
			if(null == m_Ship[i])
				continue;
			// Example: XP 80, gain 40, NextXp 100 ends at 120/100 = 1.2. The label shows Level+1
			// and the bar resets to 0. Only one level is added, however far past 1 the bar went.
			if(m_ExpGauge[i].sliderValue >= 1.0f)
			{
				m_LbLevel[i].text = (m_Ship[i].Level+1).ToString();
				m_ExpGauge[i].sliderValue = 0.0f;
				// The badge is skipped if the popup was hidden while the bars were still
				// animating.
				if(m_bShow)
				{
					m_ShipLevelUp[i].Show();
				}
			}
		}
	}
}

/*
 * Represents one purchasable list entry. Init stores an id, an amount and a bonus percent and
 * writes the cost label. A click on the child UIEventListener then starts a real-money purchase
 * with those values.
 */
using UnityEngine;

public class GalreviaStarListItem : MonoBehaviour
{
	public UILabel LbCost;	
	private int m_MC;
	private int m_Bonus;
	private string m_ID;	
	
	// Use this for initialization
	void Awake()
	{
		// Hooks the first UIEventListener in this object or its children; with none, a click does
		// nothing.
		UIEventListener uiEL = transform.GetComponentInChildren<UIEventListener>();
		if(uiEL != null)
		{
			uiEL.onClick += OnClickBuy;
		}
	}
	// Update is called once per frame
	void Update ()
	{
	}

	void OnClickBuy(GameObject go)
	{
		SoundManager.PlayUISfx("1_1");
		// The bonus is passed as a fraction, so 15 becomes 0.15.
		MyJalsato.BuyReal(null, m_MC, m_Bonus / 100f, m_ID);
	}
	
	public void Init(string id, int mc, int bonus)
	{
		m_ID = id;
		m_MC = mc;
		m_Bonus = bonus;
		if(LbCost)
		{
			string cost = m_MC.ToString();
			
			// Example: mc 100, bonus 15 gives 100 + RoundToInt(15) = 115 followed by a green
			// "(+15%)"; bonus 0 shows just "100".
			if(bonus != 0)
				cost = m_MC + Mathf.RoundToInt(m_MC * (bonus / 100.0f)) + "[00ff00](+" + bonus + "%)";
			
			LbCost.text = cost;
		}
	}
}

/*
 * Four-slot quick item bar for battle. InitItem finds each slot's widgets under ItemIcon/Icon0 to
 * Icon3 and fills them from the player's quick-slot data. Update counts cooldowns down, shows the
 * remaining time and fills the icon. OnClick reads the slot number from the clicked object's name
 * and asks MainController.UseItem. On success it starts the cooldown on every slot with the same
 * skill id and refreshes the clicked slot's count. SetPause freezes both countdown and clicks, and
 * Show scales the bar in or out with iTween.
 */
using UnityEngine;

public class ItemPopup : MonoBehaviour
{
	private class ItemIcon
	{
		public float m_CoolTime;
		public float m_MaxCoolTime;
		/// <summary>
		/// m_RealMaxCoolTime comes from the slot's own item. m_MaxCoolTime is the divisor for the
		/// cooldown currently running, copied from whichever slot was used.
		/// </summary>
		public float m_RealMaxCoolTime;

		public UILabel m_LbItemCount;
		public UILabel m_LbCoolTime;
		public UISprite m_spIcon_Black;
		public UIFilledSprite m_spIcon;
		public string m_SkillType;
	}

	BattleT9Controller MainController;
	ItemIcon[] m_ItemIcon = new ItemIcon[4];
	bool m_bPause;

	public void SetMainController(BattleT9Controller controller)
	{
		MainController = controller;
	}

	// Use this for initialization
	void Start ()
	{
		UIEventListener[] childs = gameObject.GetComponentsInChildren<UIEventListener>();
		foreach(UIEventListener controller in childs)
		{
			controller.onClick += OnClick;
		}
		InitItem();
		iTween.ScaleTo( gameObject, iTween.Hash("scale",new Vector3(0.0f,0.0f,0.0f),"time",0.0f) );
	}

	void InitItem()
	{
		string spriteName = "ItemIcon/Icon";
		string name = string.Empty;
		GameObject obj;

		ItemData item;
		int count;

		for(int i = 0 ; i < 4 ; ++i)
		{	
			m_ItemIcon[i] = new ItemIcon();

			// For example, this builds "ItemIcon/Icon2/Icon" for slot 2.
			name = spriteName + i + "/Icon";
			obj = transform.Find(name).gameObject;
			if(obj)
			{
				m_ItemIcon[i].m_spIcon = obj.GetComponent<UIFilledSprite>();
			}

			name = spriteName + i + "/Icon_Black";
			obj = transform.Find(name).gameObject;
			if(obj)
			{
				m_ItemIcon[i].m_spIcon_Black = obj.GetComponent<UISprite>();
			}

			name = spriteName + i + "/LbCoolTime";
			obj = transform.Find(name).gameObject;
			if(obj)
			{
				m_ItemIcon[i].m_LbCoolTime = obj.GetComponent<UILabel>();
			}

			name = spriteName + i + "/LbItemCount";
			obj = transform.Find(name).gameObject;
			if(obj)
			{
				m_ItemIcon[i].m_LbItemCount = obj.GetComponent<UILabel>();
			}

			count = Player.GetPlayer().GetQuickSlotCount(i);
			item = Player.GetPlayer().GetQuickSlotItemData(i);
			if(item != null)
			{
				m_ItemIcon[i].m_spIcon.spriteName = item.id;
				m_ItemIcon[i].m_spIcon.gameObject.SetActive(true);

				m_ItemIcon[i].m_spIcon_Black.spriteName = item.id;
				m_ItemIcon[i].m_spIcon.gameObject.SetActive(true);

				m_ItemIcon[i].m_RealMaxCoolTime = item.coolTime;  
				m_ItemIcon[i].m_LbCoolTime.gameObject.SetActive(false);

				m_ItemIcon[i].m_SkillType = item.GetSkillId();
				// Only items of type "spend" show a remaining count.
				if(item.type == "spend")
				{	
					m_ItemIcon[i].m_LbItemCount.text = count.ToString();
					m_ItemIcon[i].m_LbItemCount.gameObject.SetActive(true);
				}
				else
				{
					m_ItemIcon[i].m_LbItemCount.gameObject.SetActive(false);	
				}
			}
			else
			{
				m_ItemIcon[i].m_LbCoolTime.gameObject.SetActive(false);
				m_ItemIcon[i].m_spIcon.gameObject.SetActive(false);
				m_ItemIcon[i].m_spIcon_Black.gameObject.SetActive(false);
				m_ItemIcon[i].m_LbItemCount.text = string.Empty;
				m_ItemIcon[i].m_LbItemCount.gameObject.SetActive(false);

			}
		}
	}
	
	// Update is called once per frame 
	void Update ()
	{
		if(m_bPause)
			return;
		for(int i = 0 ; i < 4 ; ++i)
		{
			// Only slots with time left tick down. A slot at zero stays idle until the next use.
			if(m_ItemIcon[i].m_CoolTime > 0.0f )
			{
				m_ItemIcon[i].m_CoolTime -= Time.deltaTime;
				if(m_ItemIcon[i].m_CoolTime < 0.0f)
				{	
					m_ItemIcon[i].m_CoolTime = 0.0f;
					m_ItemIcon[i].m_LbCoolTime.gameObject.SetActive(false);
				}
				// Under one second the label shows two decimals, for example "0.45". Otherwise it
				// shows whole seconds truncated, so 3.7 shows "3".
				if(m_ItemIcon[i].m_CoolTime < 1.0f)
				{	
					m_ItemIcon[i].m_LbCoolTime.text = m_ItemIcon[i].m_CoolTime.ToString("#,0.00");
				}
				else
				{
					m_ItemIcon[i].m_LbCoolTime.text = ((int)m_ItemIcon[i].m_CoolTime).ToString();
				}
				// For example, max 5 with 2 left gives a fill of 1 - 0.4 = 0.6, so the icon
				// refills as time passes.
				m_ItemIcon[i].m_spIcon.fillAmount = 1 -  m_ItemIcon[i].m_CoolTime / m_ItemIcon[i].m_MaxCoolTime;
			}
		}
	}
	
	void OnClick( GameObject go )
	{
		if(m_bPause)
			return;
		if( go.name.Contains("Icon") )
		{
			SoundManager.PlaySfx("12_21");
			// The digits after the first four characters are the slot number, so "Icon2" gives 2.
			// int.Parse throws FormatException if the rest of the name is not a number.
			int index = int.Parse (go.name.Substring(4));
			if( index < 0 || index > 3)
				return ;
			if(m_ItemIcon[index].m_CoolTime > 0.0f)
				return;
			if(MainController.UseItem(index))
			{
				for(int i = 0 ; i < 4 ; ++i)
				{
					// Slots sharing a skill id share one cooldown. All of them take the used
					// slot's item cool time.
					if(m_ItemIcon[i].m_SkillType == m_ItemIcon[index].m_SkillType)
					{
						m_ItemIcon[i].m_MaxCoolTime = m_ItemIcon[index].m_RealMaxCoolTime;
						m_ItemIcon[i].m_CoolTime = m_ItemIcon[index].m_RealMaxCoolTime;
						m_ItemIcon[i].m_LbCoolTime.gameObject.SetActive(true);
					}
				}
				int count = Player.GetPlayer().GetQuickSlotCount(index);
				m_ItemIcon[index].m_LbItemCount.text = count.ToString();
				ItemData item = Player.GetPlayer().GetQuickSlotItemData(index);
				// A null item means the slot is now empty, so all of its widgets are hidden and
				// its skill id is cleared.
				if(item == null)	
				{
					m_ItemIcon[index].m_SkillType = string.Empty;
					m_ItemIcon[index].m_spIcon.gameObject.SetActive(false); 
					m_ItemIcon[index].m_spIcon_Black.gameObject.SetActive(false);
					m_ItemIcon[index].m_LbCoolTime.gameObject.SetActive(false);
					m_ItemIcon[index].m_LbItemCount.gameObject.SetActive(false);
				}
			}
		}
	}

	public void Show( bool bflag )
	{ 
		if(bflag)
		{
			// The bar snaps to the start scale first so each 0.3 s tween always runs the full
			// range.
			iTween.ScaleTo( gameObject, iTween.Hash("scale",new Vector3(0.0f,0.0f,0.0f),"time",0.0f) );
			iTween.ScaleTo( gameObject, iTween.Hash("scale",new Vector3(1.0f,1.0f,1.0f),"time",0.3f) );
		}
		else
		{
			iTween.ScaleTo( gameObject, iTween.Hash("scale",new Vector3(1.0f,1.0f,1.0f),"time",0.0f) );
			iTween.ScaleTo( gameObject, iTween.Hash("scale",new Vector3(0.0f,0.0f,0.0f),"time",0.3f) );
		}
	}

	public void SetPause( bool bflag )
	{
		m_bPause = bflag;
	}
}

/*
 * Loads a lock popup prefab under a parent, writes a number into its label, and can fade its lock
 * sprite, crystal sprite and number label out in Update until the lock's alpha drops below zero,
 * then deactivates it. Show reuses an instance by restoring full alpha, which restarts the fade
 * when animation is on. Awake caches the three child widgets that Show and Update read.
 */
using UnityEngine;

public class LockPopUp : MonoBehaviour {
	
	private bool m_bAnimation;
	
	private UISprite Lock;
	private UISprite Crystal;
	private UILabel Number;
	
	/// <summary>
	/// Alpha lost per second; at 1.0 a fully opaque popup fades out in about one second.
	/// </summary>
	private float m_fDelta = 1.0f;
		
	/// <summary>
	/// Returns null when parent is null, the prefab does not load, or the instance is not a
	/// GameObject.
	/// </summary>
	public static GameObject CreateLockPopup(GameObject parent, int crystalnum, Vector3 pos, bool bAnimation = true)
	{
		if (parent == null)
			return null;
		
		Object popupObj = Resources.Load("Prefabs/Worldmap/LockPopup");
		if (popupObj)
		{
			GameObject obj = Instantiate(popupObj) as GameObject;
			if (obj)
			{
				obj.transform.parent = parent.transform;
				obj.transform.localPosition = pos;
				obj.transform.localScale = Vector3.one;
				UILabel _label = obj.transform.Find("Number").GetComponent<UILabel>();
				if (_label)
					_label.text = crystalnum.ToString();
				
				LockPopUp popup = obj.GetComponent<LockPopUp>();
				if (popup)
					popup.SetAnimation(bAnimation);
				
				return obj; 
			}
		}
		
		return null;
	}
	
	public void SetAnimation(bool bflag)
	{
		m_bAnimation = bflag;
	}
	
	public void Show(int crystalnum, Vector3 pos)
	{
		this.gameObject.SetActive(true);
		transform.localPosition = pos;
		
		if (Lock && Crystal && Number)
		{
			Lock.alpha = 1.0f;	
			Crystal.alpha = 1.0f;	
			Number.alpha = 1.0f;	
			Number.text = crystalnum.ToString();
		}
	}
		
	void Awake()
	{
		Lock = transform.Find("Lock").GetComponent<UISprite>();
		Crystal = transform.Find("Crystal").GetComponent<UISprite>();
		Number = transform.Find("Number").GetComponent<UILabel>();
	}
	
	// Only for Animation
	void Update () 
	{
		if (m_bAnimation) 
		{
			if (Lock && Crystal && Number)
			{
				Lock.alpha -= Time.deltaTime * m_fDelta;
				Crystal.alpha -= Time.deltaTime * m_fDelta;
				Number.alpha -= Time.deltaTime * m_fDelta;
				 
				if (Lock.alpha < 0.0f)
					this.gameObject.SetActive(false);
			}
		}
	}
}

/*
 * Runs a star purchase dialog as one static instance, loaded from a prefab on first use and slid
 * in and out with a position tween. The static Show instantiates the prefab under parent; Awake
 * runs during Instantiate, so Instance is set before Show is called on it. Cancel plays a sound,
 * slides the dialog back and runs the callback passed to the latest Show.
 */
using UnityEngine;
using Jalsato;
using System.Collections.Generic;
using System;

public class PurchaseStarDialog : MonoBehaviour
{
	private static PurchaseStarDialog Instance = null;
	
	public UIGrid StarList;
	public GameObject itemTemplate;
	private TweenPosition m_TweenPosition = null;
	private Action m_CallBackCancel = null;
	public bool isShow = false;

	void Awake()
	{
		Instance = GetComponent<PurchaseStarDialog>();
		
		UIEventListener cancelEventListener = transform.Find ("Cancel").GetComponent<UIEventListener>();
		if(cancelEventListener != null)
		{
			cancelEventListener.onClick += OnClick;
		}
		
		// The tween is built disabled, so nothing moves until Show plays it forward, or backward
		// when hiding.
		m_TweenPosition = TweenPosition.Begin(gameObject, 0.2f, new Vector3(0, -48, -200));
        m_TweenPosition.method = UITweener.Method.EaseIn;
        m_TweenPosition.delay = 0.2f;
        m_TweenPosition.enabled = false;
	}
    
	// Use this for initialization
	void Start () 
	{
		var paymentTable = GameData.GetPaymentTable ();

		var starCounts = new List<string> ();

		// Keys containing _bonus are skipped here. Every other key needs a matching key plus
		// _bonus, or the lookup below throws. For example, keys 100 and 100_bonus yield one list
		// item with that key's price and bonus.
		foreach (KeyValuePair<string,int> item in paymentTable) {
				if (item.Key.Contains ("_bonus")) {
						continue;
				} else {
						starCounts.Add (item.Key);
				}
		}

		foreach (String starCount in starCounts) {

				GameObject go = NGUITools.AddChild (StarList.gameObject, itemTemplate);

				int price = paymentTable [starCount];
				int bonus = paymentTable [starCount + "_bonus"];
	
				go.GetComponent<GalreviaStarListItem> ().Init (starCount, price, bonus);
		}

		StarList.Reposition ();
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	void Show(Action callbackcancel)
	{
		m_CallBackCancel = callbackcancel;
		Show(true);
	}
	
	void Show(bool bflag)
	{
		isShow = bflag;
		m_TweenPosition.Play(bflag);
	}

	void OnClick(GameObject go)
	{
		SoundManager.PlayUISfx("1_1");
		
		Show(false);
		if(m_CallBackCancel != null)
		{
			m_CallBackCancel();
		}
	}
	
	public static bool IsShow()
	{
		if(Instance==null)
		{
			return false;
		}
		return Instance.isShow;
	}
	
	public static void Show(GameObject parent, Action callbackcancel)
	{
		if(Instance==null)
		{
			if(parent==null)	return;
			
			UnityEngine.Object go = Resources.Load("Prefabs/Common/PurchaseStarDialog");
			if(go)
			{
				GameObject g = UnityEngine.Object.Instantiate(go) as GameObject;
				if(g)
				{
					g.transform.parent = parent.transform;
					g.transform.localPosition = new Vector3(-670, -48, -200);
					g.transform.localScale = Vector3.one;
				}
			}
		}
		
		Instance.Show(callbackcancel);
	}
}

/*
 * Asks a yes/no continue question and shows the revive cost from GameData.GetReviveMC.
 * Show(callback) stores the callback and scales the popup in. Any click scales it out after a 0.2
 * s delay. A click on YES or NO then invokes the stored callback once, with true or false.
 */
using UnityEngine;

public class ContinuePopup : MonoBehaviour
{
	public UILabel m_LabelCoin;

	System.Action<bool> m_CallBack;

	// Use this for initialization
	void Awake ()
	{	
		UIEventListener[] childs = GetComponentsInChildren<UIEventListener>();
		foreach(UIEventListener controller in childs)
		{
			controller.onClick += OnClick;
		}
		TweenScale.Begin(gameObject, 0.0f, Vector3.zero);
	}


	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{	
	}

	public void Show(  System.Action<bool> callback )
	{
		m_LabelCoin.text = GameData.GetReviveMC().ToString();
		m_CallBack = callback;
		Show(true);
	}

	void Show(bool bflag)
	{	
		TweenScale tweenscale;
		if(bflag)
		{
			TweenScale.Begin(gameObject, 0.0f, Vector3.zero);
			tweenscale = TweenScale.Begin(this.gameObject, 0.2f, Vector3.one);
			tweenscale.method = UITweener.Method.EaseIn; 

		}
		else
		{
			TweenScale.Begin(this.gameObject, 0.0f, Vector3.one);
			tweenscale = TweenScale.Begin(this.gameObject, 0.2f, Vector3.zero);
			tweenscale.method = UITweener.Method.EaseIn;
			tweenscale.delay = 0.2f;
		}
	}

	void OnClick(GameObject go)
	{
		Show(false);
		if(null != m_CallBack)
		{
			// The callback is cleared before it runs, so a later click cannot invoke it again and
			// the callback may re-arm the popup with Show.
			System.Action<bool> callback = m_CallBack;
			m_CallBack = null;
			switch(go.name)
			{
			case "YES":
				callback(true);
				break;
			case "NO":
				callback(false);
				break;
			}
		}
	}
}

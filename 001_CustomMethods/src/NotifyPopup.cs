/*
 * Shows one shared modal notice with either a single OK button or Yes and No buttons, scaled in
 * and out with a tween. The static Show creates the panel from a Resources prefab under the given
 * parent when none exists, and the Awake of that copy registers it as Instance. The instance Show
 * then sizes the background, places the label and buttons from the height, stores the callback and
 * makes its panel the active UI panel. A click hides the popup and reports YES or NO by the
 * button's object name. It then clears the callback and text, unless the callback opened the popup
 * again.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Notify Pop-up Panel")]
public class NotifyPopup : MonoBehaviour
{
	public delegate void NotifyCallBack(bool bflag);
	
	public enum eDialogStyle
	{
		NOTIFY_OK = 0,
		NOTIFY_YESNO,
	}

	/// <summary>
	/// Set in Awake. Every static Show call reuses it, so a second Show replaces the content and
	/// callback of the first.
	/// </summary>
	private static NotifyPopup Instance;

	public UISprite m_SpriteBG;
	public UILabel m_LabelContents;

	public UIEventListener m_ButtonYES;
	public UIEventListener m_ButtonNO;

	private UILabel			m_LableYES;

	private NotifyCallBack	m_CallBack = null;

	private UIPanel			m_Panel;

	private bool			m_bShow;

	void Awake()
	{
		if (m_ButtonYES && m_ButtonNO)
		{
			m_ButtonYES.onClick += OnClick;
			m_ButtonNO.onClick += OnClick;

			m_LableYES = m_ButtonYES.GetComponentInChildren<UILabel>();
		}

		Instance = GetComponent<NotifyPopup>();
		m_Panel = NGUITools.FindInParents<UIPanel>(gameObject);

		// The popup starts at zero scale, so it stays invisible until shown.
		TweenScale.Begin(gameObject, 0f, Vector3.zero);
	}

	void Start()
	{
	}

	void Update()
	{
	}

	public static void Show(GameObject parent, string contents, eDialogStyle style, NotifyCallBack callback, int height = 330)
	{
		if (Instance == null)
		{
			if (parent == null)
				return;

			Object preb = Resources.Load("Prefabs/Common/NotifyPopup");
			if (preb)
			{
				GameObject go = Instantiate(preb) as GameObject;
				if (go)
				{
					Vector3 v = go.transform.localPosition;
					// The local position is saved before reparenting and restored after it, so the
					// prefab's own offset stays relative to the new parent.
					go.transform.parent = parent.transform;
					go.transform.localPosition = v;
					go.transform.localScale = Vector3.one;
				}
			}
		}

		Instance.Show(contents, style, callback, height);
	}

	private void Show(string contents, eDialogStyle style, NotifyCallBack callback, int height)
	{
		// notify text.
		if (m_LabelContents != null)
		{
			m_LabelContents.text = contents;
			Vector3 ltc = m_LabelContents.gameObject.transform.localPosition;
			// With the default height of 330, the label sits at y = 165 - 115 = 50 and the buttons
			// below at y = -(165 - 85) = -80. The label wraps at the background's x scale minus
			// 70.
			ltc.y = height/2.0f - 115f;
			m_LabelContents.gameObject.transform.localPosition = ltc;
			m_LabelContents.lineWidth = (int)m_SpriteBG.transform.localScale.x-70;

			m_LabelContents.GetComponent<UILocalize>().key = string.Empty;
			m_LabelContents.GetComponent<UILocalize>().Localize();
		}

		// background size...
		if (m_SpriteBG != null)
		{
			Vector3 s = m_SpriteBG.transform.localScale;
			s.y = height;
			m_SpriteBG.transform.localScale = s;
		}

		if (m_ButtonYES && m_ButtonNO)
		{
			float btny = -(height/2.0f - 85f);
			Vector3 pos;

			// buttons pos...
			pos = m_ButtonNO.gameObject.transform.localPosition;
			pos.y = btny;
			m_ButtonNO.gameObject.transform.localPosition = pos;

			switch (style)
			{
			// The OK style centres the Yes button alone, while the YesNo style moves it to x = 110
			// beside the No button.
			case eDialogStyle.NOTIFY_OK:
				{
					pos = m_ButtonYES.gameObject.transform.localPosition;
					pos.x = 0;
					pos.y = btny;
					m_ButtonYES.gameObject.transform.localPosition = pos;

					m_ButtonYES.gameObject.SetActive(true);
					m_ButtonNO.gameObject.SetActive(false);
				}
				break;

			case eDialogStyle.NOTIFY_YESNO:
				{
					pos = m_ButtonYES.gameObject.transform.localPosition;
					pos.x = 110;
					pos.y = btny;
					m_ButtonYES.gameObject.transform.localPosition = pos;

					m_ButtonYES.gameObject.SetActive(true);
					m_ButtonNO.gameObject.SetActive(true);
				}
				break;
			}
		}

		UICamera.ActivePanel = m_Panel;
		m_CallBack = callback;

		Show(true);
	}

	private void Show(bool bflag)
	{
		if (bflag)
		{
			TweenScale.Begin(gameObject, 0f, Vector3.zero);
			// Snapping to zero first makes each open replay the full 0.2 second grow, even if an
			// earlier tween was still running.
			TweenScale ts = TweenScale.Begin(gameObject, 0.2f, Vector3.one);
			ts.method = UITweener.Method.EaseIn;
		}
		else
		{
			TweenScale.Begin(gameObject, 0f, Vector3.one);
			TweenScale ts = TweenScale.Begin(gameObject, 0.2f, Vector3.zero);
			ts.method = UITweener.Method.EaseIn;
		}

		// The buttons are enabled only while the popup is shown.
		m_ButtonYES.GetComponent<UIButton>().isEnabled = bflag;
		m_ButtonNO.GetComponent<UIButton>().isEnabled = bflag;

		m_bShow = bflag;
	}

	private void OnClick(GameObject go)
	{
		Show(false);

		if (m_CallBack != null)
		{
			SoundManager.PlayUISfx("1_1");

			// The clicked object's name picks the answer, and any other name calls nothing.
			switch (go.name)
			{
			case "YES":
				m_CallBack(true);
				break;
			case "NO":
				m_CallBack(false);
				break;
			}
		}

		// m_bShow is true here only if the callback called Show again. In that case the new
		// callback and text must survive.
		if (m_bShow == false)
		{
			UICamera.ActivePanel = null;
			m_CallBack = null;
			m_LabelContents.text = string.Empty;
			m_LabelContents.GetComponent<UILocalize>().key = string.Empty;
		}
	}
}

/*
 * Shows tutorial dialogs, with an optional arrow, on the UI camera and dismisses them on the next
 * mouse click. ShowFTE returns early if the player already has a value for the type or
 * GameData.SkipFTE is set. If no instance exists it loads the prefab under the UI camera, then
 * hides any current dialog and shows the new one. Update, on a click while a dialog is shown,
 * records the type when saving is on, hides the dialog and runs the callback.
 */
using UnityEngine;

public class FTEManager : MonoBehaviour
{	
    static FTEManager Instance;
	public GameObject m_Dialog;
	public GameObject m_Arrow;

	private UILabel 	m_LbContents;
	private UISprite 	m_spDialog;
	private UISprite 	m_spArrowBack;
	private UISprite 	m_spArrowGlow;

	private string 		m_FTEType;
	private bool		m_bShow = false;
	private bool		m_bShowArrow = false;
	/// <summary>
	/// When true, the dismissing click calls SetFTE with the current type.
	/// </summary>
	private bool		m_bSave = true;
	private System.Action m_Callback = null;

	void Awake()
	{
		Instance = GetComponent<FTEManager>();
		m_spDialog		= m_Dialog.transform.Find("Background").GetComponent<UISprite>();
		m_LbContents	= m_Dialog.transform.Find("LbContents").GetComponent<UILabel>();
		m_spArrowBack	= m_Arrow.transform.Find("Background").GetComponent<UISprite>();
		m_spArrowGlow	= m_Arrow.transform.Find("Glow").GetComponent<UISprite>();
		m_Dialog.SetActive(false);
		m_Arrow.SetActive(false);
	}

	void Update()
	{
		if(Input.GetMouseButtonDown(0))
		{
			if(m_bShow)
			{
				if(m_bSave)
				{
					Player.GetPlayer().SetFTE(m_FTEType, "true", true);
				}
				// The callback is copied because Hide clears m_Callback. It runs after Hide, so a
				// callback that opens another dialog is not undone by Hide.
				System.Action callback = m_Callback;
				Hide();
				if(callback != null)
				{
					callback();
				}
			}
		}
	}
	void Hide()
	{
		// Each fade first snaps alpha to 1 with a zero-length tween, then tweens to 0 over 0.2 s.
		// Only the dialog background's tween deactivates the objects, through HideFinished.
		TweenAlpha.Begin(m_spDialog.gameObject, 0.0f, 1f);
		TweenAlpha alpha = TweenAlpha.Begin(m_spDialog.gameObject, 0.2f, 0f);
		alpha.onFinished = HideFinished;
		TweenAlpha.Begin(m_LbContents.gameObject, 0.0f, 1f);
		TweenAlpha.Begin(m_LbContents.gameObject, 0.2f, 0f);
		
		if(m_bShowArrow)
		{
			TweenAlpha.Begin(m_spArrowBack.gameObject, 0.0f, 1f);
			TweenAlpha.Begin(m_spArrowBack.gameObject, 0.2f, 0f);
			TweenAlpha.Begin(m_spArrowGlow.gameObject, 0.0f, 1f);
			TweenAlpha.Begin(m_spArrowGlow.gameObject, 0.2f, 0f);
		}
		m_Callback = null;
		m_bShowArrow = false;
		m_bShow = false;
	}

	void HideFinished(UITweener tween)
	{
		m_Dialog.SetActive(false);
		m_Arrow.SetActive(false);
	}

	/// <summary>
	/// Moves the dialog to pos_y and stretches the background to height. It uses the L.T text, or
	/// the raw contents when that is null or empty, fades in over 0.2 s and stores the state Update
	/// reads on the next click.
	/// </summary>
	void Show(string ftetype, string contents, System.Action callback, float pos_y, float height, bool bsave)
	{
		Vector3 pos = m_Dialog.transform.localPosition;
		pos.y = pos_y;
		m_Dialog.transform.localPosition = pos;

		Vector3 scale = m_spDialog.transform.localScale;
		scale.y = height;
		m_spDialog.transform.localScale = scale;

		string cont = L.T(contents);
		if(string.IsNullOrEmpty(cont))
			m_LbContents.text = contents;
		else
			m_LbContents.text = cont;

		m_Dialog.SetActive(true);
		TweenAlpha.Begin(m_spDialog.gameObject, 0.0f, 0f);
		TweenAlpha.Begin(m_spDialog.gameObject, 0.2f, 1f);
		TweenAlpha.Begin(m_LbContents.gameObject, 0.0f, 0f);
		TweenAlpha.Begin(m_LbContents.gameObject, 0.2f, 1f);

		m_Callback = callback;
		m_FTEType = ftetype;
		m_bSave = bsave;
		m_bShow = true;
	}

	/// <summary>
	/// Does nothing while no dialog is shown. Rotation is reset before rot is applied, so earlier
	/// arrows' rotations do not add up.
	/// </summary>
	void ShowArrow(Vector3 pos, Vector3 rot)
	{
		if(!m_bShow)
			return;

		m_Arrow.transform.localPosition = pos;
		m_Arrow.transform.localRotation = Quaternion.identity;
		m_Arrow.transform.Rotate(rot);

		m_Arrow.SetActive(true);
		TweenAlpha.Begin(m_spArrowBack.gameObject, 0.0f, 0f);
		TweenAlpha alpha = TweenAlpha.Begin(m_spArrowBack.gameObject, 0.2f, 1f);
		alpha.onFinished = ShowFinished;
		TweenAlpha.Begin(m_spArrowGlow.gameObject, 0.0f, 0f);
		TweenAlpha.Begin(m_spArrowGlow.gameObject, 0.2f, 1f);
		m_bShowArrow = true;
	}
	
	/// <summary>
	/// Once the arrow has faded in, the glow fades to transparent over one second and back,
	/// repeating in ping-pong style.
	/// </summary>
	void ShowFinished(UITweener tween)
	{
		TweenAlpha alpha = TweenAlpha.Begin(m_spArrowGlow.gameObject, 1f, 0f);
		alpha.style = UITweener.Style.PingPong;
	}
	
	public static void ShowFTE(string ftetype, string contents, System.Action callback = null, float pos_y = 100, float height = 250, bool bsave = true)
	{
		if((Player.GetPlayer().GetFTE(ftetype)) != null || GameData.SkipFTE)
		{
			return;
		}
		if (!Instance)
		{
			GameObject ui = null;
			// The last camera tagged UICamera wins. The prefab is placed under it at z -700 with
			// unit scale.
			foreach(Camera cam in Camera.allCameras)
			{
				if(cam.CompareTag("UICamera"))
				{
					ui = cam.gameObject;
				}
			}
			Object obj = Resources.Load("Prefabs/FTE/FTEManager");
			if (obj)
			{
				// If the prefab carries this component, its Awake sets Instance during
				// Instantiate, so the check below sees it in the same call.
				GameObject fte = Instantiate(obj) as GameObject;
				if (fte)
				{
					fte.transform.parent = ui.transform;
					fte.transform.localPosition = new Vector3(0, 0, -700);
					fte.transform.localScale = Vector3.one;
				}
			}
		}
		if (Instance)
		{
			Instance.Hide();
			Instance.Show(ftetype, contents, callback, pos_y, height, bsave);
		}
	}

	/// <summary>
	/// Does nothing until an instance exists. ShowArrow also needs a visible dialog, so call this
	/// after ShowFTE.
	/// </summary>
	public static void ShowFTEArrow(Vector3 pos, Vector3 rot)
	{
		if (Instance)
		{
			Instance.ShowArrow(pos, rot);
		}
	}
}

/*
 * Builds an alert from a prefab chosen by language code, shows the message, parents it under the
 * UICamera-tagged object and scales it to full size over 0.3 seconds. A tap on its button raises
 * popupEvent, including any delegate given to Show, then shrinks the popup to zero and destroys it
 * one second later.
 */
using UnityEngine;

public delegate void AlertPopupEventDelegate ();

public class AlertPopup : MonoBehaviour {
	
	/// <summary>
	/// Starting with an empty delegate lets ButtonDelegate raise the event without a null check.
	/// </summary>
	public event AlertPopupEventDelegate popupEvent = delegate{};
	
	public SpriteText lbText;
	public EZGUIButton button;

	public AlertPopup() { }

	public static AlertPopup Show(string text, AlertPopupEventDelegate del = null)
	{
		GameObject popupObject = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.POPUP, "Alert_" + L.GetLanguageCode());
		AlertPopup control = popupObject.GetComponent<AlertPopup>();
		control.Init(text);
		if(del != null)
			control.popupEvent += del;
		
		return control;
	}
	
	public void Init(string text)
	{
		lbText.Text = text;
		button.AddInputDelegate(ButtonDelegate);
		GameObject camera = GameObject.FindGameObjectWithTag("UICamera");
		gameObject.transform.parent = camera.transform;
		gameObject.transform.position = new Vector3(0f, 0f, camera.transform.position.z + 30f);
		
		Show ();
	}

	private void Show()
	{
		iTween.ScaleTo (gameObject, iTween.Hash ("x", 1, "y", 1, "z", 1, "time", 0.3f));
	}

	private void Hide()
	{
		iTween.ScaleTo (gameObject, iTween.Hash ("x", 0, "y", 0, "z", 0, "time", 0.3f));
		Destroy (gameObject, 1f);
	}
	
	private void ButtonDelegate(ref POINTER_INFO ptr)
	{
		if( ptr.evt == POINTER_INFO.INPUT_EVENT.TAP )
		{
			popupEvent();
			Hide();
		}
	}
}

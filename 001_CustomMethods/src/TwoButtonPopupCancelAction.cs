using UnityEngine;

/// <summary>
/// Sends the Cancel click to the owning dialog.
/// </summary>
public class TwoButtonPopupCancelAction : MonoBehaviour {

	public TwoButtonPopup twoButtonPopup;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnClick()
	{
		twoButtonPopup.CancelAction();
	}
}

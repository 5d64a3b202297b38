using UnityEngine;

/// <summary>
/// Sends the OK click to the owning dialog.
/// </summary>
public class TwoButtonPopupOKAction : MonoBehaviour {

	public TwoButtonPopup twoButtonPopup;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void OnClick()
	{
		twoButtonPopup.OKAction();
	}
}

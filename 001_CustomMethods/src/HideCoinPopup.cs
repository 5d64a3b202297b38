using UnityEngine;

/// <summary>
/// Closes the linked coin popup on click.
/// </summary>
public class HideCoinPopup : MonoBehaviour {

	public CoinPopup coinPopup;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void OnClick()
	{
		coinPopup.Hide();
	}
}

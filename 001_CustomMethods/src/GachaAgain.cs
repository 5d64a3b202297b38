using UnityEngine;

/// <summary>
/// Retry button that hands the click on to the 3D gacha controller.
/// </summary>
public class GachaAgain : MonoBehaviour {

	public Gatcha3DController con;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Called by NGUI's OnClick message when the button is tapped.
	/// </summary>
	void OnClick()
	{
		con.FTEGachaOK();
	}
}

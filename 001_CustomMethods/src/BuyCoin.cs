using UnityEngine;

/// <summary>
/// Forwards a click on this object to its coin slot's purchase.
/// </summary>
public class BuyCoin : MonoBehaviour {
	public CoinSlot slot;
	
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnClick()
	{
		slot.Buy();
	}
}

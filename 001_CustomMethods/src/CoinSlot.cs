using UnityEngine;

/// <summary>
/// One purchasable coin entry; mc is the amount shown and id the payment key.
/// </summary>
public class CoinSlot : MonoBehaviour {

	public int mc;
	public string id;
	
	public UILabel priceLabel;
	
	// Use this for initialization
	void Start () {
		priceLabel.text = mc.ToString();
	}
	
	// Update is called once per frame
	void Update () {
		
		// The label is refreshed each frame because mc can be set by CoinPopup after Start.
		if(priceLabel.text != mc.ToString())
		{
			priceLabel.text = mc.ToString();
		}
	
	}
	
	public void Buy()
	{

	}
}

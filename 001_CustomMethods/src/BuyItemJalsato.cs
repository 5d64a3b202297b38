using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Buys the slot's item through JALSATO Wallet, then verifies the payment and shows the result in msg.
/// </summary>
public class BuyItemJalsato : MonoBehaviour {
	public GameObject item;
	public UILabel msg;
	
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// No-op used for the two remaining Wallet callbacks.
	/// </summary>
	void Nothing() {}
	
	void OnClick() {
		var idx = item.GetComponent<ShopSlot>().itemId;
		var data = ItemData.Get (idx);
		var items = new List<Jalsato.PaymentItem>();
		// One unit, priced at the item's val.
		items.Add (new Jalsato.PaymentItem(idx.ToString(), data.Name, data.val, 1));
		Jalsato.Wallet.RequestPayment(items, "Please Buy !!", null,
		                           (string res) => {
			Jalsato.Wallet.VerifyPayment(res, 
			                     (string s) => { msg.text = "verify success"; },
			                     (string f) => { msg.text = "verify failure: " + f; });
		},
		                           (string res) => { 
			msg.text = "fail: " + res; 
		}, 
		                           Nothing,
		                           Nothing
		                           );
	}
}

/*
 * Fills its coin slots from the payment table and slides itself in and out along local x. Show
 * gives itself and every camera not tagged NGUICamera a 640x960 collider. Hide shrinks those
 * colliders to zero and calls CancelFunction, so Show must run before Hide.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CoinPopup : MonoBehaviour {
	
	private BoxCollider box;
	
	public Action CancelFunction;

	void Nothing(){}
	
	void Awake(){
		
		// A no-op handler keeps CancelFunction non-null, so Hide can call it with no other
		// subscribers.
		CancelFunction += Nothing;
		
	}
	
	public CoinSlot[] slots;
	

	
	void Start () {
	
		Dictionary<string, int> table = GameData.GetPaymentTable();
		
		int i = 0;
		// Slots are filled in the table's enumeration order, one entry per slot index.
		foreach(KeyValuePair<string,int> data in table)
		{
			
			slots[i].id = data.Key;
			slots[i].mc = data.Value;
			i++;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	
	public void Show()
	{
		iTween.MoveTo(this.gameObject, iTween.Hash("x", 0, "time", 0.5f, "isLocal", true));
		
		if(this.box == null)
		{
			this.box = this.gameObject.AddComponent<BoxCollider>();
		}
		this.box.size = new Vector3(640,960,1);
		this.box.center = new Vector3(0,0,1);
		
		foreach(Camera cam in Camera.allCameras)
		{
			if(cam.CompareTag("NGUICamera"))continue;
			
			BoxCollider camBox = cam.gameObject.GetComponent<BoxCollider>();
			if(camBox == null)
			{
				camBox = cam.gameObject.AddComponent<BoxCollider>();
			}
			camBox.center = cam.transform.forward;
			camBox.size = new Vector3(640,960,1);
		}
	}
	
	public void Hide()
	{
		iTween.MoveTo(this.gameObject, iTween.Hash("x", 1000, "time", 0.5f, "isLocal", true));
		this.box.size = new Vector3(0,0,0);
		foreach(Camera cam in Camera.allCameras)
		{
			if(cam.CompareTag("NGUICamera"))continue;
			
			cam.gameObject.GetComponent<BoxCollider>().size = new Vector3(0,0,0);
		}
		
		this.CancelFunction();
	}
}

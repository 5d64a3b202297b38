/*
 * Registers one input delegate on every button in the buttons array at Start. On a tap, it logs
 * the name of the tapped object if it matches one of five known names; other events and names do
 * nothing.
 */
using UnityEngine;

public class MainBottomController : MonoBehaviour {

	public EZGUIButton[] buttons;


	// Use this for initialization
	void Start () {
		foreach(EZGUIButton button in buttons)
		{
			button.AddInputDelegate( ClickedButton );
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}


	private void ClickedButton(ref POINTER_INFO ptr)
	{
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			// Dispatch goes by the GameObject name of the tap target, so a button renamed in the
			// scene no longer matches any case.
			switch(ptr.targetObj.name)
			{
				#region MAIN
				case "BtnMydock":
					Debug.Log ("BtnMydock");
				break;
				
				case "BtnPalace":
					Debug.Log ("BtnPalace");
				break;
				
				case "BtnGatcha":
					Debug.Log ("BtnGatcha");
				break;
				
				case "BtnFriend":
					Debug.Log ("BtnFriend");
				break;
				#endregion
				
				#region SOCIAL TREE
				case "BtnInventory":
					Debug.Log ("BtnInventory");
				break;
				#endregion
			}
		}
	}


}

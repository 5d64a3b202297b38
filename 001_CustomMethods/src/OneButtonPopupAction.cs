/*
 * Passes this button's click to the linked popup's OK handling.
 */
using UnityEngine;

public class OneButtonPopupAction : MonoBehaviour {

	public OneButtonPopup parent;

	void OnClick()
	{
		parent.OKAction ();
	}
}

/*
 * On start, and only when GameConfig.IsIPhone5 returns true, sets the object's local y to half the
 * screen height minus offset, positive for TOP and negative for BOTTOM.
 */
using UnityEngine;

public class ResolutionHelper : MonoBehaviour {
	
	public enum Anchor{TOP, BOTTOM}
	public Anchor anchor;
	public int offset;
	
		// Use this for initialization
	void Start () {
		if(!GameConfig.IsIPhone5())
			return;
		
		Vector3 parentPosition = gameObject.transform.localPosition;
		
		switch(anchor)
		{
		case Anchor.TOP:
			// Integer division: a 1136-pixel-high screen with offset 40 gives y = 568 - 40 = 528.
			parentPosition.y = Screen.height/2 - offset;
			break;
		case Anchor.BOTTOM:
			parentPosition.y = -(Screen.height/2 - offset);
			break;
		}
		
		gameObject.transform.localPosition = parentPosition;
		
	}
}

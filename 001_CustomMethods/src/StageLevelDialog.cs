/*
 * Shows a level picker for one stage. Show reads the player's crystal count for that stage,
 * unlocks the hard and hero buttons to match, lights the clear marks and plays a scale-in
 * animation. Clicking a child button passes the stage id and the button's lowercased name to the
 * callback given to Show, then hides the dialog. Show must run before any click, because it sets
 * both the stage id and the callback.
 */
using UnityEngine;

public class StageLevelDialog : MonoBehaviour {
	public delegate void StageLevelDelegate(string stageid, string level);
	public GameObject[]	clearMark;
	private UISprite Hard;
	private UISprite Hero;
	private UILabel StageName;
	private StageLevelDelegate selectLevel;

	private string stageid;
    private bool enable; 

	private bool bHardLocked;
	private bool bHeroLocked;

	private void Awake () {
		UIEventListener[] buttons = gameObject.GetComponentsInChildren<UIEventListener>();
		foreach ( UIEventListener button in buttons ) {
			button.onClick += ButtonDelegate;
		}
		Hard = transform.Find("Hard/Background").GetComponent<UISprite>();
		Hero = transform.Find("Hero/Background").GetComponent<UISprite>();
		StageName =  transform.Find("Title/LbStageName").GetComponent<UILabel> ();
	}
	
	/// <summary>
	/// A click on a locked level is dropped: the callback is not called and the dialog stays open.
	/// </summary>
	private void ButtonDelegate(GameObject go) {
		string level = go.name.ToLower();
		if(((level == "hard") && bHardLocked) || (level == "hero" && bHeroLocked))
		{
			return;
		}
		selectLevel(stageid, level);
		Hide();
	}
	
	public bool isEnable() {
        return enable;
    }

	public void Show (string stageid, StageLevelDelegate del) {
        enable = true;
		DisableClearMark ();
		this.stageid = stageid;
		selectLevel = del;
		ParseStageID stageInfo = GameData.GetParsingInfoByStageID (stageid);
		if ( StageName != null ) {
			StageName.text = stageInfo.regionNumber.ToString () + "-" + stageInfo.stageNumber.ToString ();
		}
		int crystal =  Player.GetPlayer().GetStageCrystal( stageid );
		// 2 crystals unlock hard only, 3 or 4 unlock both, and any other count locks both. For
		// example, crystal 2 leaves hero locked and lights two clear marks.
		switch(crystal)
		{
		case 2:
			bHardLocked = false;
			bHeroLocked = true;
			Hard.spriteName = "frame_stage_004";
			Hero.spriteName = "frame_stage_006";
			break;
		case 3:
		case 4:
			bHardLocked = false;
			bHeroLocked = false;
			Hard.spriteName = "frame_stage_004";
			Hero.spriteName = "frame_stage_005";
			break;
		default:
			bHardLocked = true;
			bHeroLocked = true;
			Hard.spriteName = "frame_stage_006";
			Hero.spriteName = "frame_stage_006";
			break;
		}
		Hard.MakePixelPerfect();
		Hero.MakePixelPerfect();
		CheckClearMark ( crystal );
		// Shrinks to zero over 0.1 s, then grows back to full size over 0.3 s after a 0.1 s delay.
		iTween.ScaleTo(gameObject,iTween.Hash("scale",new Vector3(0,0,0),"time",0.1f));
		iTween.ScaleTo(gameObject,iTween.Hash("scale",new Vector3(1,1,1),"delay",0.1f,"time",0.3f));
	}
	
	public void Hide () {
        enable = false;
        iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(0, 0, 0), "time", 0));
	}
	
	private void CheckClearMark ( int crystal ) {
		for (int i = 0; i < crystal; i++) {
			clearMark [i].SetActive ( true );
		}
	}
	
	/// <summary>
	/// Turns off the first four marks before Show lights the ones for the current stage.
	/// </summary>
	private void DisableClearMark () {
		for (int i = 0; i < 4; i++) {
			clearMark [i].SetActive ( false );
		}
	}
}

/*
 * Drives an options panel that slides along local x. Awake hooks every child UIEventListener to a
 * single click handler and sets the on/off sprites from the current BGM state. ButtonDelegate
 * dispatches on the clicked object's name to server-supplied help and support pages, a logout
 * confirmation, BGM toggling or closing. Show stores the callback that runs once the closing slide
 * finishes.
 */
using UnityEngine;

public class OptionPopup : MonoBehaviour {

	public UISprite BtnOn;
	public UISprite BtnOff;
	
	 /// <summary>
	 /// Starts empty so OnCompleteOK can invoke it before Show sets one; Show replaces it rather
	 /// than adding to it.
	 /// </summary>
	 public event SelectOK selectOK = delegate() {};
	
	// Use this for initialization
	void Awake () {
		UIEventListener[] elist = gameObject.GetComponentsInChildren<UIEventListener>();
		foreach(UIEventListener e in elist)
		 e.onClick += ButtonDelegate;
		
		if(SoundManager.BGMEnable())
		{
			BtnOn.spriteName = "button_small_on";
			BtnOff.spriteName = "button_small_off";
		}
		else{
			BtnOn.spriteName = "button_small_off";
			BtnOff.spriteName = "button_small_on";
		}
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void ButtonDelegate(GameObject go)
	{
		SoundManager.PlayUISfx("1_1");
		
		// After the click sound plays, names not listed here are ignored.
		switch(go.name)
		{
			case "Help":
				ClickedHelp();
				break;
			case "GameInfo":
				ClickedSupport();
				break;
			case "JalsatoID":
				ClickedConfig();
				break;
			case "OK":
				Hide();
				break;
			case "ON":
				TurnOn(true);
				break;
			case "OFF":
				TurnOn(false);
				break;
			
		}
	}
	
	void ClickedHelp()
	{
		NetworkManager.CallWithLoadingProgress<string>(delegate(string url) {
	        Application.OpenURL(url);
	    }, "OptionService.getHelpURL");
	}
	
	void ClickedSupport()
	{
		 NetworkManager.CallWithLoadingProgress<string>(delegate(string url) {
	        Application.OpenURL(url);
	    }, "OptionService.getSupportURL", L.GetLanguageCode());
	}
	
	void ClickedConfig()
	{
		string question = L.Popup(new string[] {"option", "greeidconfig"});
		// The player's GID is substituted into the localized question before the yes/no popup
		// appears.
		string final = L.Replace(question, Player.GetPlayer().GetGID() );
		
		NotifyPopup.Show(gameObject, final, 
						 NotifyPopup.eDialogStyle.NOTIFY_YESNO, OKConfig);	
	}
	
	void OKConfig(bool tf)
	{
		if(tf){
			// Shows the loading indicator that LogOut's callbacks hide.
			ServerLoading.Show();
			MyJalsato.LogOut();
		}
		else{
			Debug.Log("CancelConfig");
		}
	}
	
	void TurnOn(bool bflag)
	{
		// Does nothing if BGM is already in the requested state; otherwise it toggles BGM and
		// swaps the two sprites so the chosen button shows as on.
		if(SoundManager.BGMEnable() != bflag)
		{
			if(bflag)
			{
				SoundManager.TurnOnBGM();
				BtnOn.spriteName = "button_small_on";
				BtnOff.spriteName = "button_small_off";
			}
			else{ 
				SoundManager.TurnOffBGM();
				BtnOn.spriteName = "button_small_off";
				BtnOff.spriteName = "button_small_on";
			}
		}
	}
	
	void Hide()
	{
		
		// Slides to local x 640, after which iTween sends OnCompleteOK to this object to run the
		// stored callback. Show slides back to x 0 with no completion message.
		iTween.MoveTo(gameObject, iTween.Hash("x", 640, "islocal", true, "time", 0.3f, "oncomplete", "OnCompleteOK"));
	}
	
	void OnCompleteOK()
	{
		selectOK();
	}
	
	public void Show(SelectOK del)
	{
		selectOK = del;

		iTween.MoveTo(gameObject, iTween.Hash("x", 0, "islocal", true, "time", 0.3f));
	}
}

/*
 * Gacha menu panel. It shows the price of each gacha type and mirrors the selected tab's label
 * into a subtitle. It starts the chosen gacha by saving its type in PlayerPrefs under GachaType
 * and loading the Gacha scene. Load stores a callback and shows the panel; the back button hides
 * the panel and calls that callback.
 */
using UnityEngine;
using System;

public class GachaController : MonoBehaviour {

	System.Action callback;
	UILabel subTitleName;
	
	void Awake()
	{
		// The true argument includes inactive children, so buttons under hidden tabs are hooked
		// too. Awake runs this once per instance.
		UIEventListener[] btnOks = gameObject.GetComponentsInChildren<UIEventListener>(true);
		
		foreach (UIEventListener btnObk in btnOks)
		{
			btnObk.onClick += ButtonDelegate;
		}
	}

	// Use this for initialization
	void Start () {
		SettingGachaLabels();
		 subTitleName = transform.FindChild("Background").FindChild("LbGachaSubTitle").GetComponent<UILabel>();
		TabController tc = transform.FindChild("Background").FindChild("TabBar").GetComponent<TabController>();
		tc.OnChangedTabDelegate += OnChangedTab;  
	}

	/// <summary>
	/// Index 0 copies the main title, and 1 and 2 copy the labels of Tab2 and Tab3. Any other index
	/// keeps the current text.
	/// </summary>
	void OnChangedTab(int currentIndex,int prevIndex)
	{
		if(currentIndex == 0)
		{
			subTitleName.text = transform.FindChild("Background").FindChild("LbGachaTitle").GetComponent<UILabel>().text;              
		}
		else if(currentIndex == 1)
		{
			subTitleName.text = transform.FindChild("Background").FindChild("TabBar").FindChild("Tab2").FindChild("Label").GetComponent<UILabel>().text;              
		}
		else if(currentIndex == 2)
		{
			subTitleName.text = transform.FindChild("Background").FindChild("TabBar").FindChild("Tab3").FindChild("Label").GetComponent<UILabel>().text;              
		}
		
		// The pattern is a literal backslash followed by n in the label text, which becomes a
		// space so the subtitle stays on one line.
		subTitleName.text = subTitleName.text.Replace("\\n", " ");
	}
	
	public void Load(Action action)
	{
		this.callback = action;
		gameObject.SetActive(true);
	}
	
	void SettingGachaLabels()
	{
		UILabel[] labels = gameObject.GetComponentsInChildren<UILabel>(true);
		foreach( UILabel label in labels )
		{
			switch( label.name )
			{
				case "LbNormalPrice":
					{
						label.text = string.Format("{0}", GameData.GetGoldGachaPrice() );
						break;
					}

				case "LbSpecialPrice":
					{
						label.text = string.Format("{0}", GameData.GetSocialGachaPrice() );
						break;
					}
				case "LbPremiumPrice":
					{
						label.text = string.Format("{0}", GameData.GetCoinGachaPrice() );
						break;
					}

				case "LbGachaNotice":
					label.text = L.GachaWarning();
					break;
				
			}
		}	
		
		if (gameObject.GetComponent<UILabel>()) {
			gameObject.GetComponent<UILabel>().text = L.GachaNotice(); 
		}
	}
	
	void ButtonDelegate(GameObject obj)
	{
		switch(obj.name)
		{
			case "BtnBack":
				gameObject.SetActive(false);
				// The callback is the one given to Load, so Load must run before the back button
				// is pressed.
				callback.Invoke();
				break;
			case "Normal":
			// Each dock counts as 9 ships here. With GetMaxDock() at 3, a player owning 27 or more
			// ships gets the dock-full popup and no gacha starts.
			if(Player.GetPlayer().Ships.Count >= GameData.GetMaxDock()*9)
			{
				NotifyPopup.Show(transform.parent.gameObject, L.Popup(new string[]{"gacha", "dock", "full"}),NotifyPopup.eDialogStyle.NOTIFY_OK,CancelToAddDockPosition,330);
				return;
			}
			PlayerPrefs.SetString("GachaType","NormalGacha");
				LoadingManager.LoadScene(LoadingManager.LoadType.UI, "Gacha");
				break;
			
			case "Special":
			if(Player.GetPlayer().Ships.Count >= GameData.GetMaxDock()*9)
			{
				NotifyPopup.Show(transform.parent.gameObject, L.Popup(new string[]{"gacha", "dock", "full"}),NotifyPopup.eDialogStyle.NOTIFY_OK,CancelToAddDockPosition,330);
				return;
			}
			PlayerPrefs.SetString("GachaType","SpecialGacha");
				LoadingManager.LoadScene(LoadingManager.LoadType.UI, "Gacha");
				break;
			case "Premium":							 
			if(Player.GetPlayer().Ships.Count >= GameData.GetMaxDock()*9)
			{
				NotifyPopup.Show(transform.parent.gameObject, L.Popup(new string[]{"gacha", "dock", "full"}),NotifyPopup.eDialogStyle.NOTIFY_OK,CancelToAddDockPosition,330);
				return;
			}
			
			PlayerPrefs.SetString("GachaType","PremiumGacha");
				LoadingManager.LoadScene(LoadingManager.LoadType.UI, "Gacha");
				break;
		}
	}
	
	/// <summary>
	/// The OK-only popup needs a callback, and nothing happens after it closes.
	/// </summary>
	void CancelToAddDockPosition(bool bflag)
	{
	}
}

/*
 * Runs the pre-battle panel for a stage. Show sets the energy cost from the stage level, rebuilds
 * the crystal panel and fills a scroll list with two NPC supporters plus one per friend. Clicking
 * a list item toggles the selected supporter. OK checks energy, the three fleet slots and the
 * supporter's price, then spends energy. When the top bar reports success, the stage start is
 * requested from the server, and the reply sets up the supporter ship and loads the battle scene.
 * Buttons are disabled from the fleet check on and are re-enabled by ClickAlertOK or by a
 * successful energy purchase.
 */
using Galrevia.Service;
using System.Collections.Generic;
using UnityEngine;

public class SupporterController : MonoBehaviour {
	public GameObject SupporterList;

	private List<Supporter> supporters = new List<Supporter>();

	private List<SupporterListItem> items = new List<SupporterListItem>();

	/// <summary>
	/// Parallel to items by index. Holds the state each item shows again when it is re-enabled (see
	/// EnalbleItem).
	/// </summary>
	private List<SupporterListItem.State> itemStates = new List<SupporterListItem.State>();

	private UIButton[] buttons;

	private UILabel[] labels;

	private StageData stage;

	/// <summary>
	/// Null means no supporter. Set and cleared by list clicks, and cleared by Hide.
	/// </summary>
	private Supporter selectedSupporter;

	private MainTopController mainTopController;

	private GameObject crystalPanel;

	private UILabel LbStageLevel;

	private string stageID;

	/// <summary>
	/// Energy cost for the current stage level. Computed in Show and used by the OK check, the LbEN
	/// label and UseEnergy.
	/// </summary>
	private int stageEnergy;
	
	void Awake()
	{
		labels = gameObject.GetComponentsInChildren<UILabel>();
		buttons = gameObject.GetComponentsInChildren<UIButton>();
		mainTopController = GameObject.Find("TopBar").GetComponent<MainTopController>();

		UIEventListener[] uiEvents= gameObject.GetComponentsInChildren<UIEventListener>();
		foreach ( UIEventListener uiEvent in uiEvents )
		{
			uiEvent.onClick += ButtonDelegate;
		}
	
		crystalPanel = transform.Find ("StageInfo/CrystalPanel").gameObject;
		LbStageLevel = transform.Find ("StageInfo/LbStageLevel").GetComponent<UILabel> ();
	}

	private void ButtonDelegate(GameObject go)
	{
		SoundManager.PlayUISfx("1_1");
		switch(go.name)
		{
			case "Cancel":
				Debug.Log("Cancel");
				Hide();
				break;
			case "OK":
				Debug.Log("OK");
				ClickBattle();
				break;
		}
	}

	public void Show(string stageID, int crystalnum)
	{
		this.stageID = stageID;
		stage = StageData.GetStage(stageID);
		string stageLevel = GameData.GetStageLevel (stageID);
		// Cost scales with level and is rounded by Mathf.RoundToInt. With a base of 10: easy 10,
		// normal 11, hard 11.5 rounded to 12, hero 12. A level outside these four keeps the
		// previous stageEnergy and label color.
		switch (stageLevel) {
		case "easy":
			LbStageLevel.color = new Color32 (237, 144, 17, 255);
			this.stageEnergy = stage.energy;
			break;
		case "normal":
			LbStageLevel.color = new Color32 (130, 230, 22, 255);
			this.stageEnergy = Mathf.RoundToInt(stage.energy * 1.1f);
			break;
		case "hard":
			LbStageLevel.color = new Color32 (186, 89, 254, 255);
			this.stageEnergy = Mathf.RoundToInt(stage.energy * 1.15f);
			break;
		case "hero":
			LbStageLevel.color = new Color32 (232, 88, 88, 255);
			this.stageEnergy = Mathf.RoundToInt(stage.energy * 1.20f);
			break;
		}
		LbStageLevel.text = stageLevel.ToUpper();
		Debug.Log ("Stage Level : " + GameData.GetStageLevel (stageID) + " , " + stageEnergy); 
		ShowCrystalPanel ();
		GetSupporters();
	}

	private void ShowCrystalPanel ()
	{
		// Old stone panels are destroyed first, so repeated Show calls do not stack them.
		foreach ( Transform child in crystalPanel.transform ) {
			Destroy ( child.gameObject );
		}
		StageData stageData = GameData.GetStageData (stageID);
		int crystalCount = Player.GetPlayer ().GetStageCrystal (stageData.id);
		StonePanel.CreateStonePanel (crystalPanel, crystalCount, stageData.GetJewelType (), "StonePanel", string.Empty, new Vector3 (0, 0, -10));
	}

	private void SettingView()
	{
		SetLabels();
	}

	private void SetLabels()
	{
		foreach(UILabel label in labels)
		{
			switch(label.name)
			{
				case "LbEN":
				label.text = stageEnergy.ToString();
					break;
				case "LbStageName":
				label.text = L.StageName(stage.id);
					break;
			}
		}
	}
	
	private void InitScrollList()
	{
		int index = 0;
		GameObject itemObj = null;
		SupporterListItem item = null;
		// index counts only the items actually created. The click handler uses it to look up both
		// itemStates and supporters.
		foreach(Supporter supporter in supporters)
		{
			switch(supporter.type)
			{
			case "Coin":
			case "Gold":
				itemObj = SupporterListItem.CreateNPCSupporter(SupporterList, supporter.id);		
				break;
			case "Friend":
				itemObj = SupporterListItem.CreateFriendSupporter(SupporterList, supporter.id);		
				break;
			}
			if(itemObj)
			{
				item = itemObj.GetComponent<SupporterListItem>();
				items.Add(item);
				itemStates.Add(SupporterListItem.State.Normal);
				item.Init(this, index, supporter);
				UIEventListener listener = itemObj.GetComponent<UIEventListener>();
				if(listener != null)
				{
 					listener.onClick += ScrollListButtonDelegate;
				}
				index++;
			}
		}

		SupporterList.GetComponent<UIGrid>().Reposition();
	}
	
	private void ClearScrollList()
	{
		foreach(SupporterListItem item in items)
		{
			// DestroyImmediate removes the old rows at once, so the grid no longer holds them when
			// InitScrollList adds new rows and repositions.
			DestroyImmediate(item.gameObject);
		}
		supporters.Clear();
		items.Clear();
		itemStates.Clear ();
	}

	private void ScrollListButtonDelegate(GameObject go)
	{
		Debug.Log("Click : " + go.transform.parent.name);
		SupporterListItem item = go.GetComponent<SupporterListItem>();
		
		Debug.Log("state : " + item.GetState());
		Debug.Log("index : " + item.index);

		// Clicking a selected item deselects it. Clicking a normal item first clears every
		// selection and then selects it. A locked item matches neither branch, so the click does
		// nothing.
		if(item.GetState() == SupporterListItem.State.Selected)
		{
			item.SetNormalState();
			itemStates[item.index] = SupporterListItem.State.Normal;
			selectedSupporter = null;
		}
		else if(item.GetState() == SupporterListItem.State.Normal)
		{ 
			DeSelectedListItem();
			item.SetSelectedState();
			itemStates[item.index] = SupporterListItem.State.Selected;
			selectedSupporter = supporters[item.index];

		}
		Debug.Log("state : " + item.GetState());
	}
	
	private void DeSelectedListItem ()
	{
		// Resets both the visible rows and the stored states, keeping the stored list in step with
		// what is shown.
		SupporterListItem[] items = SupporterList.GetComponentsInChildren<SupporterListItem> ();
	
		foreach( SupporterListItem item in items ) {
			item.SetNormalState ();
		}
		
		for ( int i = 0; i < itemStates.Count; i++ ) {
			itemStates[i] = SupporterListItem.State.Normal;
		}
	}

	private void Hide()
	{
		selectedSupporter = null;
		// Slides the panel out to local x 640 over 0.3 s; GetSupporters slides it back to 0.
		iTween.MoveTo(gameObject, iTween.Hash("x", 640,
				               "isLocal", true, "time",0.3f));
	}
	
	private void ClickBattle()
	{
		// Energy is checked before anything else. A shortfall offers an energy purchase instead of
		// starting.
		if (Player.GetPlayer().Energy - stageEnergy < 0)
		{
			LackEnergy();
			return;
		}
		// Buttons stay disabled until ClickAlertOK runs, an energy purchase succeeds, or the scene
		// changes.
		foreach(UIButton button in buttons)
		{
			button.isEnabled = false;
		}
		
		bool fleetChk = true;
		// Each of the three fleet slots must hold a non-zero id that resolves to a ship.
		for(int i=0; i<3; i++)
		{
			if( Player.GetPlayer().Fleet()[i] == 0)
				fleetChk = false;
			else if(Player.GetShip(Player.GetPlayer().Fleet()[i]) == null)
				fleetChk = false;
		}
		
		if(fleetChk)
		{
			// Friend supporters are free, Coin supporters cost MC and Gold supporters cost GP. A
			// failed MC payment opens the MC purchase flow, and its "ok" reply reruns ClickBattle
			// from the start.
			if(selectedSupporter != null)
			{
				if(selectedSupporter.type.Equals("Friend"))
				{
				}
				else if (selectedSupporter.type.Equals("Coin"))
				{
					if(!Player.GetPlayer().UseMC(selectedSupporter.cost))
					{
						GameData.PurchaseMC(MCPurchaseOK, ClickAlertOK);
						return;
					}
				}
				else
				{
					if(!Player.GetPlayer().UseGP(selectedSupporter.cost))
					{
						NotifyPopup.Show(transform.parent.gameObject, L.Popup(new string[]{"general", "gold"}), NotifyPopup.eDialogStyle.NOTIFY_OK,
						                 ClickAlertOK, 330);
						return;
					}
				}
			}else {
				// With no supporter chosen, the player's current supporter is released before
				// starting.
				Player.GetPlayer().ReleaseSupporter();
			}
			LoadScene();
		}
		else
		{
			NotifyPopup.Show(transform.parent.gameObject, L.Popup(new string[]{"worldmap", "fleet",  "error"}), NotifyPopup.eDialogStyle.NOTIFY_OK,
			                 ClickAlertOK, 330);
		}		
	}

	/// <summary>
	/// Popup callback overload; the flag is ignored and the buttons are re-enabled.
	/// </summary>
	public void ClickAlertOK(bool bflag)
	{
		ClickAlertOK ();
	}

	public void ClickAlertOK()
	{
		Debug.Log("ClickAlertOK");
			foreach(UIButton button in buttons)
			{
				button.isEnabled = true;
			}
	}

	private void LackEnergy()
	{
		NotifyPopup.Show(transform.parent.gameObject, L.Popup(new string[]{"energy",  "lack"}) ,  NotifyPopup.eDialogStyle.NOTIFY_YESNO,
		                 Callback_LackEnergy, 330);
	}
	
	/// <summary>
	/// Yes tries to buy energy; No just re-enables the buttons.
	/// </summary>
	private void Callback_LackEnergy(bool bflag)
	{
		if(bflag)
		{
			PurchaseEnergy();
		}
		else {
			ClickAlertOK();
		}
	}

	private void MCPurchaseOK( string type, object value ) {
		Debug.Log("MCPurchaseOK value : " + value);
		switch(type)
		{
		case "ok":
			ClickBattle();
			break;
		case "err":
			break;
		}
	}
	
	/// <summary>
	/// If MC is below the recharge cost, the player is sent to buy MC. On "ok", ClickBattle runs
	/// again and rechecks energy.
	/// </summary>
	private void PurchaseEnergy()
	{
		if(Player.GetPlayer().MC < GameData.GetRechargeEnergyCost())
		{
			GameData.PurchaseMC(MCPurchaseOK, ClickAlertOK);
			return;
		}
		
		NetworkManager.CallWithLoadingProgress<bool>(delegate(bool success) 
		                                           {
			// On success, energy is refilled by the gap to MaxEnergy and the recharge cost is
			// taken from MC. On failure, the main UI scene is reloaded.
			if(success)
			{
				Player.GetPlayer().RechargeEnergy(Player.GetPlayer().MaxEnergy - Player.GetPlayer().Energy);
				Player.GetPlayer().UseMC(GameData.GetRechargeEnergyCost());
				foreach(UIButton button in buttons)
				{
					button.isEnabled = true;
				}
			}
			else
			{
				LoadingManager.LoadScene( LoadingManager.LoadType.UI, "MainForNGUI" );
			}
		}, "PlayerService.purchaseEnergy");
	}
	
	/// <summary>
	/// Called from an item's OnEnable to reapply the state stored for its index, since OnDisable
	/// hides the item's state sprite.
	/// </summary>
	public void EnalbleItem(int index)
	{
		switch(itemStates[index])
		{
		case SupporterListItem.State.Normal:
			items[index].SetNormalState();
			break;
		case SupporterListItem.State.Selected:
			items[index].SetSelectedState();
			break;
		case SupporterListItem.State.Lock:
			items[index].SetLockState();
			break;
		}
	}
	
	private void LoadScene()
	{
		// The callback is registered before UseEnergy, so a "SuccessUseEnergy" report reaches
		// HUDValueChange, which starts the stage.
		mainTopController.HUDValueChange = HUDValueChange;
		Player.GetPlayer().UseEnergy(stageEnergy);
	}

	private void OnCompleteStageStart(Dictionary<string, string> battleInfo)
	{
		// The reply must contain the secret, friend and supporter keys; the dictionary indexer
		// throws if one is missing.
		string battleSecret = battleInfo["secret"];
		string friend = battleInfo["friend"];
		string supporter = battleInfo["supporter"];

		Debug.Log("!!!!!!!!!!!!!!!!!!!!!!!!!!!!! Start battle with : " + battleSecret);

		// A friend's ship is given id -1, stored with Player.SetShip and placed in the supporter
		// fleet slot. An NPC supporter's ship is built from supporterShipDataID and placed the
		// same way.
		if( friend == "ok" )
		{
			Player.GetPlayer().SetSweepTime( selectedSupporter.playerID );
			selectedSupporter.freindInfo.shipProperty.SetID( -1 );
			Player.SetShip(selectedSupporter.freindInfo.shipProperty);
			Player.GetPlayer().SetFleetPosition( -1, Player.FleetPosition.Supporter);
		}
		else if( supporter == "ok" )
		{
			string supportShipDataID = battleInfo["supporterShipDataID"];
			ShipProperty data = new ShipProperty( -1, supportShipDataID );
			Player.SetShip( data );
			Player.GetPlayer().SetFleetPosition( -1, Player.FleetPosition.Supporter);
		}

		SceneParam.lastAction = "Stage";
		Player.GetPlayer().SetLastStageID(stageID);
		Player.GetPlayer().SetBattle(battleSecret, stageID);
		LoadingManager.LoadScene( LoadingManager.LoadType.Battle, "BattleT9-3" );
	}

	private void HUDValueChange(string type)
	{
		if(type.Equals("SuccessUseEnergy"))
		{
			// Unhooks itself first, so later HUD updates do not start the stage again.
			mainTopController.HUDValueChange = null;

			// Friends send their player id, NPC supporters send their type ("Coin" or "Gold"), and
			// no supporter sends neither.
			if(selectedSupporter != null)
			{
				if(selectedSupporter.type.Equals("Friend"))
				{
					NetworkManager.CallWithLoadingProgress<Dictionary<string, string>>( OnCompleteStageStart, "StageService.start",  stageID, selectedSupporter.playerID, null);
				}
				else
				{
					NetworkManager.CallWithLoadingProgress<Dictionary<string, string>>( OnCompleteStageStart, "StageService.start",  stageID, null, selectedSupporter.type);
				}
			}
			else
			{
				NetworkManager.CallWithLoadingProgress<Dictionary<string, string>>( OnCompleteStageStart, "StageService.start",  stageID, null, null);
			}
		}
	}

	public void GetSupporters()
	{
		ClearScrollList();

		// Index 0 builds the Coin NPC and index 1 the Gold NPC, each priced from GameData.
		for(int i=0; i<2; i++)
		{
			Supporter supporter = new Supporter();
			switch(i)
			{
			case 0:
				supporter.id = "supporter_001";
				supporter.name = L.T("supporter.npc1");
				supporter.cost = GameData.GetCoinSupporterPrice();
				supporter.shipDataID = string.Empty;
				supporter.type = "Coin";
				break;
			case 1:
				supporter.id = "supporter_002";
				supporter.name =  L.T("supporter.npc2");
				supporter.cost = GameData.GetGoldSupporterPrice();
				supporter.shipDataID = string.Empty;
				supporter.type = "Gold";
				break;
			}
			supporters.Add(supporter);
		}

		// One Friend supporter per friend follows the two NPCs, so the NPCs take the first two
		// list positions.
		foreach( GameFriendInfo friendInfo in Player.GetPlayer().MyFriends() )
		{
			Supporter supporter = new Supporter();
			supporter.freindInfo = friendInfo;
			supporter.playerID = friendInfo.PlayerID();
			supporter.type = "Friend";
			supporters.Add(supporter);
		}
		InitScrollList();
		SettingView();
		// Slides the panel in to local x 0 over 0.3 s, mirroring Hide.
		iTween.MoveTo(gameObject, iTween.Hash("x", 0,
				                "isLocal", true, "time",0.3f));
	}
}

/*
 * Drives the quest panel for one palace region. Show records the region, and one frame later
 * DataLoad rebuilds the guardian stone, labels and requirement icons for the player's current
 * quest. CheckCondition then shows BtnGet or BtnMap from the shared checkCondition flag. Clicks
 * are routed by object name and dropped while isPopup or isEffect is set. Completing a quest
 * disables the button colliders, asks the server, plays a glow and advances to the next fixed or
 * random quest, and random quests check the items chosen on a free-quest bar.
 */
using System.Linq;

using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PalaceQuestController : MonoBehaviour
{
	public GameObject iconBar;
	public UISprite rewardItem;
	public UILabel rewardItemDesc;
	public UILabel title;
	public UILabel subTitle;
	public UISprite subTitleFrame;
	
	/// <summary>
	/// Icon objects for the current fixed quest's requirements, laid out by
	/// ArrangeRequirementsIcons and destroyed by ClearItemIcons.
	/// </summary>
	private List<GameObject> requirements;
	private UIEventListener[] buttons;
	private UILabel[] labels;
	
	private string currentRegionID;
	private GuardianStoneController guardianStoneController;
	private GameObject guardianStone;
	private GameObject freeQuestBar;
	private PalaceController palaceController;
	/// <summary>
	/// True when the current quest can be completed; CheckCondition shows BtnGet when it is set and
	/// BtnMap otherwise.
	/// </summary>
	private bool checkCondition;
	
	/// <summary>
	/// Set while a completion is in progress; cleared on server failure, at the end of NextQuest
	/// and at the end of RandomQuestComplete.
	/// </summary>
	private bool isEffect;
	/// <summary>
	/// Set between ShowPopup and ClosePopup; ButtonDelegate ignores every click while it is true.
	/// </summary>
	private bool isPopup;
	
	void Awake()
	{
		buttons = gameObject.GetComponentsInChildren<UIEventListener>();
		labels = gameObject.GetComponentsInChildren<UILabel>();	
		requirements = new List<GameObject>();
		
		// Must follow the buttons assignment, since it subscribes to each listener found there.
		BindButtonWithDelegate();
	}
	
	public void Load()
	{
		// Each call adds another subscription, so calling Load twice would run OnPlayerLevelUp
		// twice per change.
		Player.GetPlayer().OnValueChanged += OnPlayerLevelUp;			
	}
	
	private void BindButtonWithDelegate()
	{
		foreach (UIEventListener button in buttons) {
			button.onClick += ButtonDelegate;
		}
	}
	
	private void ButtonDelegate(GameObject obj)
	{
		if (isPopup == true) {
			return;
		}
		if (isEffect == true) {
			return;
		}
		
		// Buttons are told apart by GameObject name; clicks on any other listener do nothing.
		switch (obj.name) {
		case "BtnPopupBack":
			SoundManager.PlayUISfx("1_1");
			Back();
			Debug.Log("BtnPopupBack");
			break;
		case "BtnGet":
			SoundManager.PlayUISfx("6_2");
			CompleteQuest();
			Debug.Log("BtnGet");
			break;
		case "BtnMap":
			SoundManager.PlayUISfx("1_1");
			GotoMap();
			Debug.Log("BtnMap");
			break;
		}
	}
		
	public void Show(string regionid, PalaceController palaceController)
	{
		this.palaceController = palaceController;
		currentRegionID = regionid;
		isEffect = false;
		StartCoroutine(DataLoad());
		iTween.MoveTo(gameObject, iTween.Hash("x", 0, "time", 0.5f));
	}
	
	public void Hide()
	{
		iTween.MoveTo(gameObject, iTween.Hash("x", 680, "time", 0.5f));
	}
		
	private IEnumerator DataLoad()
	{	
		yield return null;
		// Only one guardian stone lives under the panel at a time; the old one is destroyed before
		// the region's stone is created.
		if (guardianStone != null) {
			Destroy (guardianStone);
		}
		
		guardianStone = GuardianStoneController.CreateObject(currentRegionID);
		guardianStone.transform.parent = gameObject.transform;
		guardianStone.transform.localScale = new Vector3(1f, 1f, 1f);
		guardianStone.transform.localPosition = new Vector3(0f, 250f, -50f);
		guardianStoneController = guardianStone.GetComponent<GuardianStoneController>();
		
		SettingView ();
		// CheckCondition runs after SettingSprites so it reads the checkCondition value computed
		// for this quest.
		StartCoroutine(CheckCondition());
	}
	
	private void SettingView ()
	{
		SettingLabels ();
		SettingSprites ();
	}
	
	private void SettingLabels()
	{
		string currentQuestID = Player.GetPlayer().GetCurrentQuestID (currentRegionID);
		Debug.Log ("PalaceQuestController currentQuestID : " + currentQuestID);
		
		QuestData quest = GameData.GetQuestData (currentQuestID);
		if (quest == null) {
			Debug.Log ("quest is null");
			return;
		}
		
		RegionMapData regionMapData = GameData.GetRegionMapData(currentRegionID);
		// Takes the second character of the region id, so an id like "R3" selects key "LbRegion3";
		// ids shorter than two characters make Substring throw.
		string regionString = "LbRegion" + regionMapData.id.Substring(1,1);
		title.GetComponent<UILocalize>().key = regionString;
		title.GetComponent<UILocalize>().Localize();
		if (quest.random == true) {
			subTitle.text = L.RandomQuestName(quest.regionID);
		} else {
			subTitle.text = L.QuestName(quest.id);
		}
		
		// Printed size times the font size gives the text width compared below.
		Vector2 textSize = subTitle.font.CalculatePrintedSize(subTitle.text, false, UIFont.SymbolStyle.Uncolored) * subTitle.font.size;
		Debug.Log ("textWidth : " + textSize.x);
		Debug.Log ("subTitleFrame.transform.localScale.x : " + subTitleFrame.transform.localScale.x);
		
		// The frame width becomes the larger of the text width and 300, so a 420-wide title gets
		// 420 and a 250-wide title gets 300.
		if (textSize.x > 300f) {
			Vector3 scale = subTitleFrame.transform.localScale;
			scale.x = textSize.x;
			subTitleFrame.transform.localScale = scale;
		} else {
			Vector3 scale = subTitleFrame.transform.localScale;
			scale.x = 300f;
			subTitleFrame.transform.localScale = scale;
		}
			
		// Only labels named LbGold and LbXP are filled; the panel's other labels keep their text.
		foreach (UILabel label in labels) {
			switch(label.name) {
			case "LbGold":
				label.text = quest.rewardGold.ToString();
				break;
			case "LbXP":
				label.text = quest.rewardXP.ToString();
				break;
			}
		}
	}	
	
	private void SettingSprites ()
	{
		ClearItemIcons ();
		
		// Starts true and is cleared by any short requirement, or by a random quest until its
		// selected items are checked.
		checkCondition = true;
		string currentQuestID = Player.GetPlayer().GetCurrentQuestID (currentRegionID);
		QuestData currnetQuest = GameData.GetQuestData (currentQuestID);
		
		if (currnetQuest == null) {
			return;
		}
		
		// A random quest reuses or creates the free-quest bar and hands it this controller and the
		// quest id; fixed quests hide that bar and build one icon per requirement.
		if (currnetQuest.random == true) {
			rewardItemDesc.text = string.Empty;
			
			freeQuestBar = CreateFreeQuestBar ();
			freeQuestBar.GetComponentInChildren<FreeQuestController>().Init(this, currnetQuest.id);
			checkCondition = false;
		} else {
			if (freeQuestBar != null) {
				freeQuestBar.SetActive(false);
			}
			
			foreach (RequiermentItem requiermentItem in currnetQuest.GetRequirementItems())
			{
				int itemNumber = Player.GetPlayer().CountItem(requiermentItem.id);
				int requiermentNumber = requiermentItem.number;
				
				// Any single shortfall blocks completion; holding 2 of 3 required items shows
				// "2/3" and clears checkCondition.
				if (itemNumber < requiermentNumber) {
					checkCondition = false;
				}
				
				GameObject itemIconObject = CreateItemIconSprite( ItemData.Get(requiermentItem.id).iconName, itemNumber + "/" + requiermentNumber);
				requirements.Add (itemIconObject);
			}
			
			ArrangeRequirementsIcons ();
		}
		// Runs for both kinds of quest, so the empty description set for random quests is replaced
		// here.
		rewardItemDesc.text = L.ItemDesc(currnetQuest.rewardItemID);
		rewardItem.spriteName = currnetQuest.rewardItemID;
	}
	
	private void ArrangeRequirementsIcons ()
	{
		List<Vector3> iconPosition = new List<Vector3>();
		
		// Layouts exist for one to four icons on one row at y -62; requirements[i] takes the i-th
		// position.
		switch (requirements.Count) {
		case 1:
			iconPosition.Add(new Vector3(0f, -62f, -5f));
			break;
		case 2:
			iconPosition.Add(new Vector3(-62f, -62f, -5f));
			iconPosition.Add(new Vector3(53f, -62f, -5f));
			break;
		case 3:
			iconPosition.Add(new Vector3(-115f, -62f, -5f));
			iconPosition.Add(new Vector3(0f, -62f, -5f));
			iconPosition.Add(new Vector3(115.5f, -62f, -5f));
			break;
		case 4:
			iconPosition.Add(new Vector3(-177f, -62f, -5f));
			iconPosition.Add(new Vector3(-62.5f, -62f, -5f));
			iconPosition.Add(new Vector3(53f, -62f, -5f));
			iconPosition.Add(new Vector3(169f, -62f, -5f));
			break;
		}
		
		for (int i = 0; i < requirements.Count; ++i) {
			requirements[i].transform.parent = iconBar.transform;
			requirements[i].transform.localScale = new Vector3(1f, 1f, 1f);
			requirements[i].transform.localPosition = iconPosition[i];
		}
	}
	
	private void ClearItemIcons ()
	{
		// The requirement icons are destroyed, but the free-quest bar itself is kept and only has
		// its items cleared.
		foreach (GameObject icon in requirements) {
			Destroy (icon);
		}
		
		if (freeQuestBar != null) {
			freeQuestBar.GetComponent<FreeQuestController>().ClearItems();
		}
		
		requirements.Clear ();
	}
	
	private GameObject CreateItemIconSprite (string iconName, string text)
	{
		// Each icon is a fresh FreeQuestItem instance; the child sprite named SpIcon gets the item
		// icon and the first child label gets the count text.
		GameObject itemPrefab = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.PALACE, "FreeQuestItem");
		
		UISprite[] sprites = itemPrefab.GetComponentsInChildren<UISprite>();
		foreach (UISprite sprite in sprites) {
		switch (sprite.name)
			{
			case "SpIcon":
				sprite.spriteName = iconName;
				break;
			}	
		}
		
		UILabel itemLabel = itemPrefab.GetComponentInChildren<UILabel>();
		itemLabel.text = text;
		
		return itemPrefab;
	}
	
	private void OnPlayerLevelUp(object type, object value)
	{
		// Only the "levelup" change type plays the effect; type must be a string or null, or the
		// cast throws.
		switch ((string)type) {
		case "levelup":
			LevelUpEffect.Play();
			break;
		}
	}
	
	private IEnumerator CheckCondition()
	{ 
		yield return new WaitForSeconds(0f);
		
		// BtnGet and BtnMap are always set to opposite active states.
		foreach (UIEventListener button in buttons) {
			switch (button.name) {
			case "BtnGet":
				if (checkCondition == true) {
					button.gameObject.SetActive(true);			
				} else {
					button.gameObject.SetActive(false);
				}
				break;
			case "BtnMap":
				if (checkCondition == true) {
					button.gameObject.SetActive(false);					
				} else {
					button.gameObject.SetActive(true);	
				}
				break;
			}
		}
	}
	
	// free quest obj	
		
	private GameObject CreateFreeQuestBar ()
	{	
		if (freeQuestBar == null) {
			freeQuestBar = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.PALACE, "FreeQuest");
			freeQuestBar.transform.parent = iconBar.transform;
			freeQuestBar.transform.localScale = new Vector3(1f, 1f, 1f);
			freeQuestBar.transform.localPosition = new Vector3(0f, -63.0f, -5f);
		}else {
			freeQuestBar.SetActive(true);
		}
		return freeQuestBar;
	}
	
	
	private void NextQuest (QuestData questdata)
	{	
		// A missing unlock quest ends the region's fixed chain: the stone is completed, the next
		// region unlocked and a random quest requested for GetRandomQuest. Otherwise the quest is
		// marked cleared, its unlock quest becomes current and the view reloads.
		if (GameData.GetQuestData(questdata.unlockQuestID) == null)
		{
			ClearItemIcons();
			guardianStoneController.UpdateCompleteStone();
			Debug.Log ("freeQuestBar null");
			Player.GetPlayer().AddUnlockRegion(GameData.GetNextRegionID(currentRegionID));
			NetworkManager.CallWithLoadingProgress<string>(GetRandomQuest, "QuestService.getRandomQuest", currentRegionID);
		} else {
			Debug.Log ("NextQuest");
			Player.GetPlayer().AddClearedQuestID (questdata.id);
			Player.GetPlayer().AddCurrentQuest (currentRegionID, questdata.unlockQuestID);
			
			UpdateRegionGuardianStone ();
			StartCoroutine(DataLoad ());
			StartCoroutine(CheckCondition());
			guardianStoneController.UpdateGuardianStonePieces();
			SetStateNormalButtons ();
		}
		palaceController.UpdateEvent ();
		isEffect = false;
	}
	
	private void UpdateRegionGuardianStone ()
	{
		int regionGuardianStone = Player.GetPlayer().GetRegionGuardianStone (currentRegionID);
		// One more stone, capped at the region's quest count; with 5 quests and 5 stones held, the
		// count stays 5.
		regionGuardianStone++;
		
		int regionQuestCount = GameData.GetQuestCount(currentRegionID);
		Debug.Log ("UpdateRegionGuardianStone");
		Debug.Log ("targetGuardianStone : " + regionGuardianStone);
		Debug.Log ("regionQuestCount : " + regionQuestCount);
		if (regionQuestCount < regionGuardianStone) {
			regionGuardianStone = regionQuestCount;
		}
		
		Player.GetPlayer().SetRegionGuardianStone (currentRegionID, regionGuardianStone);
	}
	
	private void Back ()
	{
		currentRegionID = string.Empty;
		// Items placed on the free-quest bar are given back to the player when leaving without
		// completing.
		RecoveryItem();
		palaceController.Reflesh ();
		Hide();
	}
	
	private void CompleteQuest()
	{
		// A full inventory only shows a notice; no state changes and the buttons stay enabled.
		if (Player.GetPlayer().IsInventoryFull()) {
			NotifyPopup.Show(gameObject, "LbQuestFullInventory", NotifyPopup.eDialogStyle.NOTIFY_OK, null, 330);
			return;
		}

		// isEffect and the disabled colliders together block input until the server callback or
		// effect finishes.
		isEffect = true;
		Debug.Log ("CompleteQuest region id : " + currentRegionID);	
		foreach (UIEventListener button in buttons) {
			button.GetComponent<BoxCollider>().enabled = false;
		}
		
		string currnetQuestID = Player.GetPlayer().GetCurrentQuestID (currentRegionID);
		QuestData quest = GameData.GetQuestData (currnetQuestID);
		// Fixed quests complete through QuestService.complete with a success flag; random quests
		// send the selected item ids and get the next quest id back.
		if (quest.random == false) {
			NetworkManager.CallWithLoadingProgress<bool>(OnCompleteQuest, "QuestService.complete",currentRegionID);
		} else {
			if (freeQuestBar != null) {
				Debug.Log ("freeQuestBar not null");
				ItemProperty[] items = freeQuestBar.GetComponentInChildren<FreeQuestController>().GetItems ();
				List<string> itemIDs = new List<string>();
				foreach (ItemProperty item in items) {
					Debug.Log ("freeQuest item id : " + item.ID);
					itemIDs.Add (item.ID);
				}				
				NetworkManager.CallWithLoadingProgress<string>(GetRandomQuestComplete, "QuestService.questCompleteWithGetRandomQuest", currentRegionID, itemIDs);	
			} else {
				Debug.Log ("FreeQuestBar is null");
			}
		}
	}
	
	void CloseAlert(bool bflag)
	{
	}
	
	private void OnCompleteQuest (bool tf)
	{
		// On server failure the colliders are re-enabled and isEffect is cleared, so
		// ButtonDelegate accepts clicks again.
		if (!tf) {
			isEffect = false;
			NotifyPopup.Show(transform.parent.gameObject, "Error", NotifyPopup.eDialogStyle.NOTIFY_OK, CloseAlert, 330);
			foreach (UIEventListener button in buttons) {
				button.GetComponent<BoxCollider>().enabled = true;
			}
		} else {
			StartCoroutine (CompleteQuestEffect());
		}
	}
	
	private IEnumerator CompleteQuestEffect ()
	{
		// Colliders stay disabled through the effect; NextQuest's fixed-quest path or
		// GetRandomQuest enables them again.
		SetStageDisableButtons();
		
		string currentQuestID = Player.GetPlayer().GetCurrentQuestID(currentRegionID);
		QuestData quest = GameData.GetQuestData(currentQuestID);
		Player.GetPlayer().AddXp(quest.rewardXP);
		Player.GetPlayer().AddGP(quest.rewardGold);
			
		// With a real reward item, the required items are consumed, the reward added and the code
		// waits 3 seconds before advancing; a null, empty or "Empty" reward skips the items and
		// the wait.
		if (quest.rewardItemID != null && quest.rewardItemID.Equals(string.Empty) == false && quest.rewardItemID.Equals("Empty") == false) {
			foreach (RequiermentItem item in quest.GetRequirementItems()) {
				Player.GetPlayer().DeleteItem(item.id, item.number);	
			}
			Player.GetPlayer().AddItem(quest.rewardItemID);
			GameData.ShowLinePopup (GameData.GetItemData(quest.rewardItemID).Name, quest.rewardItemID, 2f);
			
			GameObject currentPiece = guardianStoneController.GetCurrentPiece();
			Debug.Log(currentPiece);
			
			GameObject crystalGlow = (GameObject)ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.EFFECT, "cristal_complete_s");
			// The piece is projected from UICamera to screen space and back through EffectCamera,
			// so the glow at z -200 lines up on screen with the piece.
			Vector3 screenPosition = GameObject.FindGameObjectWithTag("UICamera").camera.WorldToScreenPoint(currentPiece.transform.position);
			Vector3 targetPosition = GameObject.FindGameObjectWithTag("EffectCamera").camera.ScreenToWorldPoint(screenPosition);
			crystalGlow.transform.position = new Vector3(targetPosition.x, targetPosition.y, -200f);
			yield return new WaitForSeconds(3f);
			
		}else {
			
			GameObject getPiece = guardianStoneController.GetCompletePiece();
			GameObject crystalGlow = (GameObject)ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.EFFECT, "cristal_complete_s");
			Vector3 screenPosition = GameObject.FindGameObjectWithTag("UICamera").camera.WorldToScreenPoint(getPiece.transform.position);
			Vector3 targetPosition = GameObject.FindGameObjectWithTag("EffectCamera").camera.ScreenToWorldPoint(screenPosition);
			crystalGlow.transform.position = new Vector3(targetPosition.x, targetPosition.y, -200f);
		}
		
		NextQuest(quest);
	}
	
	private void GotoMap ()
	{
		Debug.Log ("currentRegionID : " + currentRegionID);
		Player.GetPlayer().SetLastQuestID (Player.GetPlayer().GetCurrentQuestID(currentRegionID));
		LoadingManager.LoadScene(LoadingManager.LoadType.UI, "WorldMap");
	}
	
	private void RecoveryItem ()
	{
		// Each non-null selected item on an existing free-quest bar is added back to the
		// inventory.
		if (freeQuestBar != null) {
			ItemProperty[] items = freeQuestBar.GetComponent<FreeQuestController>().GetItems();
			
			foreach (ItemProperty item in items) {
				if (item != null) {
					Player.GetPlayer().AddItem(item.ID);
				}
			}
		}
	}
	
	private void SetStageDisableButtons ()
	{
		foreach (UIEventListener button in buttons) {
			button.GetComponent<BoxCollider>().enabled = false;
		}	
	}
	
	private void SetStateNormalButtons ()
	{
		foreach (UIEventListener button in buttons) {
			button.GetComponent<BoxCollider>().enabled = true;
		}	
	}
	
	
	private void GetRandomQuest (string questID)
	{
		// Server reply with a new random quest: buttons come back, the quest becomes current, the
		// stone count rises and the view reloads.
		SetStateNormalButtons ();
		Debug.Log ("currentID : " + currentRegionID + "  questID : " + questID);
		Player.GetPlayer().AddCurrentQuest (currentRegionID, questID);
		UpdateRegionGuardianStone ();
		StartCoroutine(DataLoad ());
	}
	
	private void GetRandomQuestComplete (string questID)
	{
		SetStageDisableButtons();
		Debug.Log ("currentID : " + currentRegionID + "  questID : " + questID);
		
		StartCoroutine(RandomQuestComplete(questID));
	}
	
	IEnumerator RandomQuestComplete (string questID)
	{
		GameObject getPiece = guardianStoneController.GetCompletePiece();
		GameObject crystalGlow = (GameObject)ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.EFFECT, "cristal_complete_b");
		Vector3 screenPosition = GameObject.FindGameObjectWithTag("UICamera").camera.WorldToScreenPoint(getPiece.transform.position);
		Vector3 targetPosition = GameObject.FindGameObjectWithTag("EffectCamera").camera.ScreenToWorldPoint(screenPosition);

		crystalGlow.transform.position = new Vector3(targetPosition.x, targetPosition.y, -200f);
		
		QuestData quest = GameData.GetQuestData (Player.GetPlayer().GetCurrentQuestID (currentRegionID));
		Player.GetPlayer().AddGP(quest.rewardGold);
		Player.GetPlayer().AddXp(quest.rewardXP);
		// rewardItemID must be non-null here, since Equals is called on it directly.
		if (quest.rewardItemID.Equals (string.Empty) == false) {
			Player.GetPlayer().AddItem (quest.rewardItemID);
		}
		
		yield return new WaitForSeconds(3f);
		Player.GetPlayer().AddClearedQuestID(quest.id);
		Player.GetPlayer().AddCurrentQuest (currentRegionID, questID);
		UpdateRegionGuardianStone ();
		StartCoroutine(DataLoad ());
		SetStateNormalButtons ();

		isEffect = false;
	}
	
	
	private void FreeQuestCheckCondition ()
	{
		// Requires an existing free-quest bar, at least four selected-item slots and at least four
		// requirements; slot i is matched against requirement i.
		ItemProperty[] items = freeQuestBar.GetComponentInChildren<FreeQuestController>().GetItems ();
		string currentQuestID = Player.GetPlayer().GetCurrentQuestID (currentRegionID);
		QuestData currnetQuest = GameData.GetQuestData (currentQuestID);
		List <RequiermentItem> requiermentItems = currnetQuest.GetRequirementItems();
		checkCondition = true;
		for (int i = 0 ; i < 4; i ++) {
			if (items[i] == null) {
				checkCondition = false;
				break;
			}
			// A "kind" requirement is met by the jewel type, any other by the jewel rank as a
			// string; the first empty slot or mismatch stops the check with checkCondition false.
			if (GameData.GetRequiermentType(requiermentItems[i].id).Equals("kind")) {
				if (items[i].JewelType.Equals(requiermentItems[i].id) == false ) {
					checkCondition = false;
					break;
				}
			} else {
				string jewlerRank = GameData.ConvertJewelRankToString(items[i].JewelRank);
				if (jewlerRank.Equals(requiermentItems[i].id) == false) {
					checkCondition = false;
					break;
				}
			}	
		}
	}
	
	public void DeSelectItem ()
	{	
		FreeQuestCheckCondition();
		StartCoroutine(CheckCondition());
	}
	
	public void ShowPopup ()
	{
		isPopup = true;
	}
	
	public void ClosePopup ()
	{
		// Clicks are accepted again once isPopup is cleared, while the buttons themselves update
		// on a later frame.
		FreeQuestCheckCondition();
		StartCoroutine(CheckCondition());
		isPopup = false;
	}
}

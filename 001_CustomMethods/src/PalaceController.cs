/*
 * Runs the palace screen: it slides itself, the NPC and the quest list into view, lists each
 * region the player has unlocked and opens the quest popup for a tapped region. Load stores the
 * back and update callbacks and calls Show. After a 0.1 second delay, Show records unlocked
 * regions, sets the NPC text and rebuilds the list. Each list item's object name carries its
 * region id, which the click handler reads to pick the region. Back slides the screen out and then
 * calls the callback given to Load, so Load must run before Back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PalaceController : MonoBehaviour {

    public UILabel npcMessage;
	public UIGrid scrollList;
	public UIDraggablePanel draggablePanel;
    public GameObject npc;
    public GameObject questList;
    public GameObject questPopup;

    /// <summary>
    /// Set by Load. Back calls it after starting the exit tweens.
    /// </summary>
    private System.Action delegateBack;   
    /// <summary>
    /// Set by Load and run by UpdateEvent, so Load must come first.
    /// </summary>
    private System.Action updateEvent;

    private UIEventListener[] buttons;

	void Start () {
        BindButtonWithDelegate();
	}

    public void Load(System.Action aciton, System.Action updateEvent)
    {
        iTween.MoveTo(gameObject, iTween.Hash("x", 0, "islocal", true, "time", 0.5f));
        Show();

        this.delegateBack = aciton;
        this.updateEvent = updateEvent;
    }

    public void UpdateEvent()
    {
        updateEvent.Invoke();
    }

    private void BindButtonWithDelegate()
    {
        // Only listeners that exist when Start runs get the back-button handler.
        buttons = gameObject.GetComponentsInChildren<UIEventListener>();

        foreach (UIEventListener button in buttons)
        {
            button.onClick += ButtonDelegate;
        }
    }

	private void InitLabels() {
        npcMessage.text = L.NPCPalace();
	}

    private void UpdateUnlockRegion()
    {
        List<string> keys = new List<string>();

        foreach (string key in GameData.GetRegionMapDataKeys())
        {
            keys.Add(key);
        }

        // The region keys are sorted so regions are checked in a stable order.
        keys.Sort();

        List<string> newUnlockedRegions = new List<string>();

        foreach (string regionID in keys)
        {
            RegionMapData region = GameData.GetRegionMapData(regionID);

            // Only the first stage of each region decides, and a status of 0 or 1 adds the region
            // to the player.
            int unlockcontrol = GameData.CheckStageUnlock(region.GetStageIDs()[0]);

            if (unlockcontrol == 0 || unlockcontrol == 1)
            {
                Player.GetPlayer().AddUnlockRegion(regionID);
                if (!newUnlockedRegions.Contains(regionID))
                    newUnlockedRegions.Add(regionID);
            }
        }

        // Every region that passed the check, not only ones new to the player, goes to the server
        // in one request, and its result is ignored.
        if (newUnlockedRegions.Count > 0)
        {
            NetworkManager.Call<bool>((success) =>
            {
                return; 
            }, "PlayerService.addUnlockRegionIDs", new object[] { newUnlockedRegions });
        }
    }

	private void InitScrollList()
	{
		// Old items are destroyed before the list is rebuilt from the player's unlocked region
		// ids.
		foreach (Transform child in scrollList.transform)
		{
			Destroy(child.gameObject);
		}

        

        Debug.Log(" Player.GetPlayer().GetUnlockRegionIDs() count : " + Player.GetPlayer().GetUnlockRegionIDs().Count);

		foreach (string regionid in Player.GetPlayer().GetUnlockRegionIDs()) {

            // Each item is parented to the grid with an identity local transform and the grid's
            // layer, and repositionNow then lets the grid lay them out.
            GameObject newitem = PalaceListItem.CreateItem(regionid, 0.5f, draggablePanel);
			newitem.transform.parent = scrollList.gameObject.transform;
			newitem.transform.localPosition = Vector3.zero;
			newitem.transform.localRotation = Quaternion.identity;
			newitem.transform.localScale = Vector3.one;
			newitem.layer = scrollList.gameObject.layer;
            // The region id stored as the object name is what ScrollListButtonDelegate reads back.
            newitem.name = regionid;

            UIEventListener li = newitem.GetComponentInChildren<UIEventListener>();
            li.onClick += ScrollListButtonDelegate;

            Debug.Log("region id : " + regionid);
            Debug.Log("region localpostion : " + newitem.transform.localPosition);
		}

		scrollList.repositionNow = true;
	}
    private void ScrollListButtonDelegate(GameObject obj)
    {
        Debug.Log("SelectedItem");

        // The listener sits on a child of the item, so the region id is the parent's name.
        SelectedItem(obj.transform.parent.gameObject.name);
    }

    private void SelectedItem(string regionid)
    {        
        SoundManager.PlayUISfx("6_1");
        questPopup.GetComponent<PalaceQuestController>().Show(regionid, this);
    }

    private void ButtonDelegate(GameObject obj) {
        SoundManager.PlayUISfx("1_1"); 

        switch (obj.name) {
            case "BtnBack":
                Back();
                break;
        }
    }

    public void Reflesh()
    {
        foreach (Transform child in scrollList.transform)
        {
            Destroy(child.gameObject);
        }

        // Destroy takes effect only at the end of the frame, so the rebuild waits one frame until
        // the old items are gone.
        StartCoroutine(UpdateScrollList());
    }

    private IEnumerator UpdateScrollList()
    {
        yield return null;

        InitScrollList();
    }

    public void Show()
    {
        StartCoroutine(Load());

        iTween.MoveTo(questList, iTween.Hash("x", 0, "islocal", true, "time", 0.5f));
        iTween.MoveTo(npc, iTween.Hash("x", 0, "islocal", true, "time", 0.5f));

        FTEManager.ShowFTE("Quest","FTEQuest", null, 265f, 250f, true);
        FTEManager.ShowFTEArrow(new Vector3(-256f, -35f, 0), Vector3.zero);
    }

    /// <summary>
    /// Runs the unlock check, the labels and the list 0.1 seconds after Show starts its tweens.
    /// </summary>
    private IEnumerator Load()
    {
        yield return new WaitForSeconds(0.1f);

        UpdateUnlockRegion();
        InitLabels();
        InitScrollList();
    }

    private IEnumerator Hide()
    {
        yield return new WaitForSeconds(0.5f);

        iTween.MoveTo(questList, iTween.Hash("x", -1000, "islocal", true, "time", 1.0f));
        iTween.MoveTo(npc, iTween.Hash("x", 640, "islocal", true, "time", 0.5f));
    }

    private void OnCompleteShow()
    {
        // A pending quest scene parameter is used once: isParam is cleared before the popup opens
        // for that region.
        if (SceneParam.isParam)
        {
            switch (SceneParam.loadingType)
            {
                case SceneParam.LoadingType.Quest:
                    SceneParam.isParam = false;
                    SelectedItem(SceneParam.param);
                    break;
            }
        }
    }

    private void Back()
    {
        // Slides the screen to x = 900 and, through Revert, moves the popup and the NPC to 640
        // before handing control back.
        iTween.MoveTo(gameObject, iTween.Hash("x", 900, "islocal", true, "time", 0.5f));

        Revert();
        
        delegateBack();
    }

    private void Revert()
    {
        iTween.MoveTo(questPopup, iTween.Hash("x", 640, "islocal", true, "time", 0.5f));
        iTween.MoveTo(npc, iTween.Hash("x", 640, "islocal", true, "time", 0.5f));
    }
}

/*
 * A grid slot for the player's own friends, showing name, levels, ship sprites and a heart, with
 * delete and visit buttons. The heart compares info.time with GalreviaTime.GetTime(). Once more
 * than 86400 seconds have passed, the visit button is enabled; until then it shows a lock and the
 * time left as hours and minutes. Delete asks through a popup, removes the friend locally,
 * refreshes the count, sends DeleteFriend and asks for the friend tab to reload. Visit stores the
 * friend's ID in GameConfig and loads the FriendVillage scene.
 */
using UnityEngine;

public class FriendListSlot : IFriend
{
    /// <summary>
    /// UpdateHeart rewrites this flag on every redraw. It starts true, so a slot without a Heart
    /// sprite always allows visits.
    /// </summary>
    bool visitEnable = true;

    public override void SettingInfo(GameFriendInfo info)
    {
        this.info = info;
        UpdateInfor();
    }

    public override void Refresh()
    {
        UpdateInfor();
    }

    private void UpdateInfor()
    {     
        ButtonDelagate();
        UpdateLabels();
        UpdateSprites();        
    }

    private void ButtonDelagate()
    {
        UIEventListener[] listners = gameObject.GetComponentsInChildren<UIEventListener>();
        foreach (UIEventListener listner in listners)
        {
            listner.onClick -= OnClick;
            listner.onClick += OnClick;            
        }
    }

    void OnClick(GameObject obj)
    {
        switch (obj.name)
        {
            case "BtnDelete":
                DeleteSlotFromMyFriend();
                break;
            case "BtnVisit":
                VisitFriend();
                break;
        }
    }

    void UpdateLabels()
    {
        UILabel[] labels = gameObject.GetComponentsInChildren<UILabel>();
        foreach (UILabel label in labels)
        {
            switch (label.name)
            {
                case "LbName":
                    label.text = info.name;
                    Debug.Log("name : " + label.text);
                    break;
                case "LbPlayerLevel":
                    label.text = info.level.ToString();
                    Debug.Log("player level : " + label.text);
                    break;
                case "LbShipLevel":
                    label.text = info.shipProperty.Level.ToString();
                    Debug.Log("ship level : " + label.text);
                    break;
            }
        }
    }

    void UpdateSprites()
    {
        UISprite[] sprites = gameObject.GetComponentsInChildren<UISprite>();
        foreach (UISprite sprite in sprites)
        {
            switch (sprite.name)
            {
                case "ShipRank":
                    sprite.spriteName = info.shipProperty.GetRankSpriteName();
                    break;
                case "ShipThumbnail":
                    sprite.spriteName = info.shipProperty.GetIconName();
                    break;
                case "Heart":
                    UpdateHeart(sprite);                    
                    break;          
            }
        }
    }

    void UpdateHeart(UISprite sprite)
    {         
        Debug.Log("Time " + info.time);
        Debug.Log(GalreviaTime.GetTime());
        // Both values are in seconds: 86400 is one day, matching the 3600 and 60 divisions below.
        if (info.time < (GalreviaTime.GetTime() - 86400))
        {
            sprite.spriteName = "symbol_social_002";
            visitEnable = true;
			
			// Looks only for a direct child named BtnVisit under the heart's parent. Without one,
			// only the heart sprite and the flag change.
			Transform parent = sprite.transform.parent.FindChild("BtnVisit");
			if (parent)
			{
				UISprite subSprite = parent.GetComponentInChildren<UISprite>();
				UILabel subLabel = parent.GetComponentInChildren<UILabel>();
				
				subSprite.spriteName = "button_small_blue";
                subSprite.transform.localScale = new Vector3(85, 85, 1);
                subSprite.transform.localPosition = new Vector3(0, 0, 0);

				// The label text is set to "LbVisit" and then Localize is run, so UILocalize
				// replaces it with the localized text.
				subLabel.text = "LbVisit";
				subLabel.gameObject.GetComponent<UILocalize>().Localize();
			}
            
        }
        else
        {
            sprite.spriteName = "symbol_social_001";
			
			Transform parent = sprite.transform.parent.FindChild("BtnVisit");
			if (parent)
			{
				UISprite subSprite = parent.GetComponentInChildren<UISprite>();
				UILabel subLabel = parent.GetComponentInChildren<UILabel>();
				subSprite.spriteName = "symbol_itemlock";
                subSprite.transform.localScale = new Vector3(85, 57, 1);
                subSprite.transform.localPosition = new Vector3(0, -8, 0);
				
				// Remaining seconds until a visit is allowed. For example, 50000 s elapsed leaves
				// 36400 s: 36400 / 3600 = 10 hours, (36400 % 3600) / 60 = 6 minutes, shown as
				// "10:06".
				long time = 86400 - (GalreviaTime.GetTime() - info.time);
				
				int hour = (int)time/3600;
				int minute = ((int)time%3600)/60;
				subLabel.text = hour.ToString("D2")+":"+minute.ToString("D2");
                // The localize key is cleared so the countdown is not replaced by localized text.
                // The enabled branch restores it by calling Localize.
                subLabel.gameObject.GetComponent<UILocalize>().key = null;
			}

            visitEnable = false;
        }        
    }

    void DeleteSlotFromMyFriend()
    {
		NotifyPopup.Show(gameObject.transform.parent.parent.parent.gameObject, 
		                 L.T("popup.friend.deletefriend"),
		                 NotifyPopup.eDialogStyle.NOTIFY_YESNO, 
		                 ConfirmDeleteSlotFromMyFriend, 330);
    }

    void ConfirmDeleteSlotFromMyFriend(bool tf)
    {
        if (tf)
        {
          ReallyDeleteSlotFromMyFriend();
        }
        else
        {
            Debug.Log("friend delete error");
        }
    }

    /// <summary>
    /// The local removal and the count refresh run before the server call, and the list reload is
    /// requested without waiting for OnAddFriend. A failed delete is therefore not reflected on
    /// screen.
    /// </summary>
    void ReallyDeleteSlotFromMyFriend()
    {
        Player.GetPlayer().DeleteMyFriend(info.UserId());
        OnValueChange("refresh_count");
        
        NetworkManager.CallWithLoadingProgress<bool>(OnAddFriend, "FriendRelationService.DeleteFriend", 
            Player.GetPlayer().ID, info.UserId());

        OnValueChange("friendlist_reload");
    }

    /// <summary>
    /// When the cooldown is still running the tap is ignored, with no feedback beyond the countdown
    /// shown on the button.
    /// </summary>
    void VisitFriend()
    {
        if (visitEnable)
        {
            GameConfig.friendIDToVisit = info.UserId();
            LoadingManager.LoadScene(LoadingManager.LoadType.UI, "FriendVillage");
        }
    }

    void OnVisitFrindOnceADay(bool tf)
    {
    }    

    void OnAddFriend(bool result)
    {        
        if (result == false)
        {
            Debug.Log("friend Server Error");
        }
    }
}

/*
 * A grid slot for the level-recommended list. SettingInfo and Refresh redraw the name, player and
 * ship levels and ship sprites, and bind every child click listener. Tapping BtnInvite opens a
 * yes/no popup. On yes, the player is removed from the local level-recommendation list, a
 * RequestFriend server call is sent with the player's and the target's IDs, and OnValueChange asks
 * for the invite tab to be reloaded.
 */
using UnityEngine;

public class FriendInviteSlot : IFriend
{   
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

    /// <summary>
    /// Removing the handler before adding it keeps one handler per listener, even though this runs
    /// on every SettingInfo and Refresh.
    /// </summary>
    private void ButtonDelagate()
    {
        UIEventListener[] listners = gameObject.GetComponentsInChildren<UIEventListener>();
        foreach (UIEventListener listner in listners)
        {
            listner.onClick -= OnClick2;
            listner.onClick += OnClick2;
        }        
    }

    void OnClick2(GameObject obj)
    {
        switch (obj.name)
        {
            case "BtnInvite":
                AddSlotFromLevelFriend();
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
                    break;
                case "LbPlayerLevel":
                    label.text = info.level.ToString();
                    break;
                case "LbShipLevel":
                    label.text = info.shipProperty.Level.ToString();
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
            }
        }
    }

    void ReallyAddSlotFromLevelFriend()
    {
        Player.GetPlayer().DeleteLevelRecommendFriend(info.UserId());

        // The reload request below is raised right after the call is started; it does not wait for
        // OnAddFriend.
        NetworkManager.CallWithLoadingProgress<bool>(OnAddFriend, "FriendRelationService.RequestFriend", 
            Player.GetPlayer().ID, info.UserId());
  
        // The null check lets a slot with no subscriber skip the reload without throwing.
        if (OnValueChange == null)
        {
            Debug.Log("OnValueChange is null");
        }
        else
        {
            OnValueChange("invite_reload");
        }        
    }

	void AddSlotFromLevelFriend()
	{
		// The popup is attached three levels above the slot, outside the scrolling grid.
		NotifyPopup.Show(gameObject.transform.parent.parent.parent.gameObject,
		                 L.PopupAddFriend(),
		                 NotifyPopup.eDialogStyle.NOTIFY_YESNO,
		                 ConfirmAddSlotFromLevelFriend, 330);
	}

	void ConfirmAddSlotFromLevelFriend(bool tf)
	{
		if (tf)
		{
			ReallyAddSlotFromLevelFriend();
		}
		else
		{
			Debug.Log("error ConfirmAddSlotFromLevelFriend");
		}
	}

    /// <summary>
    /// A failed request is only logged; the local list has already been changed and is not
    /// restored.
    /// </summary>
    void OnAddFriend(bool result)
    {
        if (result == false)
        {
            Debug.Log("friend Server Error");
        }
    }
}

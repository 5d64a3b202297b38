/*
 * Fills a pending friend-request slot from a GameFriendInfo and handles its accept and reject
 * buttons. SettingInfo stores the info and Refresh redraws it. Both rebuild button handlers,
 * labels and sprites by matching child object names. Each button opens a yes/no popup. Only a yes
 * updates the local Player lists, sends the server call and raises "friendwating_reload" through
 * OnValueChange.
 */
using UnityEngine;

public class FriendWaitingSlot : IFriend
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

    void UpdateInfor()
    {
        // Runs on each Refresh as well, so each listener's OnClick handler is re-hooked exactly
        // once.
        ButtonDelagate();

        UpdateLabels();
        UpdateSprites();
    }

    /// <summary>
    /// Covers every UIEventListener under this slot, so any other clickable child also reaches
    /// OnClick and falls to the default case.
    /// </summary>
    void ButtonDelagate()
    {
        UIEventListener[] btnOks = gameObject.GetComponentsInChildren<UIEventListener>();
        foreach (UIEventListener btnObk in btnOks)
        {
            btnObk.onClick -= OnClick;
            btnObk.onClick += OnClick;
        }
    }

    void OnClick(GameObject obj)
    {
        switch (obj.name)
        {
            // Case strings must match the child object names exactly, including "BtnAccep".
            case "BtnAccep":
                AddSlotFromWaitingFriend();
                break;
            case "BtnRejection":
                DeleteSlotFromWaitingFriend();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Labels are matched by object name, and labels with other names keep their text.
    /// </summary>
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
                default:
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
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Local state changes first: the friend is added, the count refresh is raised, and the request
    /// is dropped from the waiting list. Only then is MakeFriend sent, so the UI does not wait on
    /// the server.
    /// </summary>
    void ReallyAddSlotFromWaitingFriend()
    {
        Player.GetPlayer().AddMyFriend(info);
        OnValueChange("refresh_count");
        Player.GetPlayer().DeleteWaitingFriend(info.UserId());

        NetworkManager.CallWithLoadingProgress<bool>(this.OnAddFriend, "FriendRelationService.MakeFriend", Player.GetPlayer().ID, info.UserId());
        OnValueChange("friendwating_reload");
    }

    void AddSlotFromWaitingFriend()
    {
        // The popup is attached to this slot's great-grandparent, three transform levels up, so
        // the slot must sit at that depth.
        NotifyPopup.Show(transform.parent.parent.parent.gameObject, L.PopupAddFriend(), NotifyPopup.eDialogStyle.NOTIFY_YESNO, ConfirmAddSlotFromWaitingFriend, 330);
    }

    void ConfirmAddSlotFromWaitingFriend(bool tf)
    {
        if (tf == true)
        {
            ReallyAddSlotFromWaitingFriend();
        }
        else
        {
            Debug.Log("error AddSlotFromWaitingFriends");
        }
    }

    void ReallyDeleteSlotFromWaitingFriend()
    {
        Player.GetPlayer().DeleteWaitingFriend(info.UserId());
        // The arguments are the requester's id and then the viewer's, the reverse of the
        // MakeFriend order above.
        NetworkManager.CallWithLoadingProgress<bool>(this.OnAddFriend, "FriendRelationService.DeleteRequest", info.UserId(), Player.GetPlayer().ID);
        OnValueChange("friendwating_reload");
    }

    void DeleteSlotFromWaitingFriend()
    {
        NotifyPopup.Show(transform.parent.parent.parent.gameObject, L.T("popup.friend.delete.request"), NotifyPopup.eDialogStyle.NOTIFY_YESNO, ConfirmDeleteSlotFromWaitingFriend, 330);
    }

    void ConfirmDeleteSlotFromWaitingFriend(bool tf)
    {
        if (tf == true)
        {
            ReallyDeleteSlotFromWaitingFriend();
        }
        else
        {
            Debug.Log("error DeleteSlotFromWaitingFriend");
        }
    }

    /// <summary>
    /// Shared callback for both MakeFriend and DeleteRequest. A false result is only logged, and
    /// the local changes already made stay in place.
    /// </summary>
    void OnAddFriend(bool result)
    {
        if (!result)
        {
            Debug.Log("friend Server Error");
        }
    }
}

/*
 * A grid slot for the recommend list, which mixes players already in the game with MyJalsato
 * contacts who are not. When isGamer is set, the slot shows levels and ship sprites and enables
 * the in-game invite button. Otherwise it shows the contact's picture and enables the MyJalsato
 * invite button. BtnInvite asks through a yes/no popup before sending a friend request;
 * BtnInviteFriend sends a MyJalsato invite and a friend request at once, without asking. Both
 * paths remove the entry from a local list and ask through OnValueChange for the recommend tab to
 * reload.
 */
using UnityEngine;

public class FriendJalsatoSlot : IFriend
{
    public GameObject btnInviteFromGame;
    public GameObject btnInviteFromJalsato;
    public UITexture picture;    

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

        if (info.isGamer)
        {
            UpdateSprites();
            btnInviteFromGame.SetActive(true);
            btnInviteFromJalsato.SetActive(false);
        }
        else
        {
            SetPicture();
            btnInviteFromGame.SetActive(false);
            btnInviteFromJalsato.SetActive(true);
        }                
    }

    /// <summary>
    /// Both buttons go to the same OnClick, which tells them apart by object name. The
    /// remove-then-add pattern keeps a single handler across repeated redraws.
    /// </summary>
    private void ButtonDelagate()
    {
        btnInviteFromGame.GetComponent<UIEventListener>().onClick -= OnClick;
        btnInviteFromGame.GetComponent<UIEventListener>().onClick += OnClick;
        btnInviteFromJalsato.GetComponent<UIEventListener>().onClick -= OnClick;
        btnInviteFromJalsato.GetComponent<UIEventListener>().onClick += OnClick;
    }

    void OnClick(GameObject obj)
    {
        switch (obj.name)
        {
            case "BtnInvite":
                AddSlotFromJalsatoFriend();
                break;
            case "BtnInviteFriend":
                InviteSlotFromJalsatoFriend();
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
                    // For non-gamers the level labels are not written, so a reused slot keeps the
                    // text it showed before.
                    if (info.isGamer)
                    {
                        label.text = info.level.ToString();
                    }                    
                    break;
                case "LbShipLevel":
                    if (info.isGamer)
                    {
                        label.text = info.shipProperty.Level.ToString();
                    }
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

    /// <summary>
    /// Each call builds a new material using the Unlit/Transparent Colored shader. When image is
    /// null the texture is left as it was, and the null is only logged.
    /// </summary>
    void SetPicture()
    {
        if(info.image!=null)
        {
            picture.material = new Material(Shader.Find("Unlit/Transparent Colored"));
            picture.material.mainTexture = info.image;
            Debug.Log("info image  : " + info.image.name);           
        }
        else
        {            
            Debug.Log("info image null");
        }
    }

    void InviteSlotFromJalsatoFriend()
    {
        Debug.Log("InviteSlotFromJalsatoFriend gid :"+info.gid);
        // An invite via MyJalsato is followed by an in-game friend request to the same user.
        MyJalsato.Invite(info.gid);

        // This removal is keyed by name, while the confirmed path below removes by UserId from a
        // different list.
        Player.GetPlayer().DeleteJalsatoInviteFriend(info.name);

        NetworkManager.CallWithLoadingProgress<bool>(OnAddFriend, "FriendRelationService.RequestFriend", 
            Player.GetPlayer().ID, info.UserId());

        // There is no null check here, unlike FriendInviteSlot, so the slot must be bound to a
        // handler before this button is used.
        OnValueChange("friendgree_reload");
    }

	void AddSlotFromJalsatoFriend()
	{
		NotifyPopup.Show(gameObject.transform.parent.parent.parent.gameObject,
		                 L.PopupAddFriend(),
		                 NotifyPopup.eDialogStyle.NOTIFY_YESNO,
		                 ConfirmAddSlotFromJalsatoFriend, 330);
	}

	void ConfirmAddSlotFromJalsatoFriend (bool tf)
	{
		if (tf)
		{
			ReallyAddSlotFromJalsatoFriend();
		}
		else
		{
			Debug.Log("error AddSlotFromJalsatoFriend");
		}
	}

	/// <summary>
	/// Same sequence as the invite slot: local removal, then the server request, then the reload
	/// request without waiting for the result.
	/// </summary>
	void ReallyAddSlotFromJalsatoFriend()
	{                
		Player.GetPlayer().DeleteJalsatoRecommendFriend(info.UserId());
		
		NetworkManager.CallWithLoadingProgress<bool>(OnAddFriend, "FriendRelationService.RequestFriend", 
		                                             Player.GetPlayer().ID, info.UserId());
		
		OnValueChange("friendgree_reload");
	}

    /// <summary>
    /// A false result is only logged.
    /// </summary>
    void OnAddFriend(bool result)
    {
        if (result == false)
        {
            Debug.Log("friend Server Error");
        }
    }
}

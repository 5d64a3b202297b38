/*
 * Fills an NGUI grid with one slot per entry from one of four player friend lists chosen by
 * currentType. It drops ignored players and, for every list other than FRIENDLIST, players who are
 * already friends. The first Load builds slots from the template. Later Loads go through Reload,
 * which reuses the existing grid children, adds slots for extra entries, rewrites every slot's
 * data and destroys surplus children. Each new slot's OnValueChange is bound to friendController,
 * which routes reload requests back into Reload.
 */
using UnityEngine;

using System.Collections.Generic;

public class FriendFillController : MonoBehaviour
{
    public UIDraggablePanel dragPanel;
    public FriendController friendController;
    public GameObject uiGrid;
    public GameObject itemTemplete;

    public enum FriendListType
    {
        FRIENDLIST = 0,
        FRIENDWATING = 1,
        FRIENDINVITE = 2,
        FRIENDGREE = 3
    }

    public FriendListType currentType = FriendListType.FRIENDLIST;

    /// <summary>
    /// A null value means "not loaded"; CheckNotLoaded tests this, and GetFriendCount reports 0 in
    /// that state.
    /// </summary>
    private List<GameFriendInfo> friends = null;


    public void Load()
    {
        if (CheckNotLoaded())
        {
            LoadData();
            Fill();
        }
        else
        {
            Reload();
        }
    }

    public int GetFriendCount()
    {
        if (CheckNotLoaded())
        {
            return 0;
        }
        return friends.Count;
    }


    private void LoadData()
    {
        // The default case leaves friends unchanged, so an unlisted type keeps whatever list was
        // loaded before.
        switch (currentType)
        {
            case FriendListType.FRIENDLIST:
                friends = Player.GetPlayer().MyFriends();
                break;
            case FriendListType.FRIENDWATING:
                friends = Player.GetPlayer().WaitingFriends();
                break;
            case FriendListType.FRIENDINVITE:
                friends = Player.GetPlayer().LevelRecommendFriends();
                break;
            case FriendListType.FRIENDGREE:
                friends = Player.GetPlayer().JalsatoRecommendFriends();
                break;
            default:
                break;
        }

        // Entries are collected first and removed after the loop, because removing from friends
        // while enumerating it would throw.
        List<GameFriendInfo> toRemove = new List<GameFriendInfo>();

        if (!CheckNotLoaded())
        {
            foreach (var f in friends)
            {
                bool isRemove = false;
                foreach (var ignore in Player.GetPlayer().IgnoreFriends())
                {
                    if (ignore == f.PlayerID())
                    {
                        isRemove = true;
                    }
                }

                // For example, a level-recommended player who is already in MyFriends is dropped
                // from the invite list.
                if (currentType != FriendListType.FRIENDLIST)
                {
                    foreach (var fr in Player.GetPlayer().MyFriends())
                    {
                        if (fr.PlayerID() == f.PlayerID())
                        {
                            isRemove = true;
                        }
                    }
                }

                if (isRemove)
                {
                    toRemove.Add(f);
                }
            }

            foreach (var remove in toRemove)
            {
                friends.Remove(remove);
            }
        }
    }

    /// <summary>
    /// Worked cases: with 5 grid children and 3 entries, no slots are added, the first 3 are
    /// rewritten and children 3 and 4 are destroyed. With 5 children and 7 entries, 2 slots are
    /// added and all 7 are rewritten. Children are captured before LoadData, so the counts refer to
    /// the grid as it was.
    /// </summary>
    public void Reload()
    {
        int prevCount = uiGrid.transform.GetChildCount();
        List<Transform> children = new List<Transform>();

        for (int i = 0; i < prevCount; ++i)
        {
            Transform t = uiGrid.transform.GetChild(i);
            children.Add(t);
        }

        LoadData();
        int currentCount = friends.Count;

        for (int i = prevCount; i < currentCount; i++)
        {
            // New slots get z -30 like those built by Fill, and their events are bound here
            // because reused slots are already bound.
            GameObject obj = NGUITools.AddChild(uiGrid, itemTemplete);
            Vector3 p = obj.transform.localPosition;
            p.z = -30;
            obj.transform.localPosition = p;
            obj.GetComponent<IFriend>().OnValueChange += friendController.OnValueChange;
            children.Add(obj.transform);
        }

        UpdateContents(children);

        // Surplus children are destroyed only after UpdateContents, which touches just the first
        // friends.Count entries.
        for (int i = currentCount; i < prevCount; ++i)
        {            
            Destroy(children[i].gameObject);
        }
    }

    /// <summary>
    /// Redraws every existing slot from the info it already holds, without reading the player lists
    /// again.
    /// </summary>
    void Refresh()
    {
        int prevCount = uiGrid.transform.GetChildCount();
        List<Transform> children = new List<Transform>();

        for (int i = 0; i < prevCount; ++i)
        {
            Transform t = uiGrid.transform.GetChild(i);
            children.Add(t);
        }

        int count = children.Count;
        for (int i = 0; i < count; ++i)
        {            
            IFriend slot = children[i].gameObject.GetComponent<IFriend>();
            slot.Refresh();
        }
        uiGrid.GetComponent<UIGrid>().repositionNow = true;
    }

    private bool CheckNotLoaded()
    {
        return friends == null;
    }

    /// <summary>
    /// Requires at least friends.Count children; Reload guarantees this by adding slots first.
    /// </summary>
    void UpdateContents(List<Transform> children)
    {
        int count = friends.Count;
        for (int i = 0; i < count; ++i)
        {           
            IFriend slot = children[i].gameObject.GetComponent<IFriend>();
            slot.SettingInfo(friends[i]);
        }
        uiGrid.GetComponent<UIGrid>().repositionNow = true;
    }

    /// <summary>
    /// Does nothing when no list is loaded, which leaves the grid empty.
    /// </summary>
    void Fill()
    {
        if (CheckNotLoaded())
        {
            return;
        }

        int count = friends.Count;
        for (int i = 0; i < count; ++i)
        {
            GameObject obj = NGUITools.AddChild(uiGrid, itemTemplete);
            Vector3 p = obj.transform.localPosition;
            p.z = -30;
            obj.transform.localPosition = p;           
            IFriend slot = obj.GetComponent<IFriend>();
            slot.SettingInfo(friends[i]);
            slot.OnValueChange += friendController.OnValueChange;
        }
        uiGrid.GetComponent<UIGrid>().repositionNow = true;
    }
}

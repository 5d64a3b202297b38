/*
 * Drives the friend screen. Load stores a callback, starts the friend data request once (guarded
 * by GameConfig.loadingFriend), wires and shows the tabs, and slides the panel in. Back slides the
 * panel out, hides the server loading indicator and runs the callback. Each tab index matches a
 * window holding a FriendFillController; Active shows that window, parks the others at x 1000 and
 * loads its list. Slots report through OnValueChange, which either refreshes the count label or
 * reloads the window at index 0 (friends), 1 (waiting), 2 (invite) or 3 (friendgree).
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class FriendController : MonoBehaviour
{
    public GameObject backButton;
    public UILabel lbSubTitle;
    public UILabel lbCount;

    public GameObject[] tabWindows;
    public GameObject[] tabs;

    /// <summary>
    /// Both of these start at 0, so the first Active(0) skips the window-switching branch; it only
    /// loads the list and refreshes the label, and the windows keep the state they had in the
    /// scene.
    /// </summary>
    private int initialIndex = 0;
    private int currentActive;

    /// <summary>
    /// Set only by Load; Back invokes it without a null check, so Load must run before the back
    /// button is used.
    /// </summary>
    private Action callback;

    void Start()
    {
        backButton.GetComponent<UIEventListener>().onClick += ButtonDelegate;
    }

    public void Load(Action action)
    {
        callback = action;
        // This class only ever sets the flag to true, so the request coroutine runs on the first
        // Load and is skipped on every later Load.
        if (!GameConfig.loadingFriend)
        {
            Debug.Log("LoadingFriend");
            GameConfig.loadingFriend = true;
            StartCoroutine(GetUsersFriends());
        }      

        // LoadTabs adds TabDelegate again on each call, so after repeated Loads a single tab click
        // runs Active more than once.
        LoadTabs();
        RefreshFriendCountLabel();

        iTween.MoveTo(gameObject, iTween.Hash("x", 0,
                                              "islocal", true,
                                              "time", 0.3f));
    }

    void ButtonDelegate(GameObject obj)
    {
        switch (obj.name)
        {
            case "BtnBack":
                Back();
                break;
        }
    }

    /// <summary>
    /// The slide-out and the callback happen together; the callback does not wait for the tween to
    /// finish.
    /// </summary>
    void Back()
    {
        iTween.MoveTo(gameObject, iTween.Hash("x", 640,
                                              "islocal", true,
                                              "time", 0.3f));

        ServerLoading.HideForce();
        callback();
    }

    /// <summary>
    /// On tab 0 the label reads "(count / max)", for example 12 loaded friends and a maximum of 30
    /// give "(12 / 30)". The count is 0 until that window has loaded data. On other tabs the label
    /// is hidden.
    /// </summary>
    void RefreshFriendCountLabel()
    {
        if (currentActive == 0)
        {
            lbCount.gameObject.SetActive(true);
            lbCount.text = "(" + tabWindows[0].GetComponent<FriendFillController>().GetFriendCount() + " / " + Player.GetPlayer().GetMaxFriend() + ")";
        }
        else
        {
            lbCount.gameObject.SetActive(false);
        }

        string subTitle = tabs[currentActive].GetComponentInChildren<UILabel>().text;
        // "\\n" is the two-character text backslash-n, not a newline, so only literal escape text
        // in the tab label is removed.
        lbSubTitle.text = subTitle.Replace("\\n", string.Empty);
        Debug.Log("subTitle2 : " + lbSubTitle.text);
    }

    /// <summary>
    /// The handler is subscribed before the 0.5 s wait, so no player event raised after the request
    /// is missed. The loading indicator shown here is hidden again on "loadgamerinfor" or by Back.
    /// </summary>
    IEnumerator GetUsersFriends()
    {
        Player.GetPlayer().OnValueChanged += OnValueChanged;
        yield return new WaitForSeconds(0.5f);

        Debug.Log("GetUsersFriends Start");
        ServerLoading.ShowForce();

        Player.GetPlayer().LoadRequests();
    }

    /// <summary>
    /// Public handler that each slot's OnValueChange event is bound to by FriendFillController;
    /// unknown type strings are ignored.
    /// </summary>
    public void OnValueChange(string type)
    {
        Debug.Log("FriendController OnValueChange type : " + type);

        switch (type)
        {
            case "refresh_count":
                RefreshFriendCountLabel();
                break;
            case "friendlist_reload":
                Reload(0);
                break;
            case "friendwating_reload":
                Reload(1);
                break;
            case "invite_reload":
                Reload(2);
                break;
            case "friendgree_reload":
                Reload(3);
                break;
        }
    }

    void OnValueChanged(string changeType, object value)
    {
        switch (changeType)
        {
            case  "loadgamerinfor":
                Debug.Log("loadgamerinfor");
                ServerLoading.HideForce();
                break;
            case "loadfriendcomplete":
                Debug.Log("loadfriendcomplete");
                break;
        }
    }

    void Reload(int index)
    {
        tabWindows[index].GetComponent<FriendFillController>().Reload();
    }


    void LoadTabs()
    {
        int tabCount = tabs.Length;
        for (int i = 0; i < tabCount; i++)
        {            
            tabs[i].GetComponent<TabButton>().SetIndex(i);
            tabs[i].GetComponent<UIEventListener>().onClick += TabDelegate;
        }

        InitTabState();

        Active(initialIndex);
    }

    /// <summary>
    /// The loop is fixed at four, so tabs must hold at least four entries even though LoadTabs uses
    /// tabs.Length.
    /// </summary>
    void InitTabState()
    {
        for (int i = 0; i < 4; i++)
        {
            if (i == initialIndex)
            {
                tabs[i].GetComponent<TabButton>().Active();
            }
            else
            {
                tabs[i].GetComponent<TabButton>().InActive();
            }
        }
    }

    /// <summary>
    /// Maps tab object names to indexes; a renamed tab object stops responding.
    /// </summary>
    void TabDelegate(GameObject obj)
    {
        switch (obj.name)
        {
            case "Tab1":
                Active(0);
                break;
            case "Tab2":
                Active(1);
                break;
            case "Tab3":
                Active(2);
                break;
            case "Tab4":
                Active(3);
                break;
        }
    }

    /// <summary>
    /// Windows are switched only when the index changes, but the list load and the label refresh
    /// run on every call, so tapping the current tab reloads its list. Inactive windows are also
    /// moved to x 1000, and the active one is moved back to x 0.
    /// </summary>
    void Active(int index)
    {

        if (currentActive != index)
        {
            currentActive = index;

            int tabWindowCount = tabWindows.Length;
            for (int i = 0; i < tabWindowCount; i++)
            {
                tabWindows[i].SetActive(i == index);

                if (i != index)
                {
                    Vector3 p = tabWindows[i].transform.localPosition;
                    tabWindows[i].transform.localPosition = new Vector3(1000, p.y, p.z);
                }
                else
                {
                    Vector3 p = tabWindows[i].transform.localPosition;
                    tabWindows[i].transform.localPosition = new Vector3(0, p.y, p.z);
                }

                if (i == index)
                {
                    tabs[i].GetComponent<TabButton>().Active();
                }
                else
                {
                    tabs[i].GetComponent<TabButton>().InActive();
                }
            }
        }
        tabWindows[index].GetComponent<FriendFillController>().Load();
        RefreshFriendCountLabel();
    }
}

/*
 * Builds a friend's town screen. It loads a social tree model chosen by the visited player's SP,
 * fills a scroll list with that player's unlocked regions, and lets the viewer click the tree to
 * plant a flower. CreateFriendVillage, ShowTown or ShowVillage must run first, because they set
 * the player that every later step reads. A click found by Update goes through AddFlowerPoint to
 * AddFlowerAt. That method places the flower under the scene's SocialTree/Tree node, reports its
 * local position to the server and credits the viewer with the reward SP.
 */
using UnityEngine;

public class FriendTown : MonoBehaviour
{
    public UIDraggablePanel draggablePanel;
    private SocialTreeData currentSocialTree;
    private UIScrollList scrollList;
    private Player player;

    private GameObject socialTree;
    private Vector3 treePositionOnInputField;
    /// <summary>
    /// Prefab ID passed with ResourceType.SOCIALTREE when a flower is planted.
    /// </summary>
    private string socialFlowerID = "Flower_2";

    /// <summary>
    /// The first AddFlowerAt clears this, and nothing in this class sets it back to true, so each
    /// instance plants at most one flower.
    /// </summary>
    private bool canAddFlower = true;

    /// <summary>
    /// Loads the localized prefab ("FriendTown_" plus the language code), attaches this component
    /// and calls ShowVillage at once. The tree and list are therefore built before Unity calls
    /// Start.
    /// </summary>
    public static GameObject CreateFriendVillage(Player player)
    {
        GameObject go = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.FRIEND, "FriendTown_" + L.GetLanguageCode());
        FriendTown ft = go.AddComponent<FriendTown>();
        ft.ShowVillage(player);
        return go;
    }

    // Use this for initialization
    void Start()
    {
        treePositionOnInputField = new Vector3(230, 285, 0);
    }

    /// <summary>
    /// Resolves the grade from SP and reuses an existing "SocialTree_&lt;grade&gt;" object if the
    /// scene has one. Otherwise it replaces the children of SocialTree/Tree with a fresh
    /// VILLAGETREE model. LoadTree does the same with the SOCIALTREE resource type.
    /// </summary>
    void LoadVillageTree()
    {
        Debug.Log("GP : " + player.GP);
        int grade = GetGradeBySp(player.SP);
        currentSocialTree = SocialTreeData.Get(grade);

        GameObject tmp = GameObject.Find("SocialTree_" + currentSocialTree.grade);
        socialTree = tmp;

        if (tmp == null)
        {
            //한 그로우에 한 트리만 있도록 함.
            GameObject Tree = GameObject.Find("SocialTree").transform.FindChild("Tree").gameObject;
            // Destroy is deferred to the end of the frame, so the old children still exist while
            // the new model is attached below.
            foreach (Transform t in Tree.transform)
            {
                GameObject.Destroy(t.gameObject);
            }

            GameObject prefab = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.VILLAGETREE, currentSocialTree.modelID);
            // This name must match the Find above, so a later call for the same grade reuses this
            // object instead of rebuilding it.
            prefab.name = "SocialTree_" + currentSocialTree.grade;
            prefab.transform.parent = Tree.transform;
            prefab.transform.localPosition = Vector3.zero;
            prefab.transform.localScale = new Vector3(1, 1, 1);
            // Update only reacts to colliders tagged SocialTree or SocialFruit, so a collider on
            // this root object counts as a click target.
            prefab.tag = "SocialTree";
            socialTree = prefab;
        }
        else
        {
            Debug.Log("Found SocialTree_" + currentSocialTree.grade);
        }
    }

    void LoadTree()
    {
        Debug.Log("GP : " + player.GP);
        int grade = GetGradeBySp(player.SP);
        currentSocialTree = SocialTreeData.Get(grade);

        GameObject tmp = GameObject.Find("SocialTree_" + currentSocialTree.grade);
        socialTree = tmp;

        if (tmp == null)
        {
            //한 그로우에 한 트리만 있도록 함.
            GameObject Tree = GameObject.Find("SocialTree").transform.FindChild("Tree").gameObject;
            foreach (Transform t in Tree.transform)
            {
                GameObject.Destroy(t.gameObject);
            }

            GameObject prefab = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.SOCIALTREE, currentSocialTree.modelID);
            prefab.name = "SocialTree_" + currentSocialTree.grade;
            prefab.transform.parent = Tree.transform;
            prefab.transform.localPosition = Vector3.zero;
            prefab.transform.localScale = new Vector3(1, 1, 1);
            prefab.tag = "SocialTree";
            socialTree = prefab;
        }
        else
        {
            Debug.Log("Found SocialTree_" + currentSocialTree.grade);
        }
    }


    void LoadTreeScrollList()
    {
        // Looked up by name on each call, so the scene must contain a QuestScrollList object
        // carrying a UIScrollList.
        scrollList = GameObject.Find("QuestScrollList").GetComponent<UIScrollList>();

        ClearScrollList();

        GameObject obj;
        foreach (string id in player.GetUnlockRegionIDs())
        {
            obj = PalaceListItem.CreateItem(id, 0.5f, draggablePanel);
            obj.name = id;
            scrollList.AddItem(obj);
        }
    }

    /// <summary>
    /// Removes from the last index down, so each removal leaves the lower indices still valid.
    /// </summary>
    void ClearScrollList()
    {
        for (int i = scrollList.Count - 1; i >= 0; i--)
            scrollList.RemoveItem(i, true);
    }

    /// <summary>
    /// Returns the first grade whose requirementSP is above sp, capped at 7. With requirements of
    /// 100 for grade 1 and 300 for grade 2, sp 50 gives 1 and sp 150 gives 2. An sp of 0 returns 1
    /// without reading the table.
    /// </summary>
    int GetGradeBySp(int sp)
    {
        int grade = 1;

        if (sp == 0)
            return 1;

        if (sp < SocialTreeData.Get(1).requirementSP)
        {
            grade = 1;
        }
        else if (sp < SocialTreeData.Get(2).requirementSP)
        {
            grade = 2;
        }
        else if (sp < SocialTreeData.Get(3).requirementSP)
        {
            grade = 3;
        }
        else if (sp < SocialTreeData.Get(4).requirementSP)
        {
            grade = 4;
        }
        else if (sp < SocialTreeData.Get(5).requirementSP)
        {
            grade = 5;
        }
        else if (sp < SocialTreeData.Get(6).requirementSP)
        {
            grade = 6;
        }
        else if (sp < SocialTreeData.Get(7).requirementSP)
        {
            grade = 7;
        }
        else
        {
            // SP at or above the grade 7 requirement also gives the top grade.
            grade = 7;
        }

        return grade;
    }

    /// <summary>
    /// Both entry points store the player before loading, because LoadTree and the list read
    /// this.player.
    /// </summary>
    public void ShowTown(Player player)
    {
        this.player = player;
        LoadTree();
        LoadTreeScrollList();
    }

    public void ShowVillage(Player player)
    {
        this.player = player;
        LoadVillageTree();
        LoadTreeScrollList();
    }

    /// <summary>
    /// Server callback for the VisitFriend call. The result is only logged, and the viewer's friend
    /// list is reloaded either way.
    /// </summary>
    public void OnAddFriend(bool result)
    {
        Debug.Log("AddFriendResult : " + result);
        Player.GetPlayer().LoadFriends();
    }

    void AddFlowerPoint(Vector3 place)
    {
        AddFlowerAt(place);
    }

    void AddFlowerAt(Vector3 place)
    {
        if (!canAddFlower)
            return;

        canAddFlower = false;

        GameObject flower = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.SOCIALTREE, socialFlowerID);
        // The world position is set before parenting. Unity keeps the world position when parent
        // is assigned, so the hit point survives the reparent.
        flower.transform.position = place;
        flower.transform.position = new Vector3(flower.transform.position.x, flower.transform.position.y, flower.transform.position.z - 0.5f);
        flower.transform.parent = GameObject.Find("SocialTree").transform.FindChild("Tree");
        flower.transform.localScale = new Vector3(1, 1, 1);
        // The server receives the position relative to Tree, so the stored spot does not depend on
        // where the tree sits in the world.
        Vector3 localPos = flower.transform.localPosition;
        Debug.Log("!!!!!" + localPos.y);
        NetworkManager.CallWithLoadingProgress<bool>(this.OnAddFriend, "FriendRelationService.VisitFriend", Player.GetPlayer().ID, this.player.ID, localPos.x, localPos.y, localPos.z);

        GameObject effect = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.EFFECT, "Flower");
        effect.transform.position = place;
        // Overwrites the line above, so the effect ends at the flower's position moved 2.5 units
        // down in z. That is 2 units beyond the flower's own offset.
        effect.transform.position = new Vector3(flower.transform.position.x, flower.transform.position.y, flower.transform.position.z - 2.5f);
        effect.transform.localScale = new Vector3(1, 1, 1);
        effect.transform.parent = GameObject.Find("SocialTree").transform.FindChild("Tree");

        Transform go = GameObject.Find("Quest Camera").transform.FindChild("UseEffect");
        if (go != null)
        {
            go.gameObject.SetActiveRecursively(true);
        }

        // The popup and SP credit happen right after the request is sent, without waiting for
        // OnAddFriend, so local SP rises whatever the server replies.
        GameData.ShowLinePopup(GameData.GetRewardSP() + " SP", 2);

        Player.GetPlayer().AddSP(GameData.GetRewardSP());
    }

    void SendDialog()
    {
        string fromUser = Player.GetPlayer().Name;
        string msg = string.Empty;
        MyJalsato.Request("Social Flower grows!", fromUser + "gives social flower to you", msg, player.Name);
    }

    void Update()
    {
        RaycastHit hit;
        Ray cameraRay = Camera.mainCamera.ScreenPointToRay(Input.mousePosition);
        // Fires once on left-button release, and only when the ray from the mouse position hits
        // some collider.
        if (Input.GetMouseButtonUp(0) && Physics.Raycast(cameraRay, out hit))
        {
            Debug.Log("Friend's Tree Click" + hit.collider.tag);
            Debug.Log(hit.point);
            if (hit.collider.tag == "SocialFruit" || hit.collider.tag == "SocialTree")
            {
                Vector3 treePositionOnScreen = Input.mousePosition - socialTree.transform.position - treePositionOnInputField;
                AddFlowerPoint(hit.point);

            }
        }
    }
}

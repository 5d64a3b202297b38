/*
 * Drives the friend village scene. It fetches the friend to visit from the server, shows their
 * name, level and unlocked regions, keeps the viewer's own SP label current, and lets a click on
 * the tree plant a single flower. Start subscribes to the viewer's value changes and OnDestroy
 * removes that handler. The friend Player exists only after OnCallPlayer has run. Flower planting
 * follows the same steps as FriendTown: local placement, a VisitFriend request with the flower's
 * local coordinates, then an immediate SP credit.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class FriendVillageController : MonoBehaviour {

	public MainTopController mainTopController;
	public UILabel playerName, playerLevel, playerSP;
	public UIDraggablePanel draggablePanel;
	public UIGrid scrollList;
	public GameObject btnBack;

	public GameObject friendVillageTitle;
	public GameObject movingTree;


	private SocialTreeData currentSocialTree;
	private Player player;

	private GameObject socialTree;
	private Vector3 treePositionOnInputField;
	private string socialFlowerID = "Flower_2";

	/// <summary>
	/// The first planted flower sets this false, and nothing here resets it, so each scene load
	/// allows one flower.
	/// </summary>
	private bool canAddFlower = true;

	// Use this for initialization
	void Start () {
		mainTopController.Load();
		Player.GetPlayer().OnValueChanged += OnValueChanged;
		
		btnBack.GetComponent<UIEventListener>().onClick += Back;
		playerSP.text = Player.GetPlayer().SP.ToString();
		
		// The friend's id comes from GameConfig.friendIDToVisit, which must be set before this
		// scene loads.
		long userId = GameConfig.friendIDToVisit;
		treePositionOnInputField = new Vector3(230, 285, 0);
		NetworkManager.CallWithLoadingProgress<Player>(this.OnCallPlayer, "VisitFriendService.findPlayer", userId);
		StartCoroutine(DelayLocale());
	}

	/// <summary>
	/// Assigns the localization key 0.3 seconds after Start, then calls Localize so the title text
	/// updates right away.
	/// </summary>
	private IEnumerator DelayLocale()
	{
		yield return new WaitForSeconds(0.3f);
		friendVillageTitle.GetComponent<UILocalize>().key = "LbFriendVillageTitle";
		friendVillageTitle.GetComponent<UILocalize>().Localize();
	}

	/// <summary>
	/// Network callback. Until it arrives, player is null, so the labels and list are filled only
	/// here.
	/// </summary>
	private void OnCallPlayer(Player friendPlayer)
	{
		player = friendPlayer;

		playerName.text = player.Name;
		playerLevel.text = player.LEVEL.ToString();
		ShowVillage(player);
	}

	/// <summary>
	/// This handler is attached to btnBack, but it still checks the name, so only an object named
	/// BtnBack returns to MainForNGUI.
	/// </summary>
	private void Back(GameObject obj) {
		if (obj.name.Equals("BtnBack"))
		{
			LoadingManager.LoadScene(LoadingManager.LoadType.UI, "MainForNGUI");
		}
		
	}

	/// <summary>
	/// Unlike FriendTown, this uses the scene object "Tree_1" whatever the grade; the grade only
	/// selects currentSocialTree.
	/// </summary>
	void LoadVillageTree()
	{
		Debug.Log("GP : " + player.GP);
		int grade = GetGradeBySp(player.SP);
		currentSocialTree = SocialTreeData.Get(grade);
		
		GameObject tmp =  GameObject.Find("Tree_1");
		socialTree = tmp;
	}


	void LoadTreeScrollList()
	{
		GameObject obj;
		foreach (string id in player.GetUnlockRegionIDs())
		{
			obj = PalaceListItem.CreateItem(id, 0.5f, draggablePanel);
			obj.name = id;
			
			// Each item is reparented under the grid with a reset local transform and the grid's
			// layer. Setting repositionNow afterwards lays them out on the grid's next update.
			obj.transform.parent = scrollList.gameObject.transform;
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localRotation = Quaternion.identity;
			obj.transform.localScale = Vector3.one;
			obj.layer = scrollList.gameObject.layer;
		}
		scrollList.repositionNow = true;
	}

	/// <summary>
	/// Uses the same threshold search as FriendTown but caps at grade 4, so any sp at or above the
	/// grade 3 requirement yields 4.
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
		else
		{
			grade = 4;
		}
		
		return grade;
	}

	public void ShowVillage(Player player)
	{
		this.player = player;
		LoadVillageTree();
		LoadTreeScrollList();
	}
	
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
		flower.transform.position = place;
		flower.transform.position = new Vector3(flower.transform.position.x, flower.transform.position.y, flower.transform.position.z - 0.5f);
		flower.transform.parent = GameObject.Find("SocialTree").transform.FindChild("Tree");
		flower.transform.localScale = new Vector3(1, 1, 1);
		Vector3 localPos = flower.transform.localPosition;
		
		NetworkManager.CallWithLoadingProgress<bool>(this.OnAddFriend, "FriendRelationService.VisitFriend", Player.GetPlayer().ID, this.player.ID, localPos.x, localPos.y, localPos.z);
		
		GameObject effect = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.EFFECT, "Flower");
		effect.transform.position = place;
		effect.transform.position = new Vector3(flower.transform.position.x, flower.transform.position.y, flower.transform.position.z - 2.5f);
		effect.transform.localScale = new Vector3(1, 1, 1);
		effect.transform.parent = GameObject.Find("SocialTree").transform.FindChild("Tree");
		
		Transform go = GameObject.Find("Quest Camera").transform.FindChild("UseEffect");
		if (go != null)
		{
			go.gameObject.SetActive(true);
		}
		
		GameData.ShowLinePopup(GameData.GetRewardSP() + " SP", 2);
		
		Player.GetPlayer().AddSP(GameData.GetRewardSP());
	}

	/// <summary>
	/// Only "sp" changes refresh the label, and the label shows the viewer's own SP, not the
	/// visited friend's.
	/// </summary>
	private void OnValueChanged(string type, object value)
	{
		if (type.Equals("sp"))
		{
			playerSP.text = Player.GetPlayer().SP.ToString();
		}
	}

	void OnDestroy()
	{		
		Player.GetPlayer().OnValueChanged -= OnValueChanged;
	}

	// Update is called once per frame
	void Update () {
		RaycastHit hit;
		Ray cameraRay = Camera.mainCamera.ScreenPointToRay(Input.mousePosition);

		if (Input.GetMouseButtonUp(0) && Physics.Raycast(cameraRay, out hit)) {
			Debug.Log("Friend's Tree Click" + hit.collider.tag);
			Debug.Log(hit.point);
			
			if (hit.collider.tag == "SocialFruit" || hit.collider.tag == "SocialTree") {
				AddFlowerPoint(hit.point);
			}
		}
	}

	void LateUpdate()
	{
		if( movingTree != null )
		{
			Vector3 pos = movingTree.transform.localPosition;
			// Bobs the tree vertically between -0.05 and 0.05 local units, one cycle every 2π
			// seconds (about 6.3 s). The x and z values are kept.
			pos.y = Mathf.Sin( Time.time ) / 20;
			movingTree.transform.localPosition = pos;
		}
	}
}

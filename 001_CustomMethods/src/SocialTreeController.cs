/*
 * Drives the social tree screen: Load stores the main controller, subscribes to player value
 * changes and loads the tree, and Show and Hide slide the bottom bar, SP bar and popup with
 * iTween. While visible and with no popup open, Update raycasts on each mouse-up and routes hits
 * by tag. A fruit below the max grade opens an upgrade popup whose sprites, description and
 * countdown are filled by coroutines; a fruit at max grade, or the popup's OK button, harvests it.
 * The SP label is refreshed after harvests and on "sp" value changes.
 */
using UnityEngine;
using System.Collections;

public class SocialTreeController : MonoBehaviour
{
	public GameObject bottom;
	public GameObject spBar;
	public GameObject popUp;
	public GameObject touchPoint;
	public UILabel lbRemain;
	public UILabel lbplayerSP;
	
	/// <summary>
	/// These arrays are filled once in Awake; GetComponentsInChildren without true skips inactive
	/// children.
	/// </summary>
	UIEventListener[] buttons;
	UISprite[] sprites;
	UILabel[] labels;
	
	RaycastHit hit;
	
	bool isVisible;
	bool isPopUp;

	/// <summary>
	/// Slot of the open popup, from 1 to 4; the OK button harvests this slot.
	/// </summary>
	int currentFruitslot;


	Main3DController mainController;

	void Awake()
	{
		sprites = gameObject.GetComponentsInChildren<UISprite>();
		labels = gameObject.GetComponentsInChildren<UILabel>();

		BindButtonWithDelegate();
	}

	public void Load(Main3DController mainController)
	{
		this.mainController = mainController;
				
		Player.GetPlayer().OnValueChanged += OnValueChanged;

		SocialTreeManager.SocialTree().LoadTree();


		Debug.Log("SocialTreeController Load");
	}

	void Update()
	{
		// Clicks on the scene are ignored while hidden or while the popup is open.
		if (!isVisible)
			return;

		if (isPopUp)
			return;

		Ray ray = Camera.mainCamera.ScreenPointToRay(Input.mousePosition);
		// Only the closest hit is checked against the tags, so a fruit behind another collider
		// cannot be picked.
		if(Input.GetMouseButtonUp(0) && Physics.Raycast(ray, out hit))
		{

			Debug.Log("fruit Clicked"+hit.collider.tag);

			if(hit.collider.tag == "SocialFruit")
			{
				SelectFruit(hit.collider.gameObject);
			}
			// The tag string must match the scene's tag spelling exactly.
			if(hit.collider.tag == "SocailFlower")
			{
				SelectSocailFlower(hit.collider.gameObject);
			}
		}

	}


	void BindButtonWithDelegate()
	{
		buttons = gameObject.GetComponentsInChildren<UIEventListener>();
		
		foreach (UIEventListener button in buttons)
		{
			// Every listener under this object routes to ButtonDelegate, which dispatches by the
			// clicked object's name; other names do nothing.
			button.onClick += ButtonDelegate;
		}
	}
	
	
	void ButtonDelegate(GameObject obj)
	{
		string objectName = obj.name;
		switch (objectName)
		{
		case "BtnBack" :
			SoundManager.PlayUISfx("1_1");
			Hide();
			break;
		case "BtnBackPopup" :
			SoundManager.PlayUISfx("1_1");
			HidePopUp();
			break;
		case "BtnOkPopup":
			SoundManager.PlayUISfx("7_4");
			HarvestFruit(currentFruitslot);		
			break;
		}
	}

	void SettingDefaultLabels()
	{
		if(lbplayerSP != null)
		{
			lbplayerSP.text = Player.GetPlayer().SP.ToString();
		}
	}

	IEnumerator SettingPopUpLabels(int slot)
	{
		// Waiting zero seconds defers the work to a later frame. Only labels named LbDescription
		// receive the grade-up message, then the countdown starts.
		yield return new WaitForSeconds(0.0f);

		string labelText = string.Empty;

		foreach (UILabel label in labels)
		{
			switch (label.name)
			{
			case "LbDescription":
				break;
			default:
				continue;
			}


			labelText =  SocialTreeManager.SocialTree().GetFruitGradeUpMessage(slot);
			label.text = labelText;
		}

		StartCoroutine(RemainTime(slot));
	}

	/// <summary>
	/// Loops until StopAllCoroutines in HidePopUp or Hide. Remaining seconds are max time minus
	/// elapsed, truncated and clamped at 0; 125.7 becomes 125 and shows as "2 : 5", since seconds
	/// are not zero-padded.
	/// </summary>
	IEnumerator RemainTime(int slot)
	{
		while(true)
		{
			yield return new WaitForSeconds(1f);
			float time = SocialTreeManager.SocialTree().GetTime(slot);


			float remainTime = SocialTreeManager.SocialTree().GetFruitMaxTime(slot) - time; 
			remainTime = (int)remainTime;
			if(remainTime < 0) remainTime = 0;

			int min = (int)remainTime /60;
			int second = (int)remainTime % 60;

			lbRemain.text = min.ToString() + " : "+second.ToString();
		}		
	}

	IEnumerator SettingSprites(int slot)
	{
		yield return null;
		// Player grades are indexed from 0 while slots start at 1, hence slot - 1.
		SocialFruitData data = SocialFruitData.Get(Player.GetPlayer().GetGradeOfSocialFruit(slot - 1) );

		foreach (UISprite sprite in sprites)
		{
			// SpCurrentFruit gets the current thumbnail and continues; only SpNextFruit reaches
			// the next-grade code below.
			switch (sprite.name)
			{
			case "SpCurrentFruit":
				sprite.spriteName = data.GetThumbnailName();
				continue;
			case "SpNextFruit":
				break;
			default:
				continue;
			}

			int nextGrade = data.grade + 1;
			// Grade is capped at 7, so a grade-7 fruit shows itself as the next fruit.
			if( nextGrade > 7)
				nextGrade = 7;

			sprite.spriteName = SocialFruitData.Get(nextGrade).GetThumbnailName();
		}
	}


	public void Show()
	{
		isVisible = true;
		SettingDefaultLabels();

		iTween.MoveTo(bottom, iTween.Hash("x", 0, "isLocal", true, "time", 0.5f));
		iTween.MoveTo(spBar, iTween.Hash("x", 200, "isLocal", true, "time", 0.5f));
		// The popup keeps its position here; only the bottom bar (to x 0) and SP bar (to x 200)
		// slide in.
		touchPoint.SetActive(false);

	}

	void OnEndNpc(string text, object obj)
	{
		Player.GetPlayer().SetFTE("socialtreeblock", null, false);
	}

	public void ShowPopUp(int slot)
	{
		isPopUp = true;

		// Popup text is localized again before each showing.
		UILocalize[] localizes = popUp.GetComponentsInChildren<UILocalize>();

		foreach (UILocalize localize in localizes)
		{
			localize.Localize();
		}
		StartCoroutine(SettingSprites(slot));
		StartCoroutine(SettingPopUpLabels(slot));

		iTween.MoveTo(popUp, iTween.Hash("x", 0, "isLocal", true, "time", 0.5f));

	}

	public void HidePopUp()
	{
		isPopUp = false;

		// Stops the countdown and any pending sprite or label setup, along with every other
		// coroutine on this component.
		StopAllCoroutines();
		iTween.MoveTo(popUp, iTween.Hash("x", -640, "isLocal", true, "time", 0.5f));
	}


	public void Hide()
	{

		isVisible = false;
		isPopUp = false;
		StopAllCoroutines();
		touchPoint.SetActive(true);

		iTween.MoveTo(bottom, iTween.Hash("x", 800, "isLocal", true, "time", 0.5f));
		iTween.MoveTo(spBar, iTween.Hash("x", 800, "isLocal", true, "time", 0.5f));
		iTween.MoveTo(popUp, iTween.Hash("x", -640, "isLocal", true, "time", 0.5f));

		// mainController is set only in Load, so Hide needs Load to have run first.
		mainController.DeSelectMenu();
	}



	void SelectFruit(GameObject go)
	{
		int slot = 0;
		switch (go.transform.parent.name)
		{
		case "Slot_1" :
			slot = 1;
			break;
		case "Slot_2" :
			slot = 2;
			break;
		case "Slot_3" :
			slot = 3;
			break;
		case "Slot_4" :
			slot = 4;
			break;
		}

		// A grade of 0 ends the click with no sound or popup.
		if(Player.GetPlayer().GetGradeOfSocialFruit(slot - 1) == 0)
			return;
		
		// Below the tree's max grade the upgrade popup opens for this slot; at or above it the
		// fruit is harvested at once.
		if(Player.GetPlayer().GetGradeOfSocialFruit(slot - 1) < SocialTreeManager.SocialTree().GetFruitMaxGrade())
		{
			SoundManager.PlayUISfx("7_3");
			currentFruitslot = slot;
			ShowPopUp(currentFruitslot);


		}
		else
		{
			SoundManager.PlayUISfx("7_4");
			HarvestFruit(slot);
		}
		
	}

	void SelectSocailFlower(GameObject obj)
	{

		// The flower object's name must parse as a long; it is the server call's only argument.
		long index = long.Parse(obj.name);
		
		// On a true result, a Fruit effect is placed at the flower's screen position projected
		// through the EffectCamera at z -250, the reward SP is shown and added, and the flower is
		// destroyed.
		NetworkManager.CallWithLoadingProgress<bool>((tf)=>{
			if(tf)
			{
				GameObject effect = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.EFFECT, "Fruit");
				Vector3 worldPos = Camera.mainCamera.WorldToScreenPoint(obj.transform.position);
				Vector3 newPos = GameObject.FindGameObjectWithTag("EffectCamera").camera.ScreenToWorldPoint(worldPos);
				effect.transform.position = new Vector3(newPos.x,newPos.y,-250);


				
				GameData.ShowLinePopup(GameData.GetRewardSP()+ " SP", 2f);				
				Destroy(obj);
				Player.GetPlayer().AddSP(GameData.GetRewardSP());
				OnCompleteHarvest();
			}
			
		},"FriendRelationService.TakeOffFlower",new object[]{index});
	}


	public void UpgradeFruit(int slot)
	{
		// Refreshes popup sprites only when the upgraded slot is the one whose popup was last
		// opened.
		if(currentFruitslot == slot)
		{
			StartCoroutine(SettingSprites(slot));
		}
		
	}

	void HarvestFruit(int slot)
	{
		Player.GetPlayer().SetFTE("socialtreeblock", null, false);

		Debug.Log("HarvestFruit");
		// The result arrives later through OnCompleteHarvest(bool); the popup closes now without
		// waiting for it.
		SocialTreeManager.SocialTree().HarvestFruit(slot, OnCompleteHarvest);

		if(isPopUp)
			HidePopUp();
	}

	void OnCompleteHarvest(bool result)
	{
		if(result)
		{
			OnCompleteHarvest();
		}
		else
		{
			Debug.Log("Oncompleteharvest false");
		}

	}

	void OnCompleteHarvest()
	{
		SettingDefaultLabels();
	}

	void OnValueChanged (string type, object value)
	{
		// Changes are ignored unless the loaded scene is MainForNGUI, and only "sp" refreshes the
		// label.
		if(Application.loadedLevelName != "MainForNGUI")
			return;


		switch (type)
		{
		case "sp":
			SettingDefaultLabels();
			break;
		}
	}

	void OnDestroy()
	{

	}

	

}

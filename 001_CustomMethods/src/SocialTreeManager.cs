/*
 * A lazily created singleton that keeps the player's social tree and fruit slots in step with the
 * scene and the server. LoadTree picks tree data from accumulated SP, tops the player's fruit list
 * up to the tree's maximum, reports the added count to the server and redraws the slots under
 * Tree_1. An "sp" change while MainForNGUI is loaded reloads the tree and grades it up when
 * current SP meets the requirement. Public slot arguments are 1-based, while the player's fruit
 * lists are 0-based.
 */
using System;
using UnityEngine;

public class SocialTreeManager
{
	private static SocialTreeManager socialTreeManager;
	private SocialTreeController socialTreeController;
	private SocialTreeData currentSocialTree;

	public SocialTreeManager ()
	{
		// Subscribes on construction, so Player.GetPlayer() must already be usable when
		// SocialTree() is first called.
		Player.GetPlayer ().OnValueChanged += OnValueChanged;
	}

	public static SocialTreeManager SocialTree ()
	{
		if (socialTreeManager == null)
			socialTreeManager = new SocialTreeManager ();
		return socialTreeManager;
	}

	public void LoadTree ()
	{
		// Needs an object named SocialMain carrying a SocialTreeController in the loaded scene.
		socialTreeController = GameObject.Find ("SocialMain").GetComponent<SocialTreeController> ();
		int grade = GameData.GetSocialTreeGrade (Player.GetPlayer ().AccumulateSP);
		currentSocialTree = SocialTreeData.Get (grade);

		UpdateSocialFruit ();
	}

	public string GetSocialTreeName ()
	{
		return currentSocialTree.modelID;
	}

	private void OnValueChanged (string type, object value)
	{
		// Changes made while any other scene is loaded are ignored, and only the "sp" type
		// triggers work.
		if (Application.loadedLevelName != "MainForNGUI")
			return;
	
		switch (type) {
		case "sp":
			UpdateSocialTree ();
			break;
		}
	}

	private void ShowFruit ()
	{
		GameObject objSlot;
		// Fruit i goes in Slot_(i+1). Slots missing from the scene are skipped, and an existing
		// slot's children are cleared first so redraws don't stack models.
		for (int i = 0; i < Player.GetPlayer ().GetSocialFruitCount (); i++) {
			objSlot = null;
			if (GameObject.Find ("Tree_1").transform.FindChild ("Slot_" + (i + 1)) != null) {
				objSlot = GameObject.Find ("Tree_1").transform.FindChild ("Slot_" + (i + 1)).gameObject;
				foreach (Transform child in objSlot.transform) {
					UnityEngine.Object.Destroy (child.gameObject);
				}
				
				GameObject obj = ResourceManager.InstantiatePrefab (ResourceManager.ResourceType.SOCIALTREE, SocialFruitData.Get (Player.GetPlayer ().GetGradeOfSocialFruit (i)).modelID);
				SocialFruit fruit = obj.AddComponent<SocialFruit> ();
				fruit.Init (SocialFruitData.Get (Player.GetPlayer ().GetGradeOfSocialFruit (i)));
				obj.transform.parent = objSlot.transform;
				obj.transform.localPosition = Vector3.zero;
			}
		}
	}

	private void UpdateSocialTree ()
	{
		LoadTree ();
		// Current SP, not accumulated SP, is compared with the requirement of the grade LoadTree
		// chose.
		if (Player.GetPlayer ().SP >= currentSocialTree.requirementSP) {
			GradeUpSocialTree ();
		}
		UpdateSocialFruit ();
	}

	private void UpdateSocialFruit ()
	{
		Debug.Log ("UpdateSocialFruit");
		// The count is taken before the loop adds fruit. For example, a maximum of 5 with 3 fruit
		// adds 2 grade-0 fruit stamped with the current time. A negative count adds nothing and
		// sends no request.
		int appendNum = currentSocialTree.fruitMaxNumber - Player.GetPlayer ().GetSocialFruitCount ();
		for (int i = Player.GetPlayer ().GetSocialFruitCount (); i < currentSocialTree.fruitMaxNumber; i++) {
			Player.GetPlayer ().AddSocialFruit (new SocialFruitProperty (0, GalreviaTime.GetTime ()));
		}

		if (appendNum > 0) {
			// Only the count is sent. The local fruit were already added, and AddedSocialFruit
			// only logs the result.
			NetworkManager.CallWithLoadingProgress<bool> (AddedSocialFruit, "PlayerService.createSocialFruit", appendNum);
		}

		ShowFruit ();
	}

	private void AddedSocialFruit (bool success)
	{
		Debug.Log ("AddedSocialFruit : " + success);
	}


	private void GradeUpSocialTree ()
	{
		// Raises the grade by exactly one without rechecking SP.
		currentSocialTree = SocialTreeData.Get (currentSocialTree.grade + 1);
		UpdateSocialFruit ();
	}

	public float GetTime (int slot)
	{
		// Slot 1 reads list index 0.
		return Player.GetPlayer ().GetTimeSocialFruit (slot - 1);
	}

	public int GetFruitMaxTime (int slot)
	{
		return SocialFruitData.Get (Player.GetPlayer ().GetGradeOfSocialFruit (slot - 1)).maxTime;
	}

	public void GradeUpFruit (int slot)
	{
		// The target grade is the slot's stored grade, clamped to the tree's fruitMaxGrade.
		int grade = Player.GetPlayer ().GetGradeOfSocialFruit (slot - 1);
		if (grade >= currentSocialTree.fruitMaxGrade) {
			grade = currentSocialTree.fruitMaxGrade;
		}
		GameObject objSlot = GameObject.Find ("Tree_1").transform.FindChild ("Slot_" + slot).gameObject;
		int prefabGrade = 0;
		foreach (Transform child in objSlot.transform) {
			// A child named like X_2(Clone) splits into X, 2 and Clone), so spl[1] gives 2. A name
			// without '_' or '(' leaves prefabGrade unchanged.
			string[] spl = child.name.Split (new char[]{ '_', '(' });
			if (spl.Length > 1) {
				prefabGrade = int.Parse (spl [1]);
			}

			if (grade != prefabGrade) {
				UnityEngine.Object.Destroy (child.gameObject);
			}
		}

		// prefabGrade reflects the last child only. With an empty slot it stays 0, so a target
		// grade of 0 builds nothing.
		if (grade != prefabGrade) {
			Player.GetPlayer ().UpgradeGradeOfSocialFruit (slot - 1, grade);
			Debug.Log ("GradeUpFruit : " + grade);
			GameObject obj = ResourceManager.InstantiatePrefab (ResourceManager.ResourceType.SOCIALTREE, SocialFruitData.Get (grade).modelID);
			SocialFruit fruit = obj.AddComponent<SocialFruit> ();
			fruit.Init (SocialFruitData.Get (grade));
			obj.transform.parent = objSlot.transform;
			obj.transform.localPosition = Vector3.zero;

			socialTreeController.UpgradeFruit (slot);
		}
	}

	public void HarvestFruit (int slot, Action OnComplete)
	{
		// The slot's model is removed before the server call, so the slot stays empty if the
		// harvest fails.
		GameObject objSlot = GameObject.Find ("Tree_1").transform.FindChild ("Slot_" + slot).gameObject;
		foreach (Transform child in objSlot.transform) {
			UnityEngine.Object.Destroy (child.gameObject);
		}

		NetworkManager.CallWithLoadingProgress<bool> ((bool success) => {
			if (success) {
				// Gold is read from the fruit's grade before that grade is reset to 0 below.
				int rewardGold = SocialFruitData.Get (Player.GetPlayer ().GetGradeOfSocialFruit (slot - 1)).rewardGold;
				Player.GetPlayer ().AddGP (rewardGold);
				Player.GetPlayer ().UpgradeGradeOfSocialFruit (slot - 1, 0);
				Player.GetPlayer ().SetStartTimeSocialFruit (slot - 1, GalreviaTime.GetTime ());
				Debug.Log ("HarvestFruit time : " + Player.GetPlayer ().GetTimeSocialFruit (slot - 1));
				SocialFruitData fruitData = SocialFruitData.Get (Player.GetPlayer ().GetGradeOfSocialFruit (slot - 1));
				GameObject obj = ResourceManager.InstantiatePrefab (ResourceManager.ResourceType.SOCIALTREE, fruitData.modelID);
				SocialFruit fruit = obj.AddComponent<SocialFruit> ();
				fruit.Init (fruitData);
				obj.transform.parent = objSlot.transform;
				obj.transform.localPosition = Vector3.zero;


				// Create 2D Effect for getting fruit reward
				GameObject obj2D = ResourceManager.InstantiatePrefab (ResourceManager.ResourceType.EFFECT, "Fruit");
				// Projects the new fruit from main-camera screen space into EffectCamera world
				// space so the 2D effect appears over the fruit, then fixes z at -250.
				Vector3 objOverlayPosition = Camera.mainCamera.WorldToScreenPoint (obj.transform.position);
				Vector3 position = GameObject.FindGameObjectWithTag ("EffectCamera").camera.ScreenToWorldPoint (objOverlayPosition);
				obj2D.transform.position = new Vector3 (position.x, position.y, -250);

				GameData.ShowLinePopup (rewardGold + " Gold", 2f);
				// Runs only on success; a null OnComplete would throw here.
				OnComplete.Invoke ();
			}
		}, "PlayerService.harvestSocialFruit", slot - 1);
	}

	public string GetFruitGradeUpMessage (int slot)
	{
		SocialFruitData socialFruitData = SocialFruitData.Get (Player.GetPlayer ().GetGradeOfSocialFruit (slot - 1));
		string message = string.Empty;
		// A slot whose time has reached its grade's maxTime gets the fixed text; any other slot
		// gets the localized harvest prompt.
		if (Player.GetPlayer ().GetTimeSocialFruit (slot - 1) >= socialFruitData.maxTime) {
			message = "Are you ok?";
		} else {
			message = L.Popup ("socialtree", "harvest");
		}
		
		return message;
	}

	public string GetRequirementSP ()
	{
		// Re-derives the grade from accumulated SP on each call instead of reading
		// currentSocialTree.
		return GameData.GetSocialTreeData (GameData.GetSocialTreeGrade (Player.GetPlayer ().AccumulateSP)).requirementSP.ToString ();
	}

	public int GetFruitMaxGrade ()
	{
		return GameData.GetSocialTreeData (GameData.GetSocialTreeGrade (Player.GetPlayer ().AccumulateSP)).fruitMaxGrade;
	}


}

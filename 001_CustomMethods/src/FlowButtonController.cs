/*
 * Handles a click on a UI button by acting on the `portal` string set on the component. OnClick is
 * the only dispatcher: it compares `portal` against fixed keys in order, and the first match wins.
 * Most keys load a UI scene through LoadingManager. One key hides a ShipListController and one
 * opens a caution popup. The three gacha types are saved to PlayerPrefs before the "Gacha" scene
 * loads. A value that matches no key makes the click do nothing.
 */
using UnityEngine;

/// <summary>
/// Portal 타입에 따라서 
/// 화면 전환을 해 주는 General Class
/// </summary>


public class FlowButtonController : MonoBehaviour {
	/// <summary>
	/// Key that OnClick matches with case-sensitive string comparison; several different keys load
	/// the same "MainForNGUI" scene.
	/// </summary>
	public string portal;
	/// <summary>
	/// Parent for the caution popup; GachaCaution needs it set whenever portal is "_GachaCaution".
	/// </summary>
	public GameObject popupParentObject;

	public ShopController shopController;
	/// <summary>
	/// Read only by the "_GachaMainBack" and "_ShipListBack" branches; the latter needs a
	/// ShipListController component on it.
	/// </summary>
	public GameObject controller;
	
	public static int depth = 0;
	
	void FlipInventoryWindow(char mode) {
		if(mode == 'R') {
		}
	}
	
	void GoToMain(){
		LoadingManager.LoadScene(LoadingManager.LoadType.UI, "MainForNGUI");
	}
	
	void GoToFTMain(){
		LoadingManager.LoadScene(LoadingManager.LoadType.UI, "MainForNGUI");
		
	}
	void GoToMainScene(){
		LoadingManager.LoadScene(LoadingManager.LoadType.UI, "MainForNGUI");
	}
	
	void GoToGachaMain(){
		LoadingManager.LoadScene(LoadingManager.LoadType.UI, "GachaMainNew");
	}
	
	void GoToFriend(){
		LoadingManager.LoadScene(LoadingManager.LoadType.UI, "MainForNGUI");
	}
	
	void GoToShipListing(){
		
	}
	
	/// <summary>
	/// Loads any scene name with the UI load type; used by the gacha-type branch.
	/// </summary>
	void JumpTo(string sceneName){
		LoadingManager.LoadScene(LoadingManager.LoadType.UI, sceneName);
	}

	void SelectItem() {
	}
	
	void NotSelectItem() {
	}
	
	void Nothing() {
	}
	
	/// <summary>
	/// Registered as the popup's OK handler; finds the popup by the name GachaCaution gave it and
	/// destroys it after 0.3 seconds, doing nothing if it is already gone.
	/// </summary>
	void CloseGachaCaution() {
		Debug.Log ("CloseGachaCaution");
		GameObject gachaCaution = GameObject.Find ("GachaCautionPopup");
		
		if(gachaCaution != null) {
			Destroy(gachaCaution, 0.3f);
		}
	}
	
	/// <summary>
	/// Looks the popup up by name first, so repeated clicks open at most one copy under the name
	/// "GachaCautionPopup".
	/// </summary>
	void GachaCaution() {
		GameObject gachaCaution = GameObject.Find ("GachaCautionPopup");
		
		if(gachaCaution == null) {
			// The prefab name ends with the current language code, so each language loads its own
			// popup prefab.
			gachaCaution = (GameObject)ResourceManager.InstantiatePrefab(
				ResourceManager.ResourceType.POPUP, "OneButtonLongPopup_"+L.GetLanguageCode());
			gachaCaution.name = "GachaCautionPopup";
			// After reparenting, the scale is reset to 1 and the local position is set explicitly.
			gachaCaution.transform.parent = popupParentObject.transform;
			gachaCaution.transform.localScale = new Vector3(1, 1, 1);			
			gachaCaution.transform.localPosition = new Vector3(800, 0, -50);
			
			gachaCaution.GetComponent<OneButtonPopup>().Show(L.T("msg.gacha.warning.desc"));
			// The OK callback is attached only when the popup is created, so it holds exactly one
			// CloseGachaCaution subscription.
			gachaCaution.GetComponent<OneButtonPopup>().OKFunction += CloseGachaCaution;
		}
		
	}
	
	void OnClick(){
		if(portal.Equals("_Back")){
			GoToMain();
		}else if(portal.Equals("_GachaMainBack")){
			if(controller != null){
				
			}else{
				GoToMain();
			}
		}else if(portal.Equals("_ShipListBack")){
			controller.GetComponent<ShipListController>().Hide();
		}else if(portal.Equals("_FriendBack")){
			
		}else if(portal.Equals("_Main")){
			GoToMain();
		}else if(portal.Equals("_GachaMain")){
			GoToGachaMain();
		}else if(portal.Equals("_MainScene")){
			GoToMainScene();
		}else if(portal.Equals("_ItemSelected")) {
			this.SelectItem();	
		}else if(portal.Equals("_ItemNotSelected")) {
			NotSelectItem();
		}else if(portal.Equals("_FTMain")){
			GoToFTMain();
		}else if(portal.Equals("_Friend")){
			GoToFriend();	
		}else if(portal.Equals("_GachaShipListing")){
			GoToShipListing();
		}else if(portal.Equals("_GachaCaution")){
			GachaCaution();	
		}else if(portal == "SocialGacha" || portal == "NormalGacha" || portal == "CoinGacha"){
			PlayerPrefs.SetString("GachaType", portal);
			JumpTo("Gacha");
		}		
	}
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {		
	}
}

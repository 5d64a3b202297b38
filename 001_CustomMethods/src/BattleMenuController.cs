/*
 * Drives the in-battle pause menu and its two popups, inventory and stop-battle. Start subscribes
 * every click listener under the menu, the inventory's Close button and the stop popup's
 * NotifyPopup to one OnClick, which switches on the clicked object's name. Popups slide in to x=0
 * and out to one side with 0.2 s position tweens. SetMainController must be called before Back is
 * clicked, because that case resumes the battle through MainController.
 */
using UnityEngine;
using ICSharpCode.SharpZipLib.Zip;


public class BattleMenuController : MonoBehaviour
{
	BattleT9Controller MainController;
	public GameObject InvenPopup;
	public GameObject MenuPopup;
	public GameObject StopPopup;

	UIButton[] StopPopupButton;

	// Use this for initialization
	void Start ()
	{
		UIEventListener[] childs = MenuPopup.GetComponentsInChildren<UIEventListener>();
		foreach(UIEventListener controller in childs)
		{
			controller.onClick += OnClick;
		}
		UIEventListener Child = InvenPopup.transform.Find ("Close").GetComponent<UIEventListener>();
		Child.onClick += OnClick;

		GameObject StopPopupChild = StopPopup.transform.Find ("NotifyPopup").gameObject;
		if(StopPopupChild)
		{
			childs = StopPopupChild.GetComponentsInChildren<UIEventListener>();
			foreach(UIEventListener controller in childs)
			{
				controller.onClick += OnClick;
			}
		}
		// These buttons are cached so the YES case can disable them all.
		StopPopupButton = StopPopup.GetComponentsInChildren<UIButton>();
	}

	public void SetMainController(BattleT9Controller controller)
	{
		MainController = controller;
	}
	
	// Update is called once per frame
	void Update ()
	{	
	}

	void OnClick(GameObject go)
	{
		SoundManager.PlayUISfx("1_1");
		switch(go.name)
		{
		// Back hides the menu, turns the main battle UI back on and unpauses.
		case "Back":
			ShowMenuPopup(false);
			MainController.EnableMainUI(true);
			MainController.SetPause(false);
			break;
		case "ExitBattle":
			ShowMenuPopup(false);
			ShowStopPopup(true);
			break;
		case "Inven":
			ShowMenuPopup(false);
			ShowInvenPopup(true);
			break;
		case "Close":
			ShowInvenPopup(false);
			ShowMenuPopup(true);
			break;
		case "NO":
			ShowMenuPopup(true);
			ShowStopPopup(false);
			break;
		case "YES":
			// The stop buttons are disabled before Finish so a second tap cannot start another
			// finish while one is pending. The callback loads the WorldMap scene.
			foreach(UIButton button in StopPopupButton)
			{
				button.isEnabled = false;
			}
			Player.GetPlayer().currentBattle.Finish(false , delegate()
			{
				LoadingManager.LoadScene( LoadingManager.LoadType.UI , "WorldMap");
			});
		      break;
		default:
			break;
		}
	}

	private void ShowStopPopup( bool bflag )
	{
		if(bflag)
		{
			// The stop popup embeds an inventory that is rebuilt each time the popup opens.
			BattleInventory battleInventory = StopPopup.transform.Find ("Inventory").GetComponent<BattleInventory>();
			if(battleInventory)
			{
				battleInventory.Show();	
			}
			TweenPosition tween = TweenPosition.Begin(StopPopup, 0.2f, new Vector3(0.0f, 0.0f, -30.0f));	
			tween.method = UITweener.Method.EaseIn;
		}
		else
		{
			// Hidden popups sit at x=670, off to the right. The menu hides at x=-670 instead, to
			// the left.
			TweenPosition tween = TweenPosition.Begin(StopPopup, 0.2f, new Vector3(670.0f, 0.0f, -30.0f));	
			tween.method = UITweener.Method.EaseOut;
		}
	}

	private void ShowInvenPopup(bool bflag)
	{
		if(bflag)
		{
			BattleInventory battleInventory = InvenPopup.GetComponent<BattleInventory>();
			if(battleInventory)
			{
				battleInventory.Show();	
			}
			TweenPosition tween = TweenPosition.Begin(InvenPopup, 0.2f, new Vector3(0.0f, 0.0f, -30.0f));	
			tween.method = UITweener.Method.EaseIn;
		}
		else
		{
			TweenPosition tween = TweenPosition.Begin(InvenPopup, 0.2f, new Vector3(670.0f, 0.0f, -30.0f));	
			tween.method = UITweener.Method.EaseOut;
		}
	}
	
	public void ShowMenuPopup(bool bflag)
	{
		if(bflag)
		{
			TweenPosition tween = TweenPosition.Begin(MenuPopup, 0.2f, new Vector3(0, 60.0f, -10.0f));	
			tween.method = UITweener.Method.EaseIn;
		}
		else
		{
			TweenPosition tween = TweenPosition.Begin(MenuPopup, 0.2f, new Vector3(-670.0f, 60.0f, -10.0f));	
			tween.method = UITweener.Method.EaseOut;
		}
	}
}

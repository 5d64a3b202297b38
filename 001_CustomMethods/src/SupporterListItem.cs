/*
 * Drives one row of the supporter list. Init stores the controller, index and supporter, locks a
 * friend whose sweepTime is less than a day old, then fills in sprites and labels. Update counts a
 * locked friend down to unlock and shows the hours and minutes left. State changes only swap the
 * overlay sprite, and OnEnable asks the controller to restore the stored state. Two static helpers
 * instantiate the NPC or friend row prefab under a parent.
 */
using UnityEngine;

public class SupporterListItem : MonoBehaviour 
{
	/// <summary>
	/// Both are counts of seconds, matching how CountDown splits the timer into hours and minutes.
	/// </summary>
	int day = 60 * 60 * 24;

	int hour = 60 * 60;

	public enum State
	{
		Normal = 0,
		Selected,
		Lock
	}

	public UISprite spPortrait;

	public UISprite spState;

	private UILabel lbTime;

	private SupporterController supporterController;

	private State currentState;

	private Supporter supporter;

	public int index = 0;

	/// <summary>
	/// False only for a friend still inside the one-day wait. It blocks selection and drives the
	/// countdown.
	/// </summary>
	private bool enable = true;

	public void Init(SupporterController controller, int index, Supporter supporter)
	{
		this.index = index;
		supporterController = controller;
		this.supporter = supporter;
		if(supporter.type.Equals("Friend"))
		{
			Debug.Log("supporter.freindInfo.sweepTime " + supporter.freindInfo.sweepTime);
			// A zero sweepTime, or one more than a day old, leaves the friend usable. NPC rows
			// keep the default true.
			if(supporter.freindInfo.sweepTime == 0)
			{
				enable = true;
			}
			else if(GalreviaTime.GetTime() - supporter.freindInfo.sweepTime > day)
			{
				enable = true;
			}
			else
			{
				enable = false;
				SetLockState();
			}
		}
		SettingSprite();
		SettingLabels();
		// This resets even a locked friend to Normal. The next Update's CountDown sees enable is
		// false and sets Lock again.
		SetNormalState();
	}

	void Update() 
	{
		CountDown();
	}

	void CountDown ()
	{
		if ( !enable ) {
			long timer = GalreviaTime.GetTime() - supporter.freindInfo.sweepTime;
			if ( timer > day ) {
				enable = true;
				lbTime.gameObject.SetActive ( false );
				SetNormalState ();
				return;
			}

			// Seconds left until unlock. For example, 5000 s elapsed leaves 81400, shown as "22 :
			// 36".
			timer = day - timer;
			
			// The local hour hides the field, so the divisor must be written this.hour.
			int hour = (int) timer / this.hour;
			int minute = ( int )( timer / 60 ) % 60;

			lbTime.text = hour.ToString () + " : " + minute.ToString ();

			if(currentState != State.Lock)
			{
				SetLockState ();
			}
		}
	}

	public void SetNormalState()
	{
		currentState = State.Normal;
		UpdateState();
	}

	public void SetSelectedState()
	{
		// Locked friends cannot be selected; the call is ignored.
		if(!enable)
		{
			return;
		}
		currentState = State.Selected;
		UpdateState();
	}

	public void SetLockState()
	{
		currentState = State.Lock;
		UpdateState();
	}

	public State GetState()
	{
		return currentState;
	}

	private void UpdateState()
	{
		switch(currentState)
		{
		case State.Normal:
			spState.gameObject.SetActive(false);
			break;
		case State.Selected:
			spState.gameObject.SetActive(true);
			spState.spriteName = "symbol_check_001";
			break;
		case State.Lock:
			spState.gameObject.SetActive(true);
			spState.spriteName = "symbol_itemlock";
			break;
		}
		spState.MakePixelPerfect();
	}

	private void SettingSprite()
	{
		if(supporter.type.Equals("Friend"))
		{
			spPortrait.spriteName = supporter.freindInfo.shipProperty.GetIconName();
			UISprite rank = transform.Find("Portrait/Rank").GetComponent<UISprite>();
			if(rank)
			{
				rank.spriteName = supporter.freindInfo.shipProperty.GetRankSpriteName();
			}
		}
		else
		{
			UISprite type = transform.Find ("Cost/Type").GetComponent<UISprite> ();
			if(type)
			{
				if(supporter.type.Equals("Coin"))
				{
					type.spriteName = "symbol_galreviastar";
				}
				else
				{
					type.spriteName = "symbol_gold";
				}
			}
			spPortrait.spriteName = supporter.id;
		}
	}

	private void SettingLabels()
	{
		UILabel[] labels = gameObject.GetComponentsInChildren<UILabel>();
		foreach(UILabel label in labels)
		{
			switch(label.name)
			{
			// For friends, the Cost label shows the friend's level instead of a price.
			case "Cost":
				if(supporter.type.Equals("Friend"))
				{
					label.text = supporter.freindInfo.level.ToString();
				}
				else
				{
					label.text = supporter.cost.ToString();
				}
				break;
			case "ShipLevel":
				if(supporter.type.Equals("Friend"))
				{
					label.text = supporter.freindInfo.shipProperty.Level.ToString();
				}
				break;
			case "Name":
				if(supporter.type.Equals("Friend"))
				{
					label.text = supporter.freindInfo.name.ToString();
				}
				else
				{
					label.text = supporter.name;
				}
				break;
			case "Time":
				lbTime = label;
				// The time label is visible only while the friend is locked.
				lbTime.gameObject.SetActive( !enable );
				break;
			}
		}
	}

	private void OnEnable()
	{
		// Reapplies the controller's stored state, which OnDisable hid.
		if(supporterController != null)
		{
			supporterController.EnalbleItem(index);
		}
	}

	private void OnDisable()
	{
		spState.gameObject.SetActive(false);
	}

	/// <summary>
	/// Returns null if parent is null or the prefab fails to load. Otherwise the row is named after
	/// the supporter id and placed at local origin with unit scale under parent.
	/// </summary>
	public static GameObject CreateNPCSupporter( GameObject parent, string name ) 
	{
		if ( parent == null )
			return null;
		
		Object objIns = Resources.Load( "Prefabs/Worldmap/NPCSupporter" );
		if ( objIns ) {
			GameObject obj = Instantiate( objIns ) as GameObject;
			if ( obj ) {
				obj.name = name;
				obj.transform.parent = parent.transform;
				obj.transform.localPosition = Vector3.zero;
				obj.transform.localScale = Vector3.one;
				return obj;
			}
		}
		return null;
	}

	/// <summary>
	/// Same as CreateNPCSupporter, but loads the friend row prefab.
	/// </summary>
	public static GameObject CreateFriendSupporter( GameObject parent, string name ) 
	{
		if ( parent == null )
			return null;
		
		Object objIns = Resources.Load( "Prefabs/Worldmap/FriendSupporter" );
		if ( objIns ) {
			GameObject obj = Instantiate( objIns ) as GameObject;
			if ( obj ) {
				obj.name = name;
				obj.transform.parent = parent.transform;
				obj.transform.localPosition = Vector3.zero;
				obj.transform.localScale = Vector3.one;
				return obj;
			}
		}
		return null;
	}
}

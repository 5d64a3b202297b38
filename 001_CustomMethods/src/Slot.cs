using UnityEngine;

/**
 * Bag와 Slot의 추상 Class
 */
public abstract class Slot : MonoBehaviour
{
	public UISprite icon;
	public UILabel label;
	public ItemProperty mItem;
	public int place;
	
	//드래그 중인 아이템
	public static ItemProperty mDraggedItem;
	//드래그 중인 아이템의 슬롯 번호
	public static int mDraggedPlace;
	
	protected virtual void Select ()
	{
		
	}
	
	//시작
	public virtual void Start ()
	{
		
	}
	/// <summary>
	/// 아이템 정보Update
	/// </summary>
	public virtual void UpdateInfo ()
	{
		
	}
	//드래그 처리
	public abstract void OnDrag (Vector2 delta);
	
	//드랍 처리
	public abstract void OnDrop (GameObject go);
	
	//클릭 처리
	public abstract void OnClick ();
	
	/// <summary>
	/// 마우스 포인터 정보Update
	/// </summary>
	public virtual void UpdateCursor ()
	{
		// Only an empty drag clears the cursor.
		if (mDraggedItem != null){
		} else {
			//dragItem이 null이면 UICursor를Clear한다
			UICursor.Clear ();
		}
	}
	
	//갱신
	public abstract void Update ();
}

/*
 * Drives a banner effect made of a top and a bottom tag, a middle tag and a glow. Awake records
 * where the two tags start in the design and resets everything, which also moves the object out of
 * view. Play brings it into view and slides both tags to x 0. When the bottom tag's slide ends,
 * OnCompleteTween fades in the middle tag and the glow. Unless Play was told otherwise, it then
 * starts a one-second wait that ends in Reset. The static Create methods load different prefabs
 * that share this component.
 */
using UnityEngine;
using System.Collections;

public class ChangeBattleMode : MonoBehaviour 
{
	private Vector3 showPosition = new Vector3(0, 0, -200); // 드로잉 위치
	/// <summary>
	/// The object is never disabled: hiding moves it 1000 units up, and showing brings it back.
	/// </summary>
	private Vector3 hidePosition = new Vector3(0, 1000, -200); // 숨김 위치	
	private Vector3 topTagInitPos; // design 초기 위치
	private Vector3 bottomTagInitPos; // design 초기 위치	
	private bool bResetSelf = true; // Reset을 스스로 할 것인가

	// 상단 태그
	public UISprite topTag;
	// 중간 태그
	public UISprite midTag;
	// 하단 태그
	public UISprite bottomTag;
	// 후면 효과
	public UISprite Glow;
	
	void Awake()
	{
		// These positions must be read before Reset, which writes them back to the tags.
		topTagInitPos = topTag.transform.localPosition;
		bottomTagInitPos = bottomTag.transform.localPosition;
		
		Reset ();
	}
	
	public void Reset()
	{
		if (topTag)
		{
			topTag.transform.localPosition = topTagInitPos;
		}

		if (bottomTag)
		{
			bottomTag.transform.localPosition = bottomTagInitPos;
		}

		if (midTag)
		{
			midTag.alpha = 0;
		}
		
		if (Glow)
		{
			Glow.alpha = 0;	
		}

		Show (false);
	}
	
	public void Play(bool bresetself = true)
	{
		Show (true);

		if (topTag)
		{
			// Both tags slide over the same 0.4 seconds, but only the bottom tag's tween reports
			// completion, so a missing bottom tag means the fade and the self-reset never happen.
			iTween.MoveTo(topTag.gameObject, iTween.Hash ("x", 0.0f, "isLocal", true, "time", 0.4f));
		}

		if (bottomTag)
		{
			iTween.MoveTo(bottomTag.gameObject, iTween.Hash("x", 0.0f, "isLocal", true, "time", 0.4f, "oncompletetarget", gameObject, "oncomplete","OnCompleteTween"));
		}

		// Reset 자기스스로 할지 결정
		bResetSelf = bresetself;
	}
	
	private void Show(bool tf)
	{
		if (tf == true)
		{
			transform.localPosition = showPosition;
		}
		else
		{
			transform.localPosition = hidePosition;
		}
	}
	
	private void OnCompleteTween()
	{
		if (midTag)
		{
			TweenAlpha.Begin (midTag.gameObject, 0, 1.0f);			
		}
		
		if (Glow)
		{
			TweenAlpha.Begin (Glow.gameObject, 0, 1.0f);			
			TweenAlpha.Begin (Glow.gameObject, 1.0f, 0).method = UITweener.Method.EaseOut;			
		}

		// Reset을 자기 스스로 해야하는 경우 코루틴 가동
		if (bResetSelf)
		{
			StartCoroutine (ResetCoroutine ());
		}
	}

	private IEnumerator ResetCoroutine()
	{
		// 몇초 기다림...
		yield return new WaitForSeconds(1.0f);

		Reset ();
	}

	// Prefab 불러오기
	public static ChangeBattleMode CreateAttackMode(GameObject parent)
	{
		var Prefab = LoadPrefab("Prefabs/Battle/AttackMode", parent);
		return Prefab;
	}
	
	public static ChangeBattleMode CreateDefenceMode(GameObject parent)
	{
		var Prefab = LoadPrefab("Prefabs/Battle/DefenceMode", parent);
		return Prefab;
	}

	public static ChangeBattleMode CreateStageClear(GameObject parent)
	{
		var Prefab = LoadPrefab("Prefabs/Battle/StageClear", parent);
		return Prefab;
	}

	public static ChangeBattleMode CreateLevelUp(GameObject parent)
	{
		var Prefab = LoadPrefab("Prefabs/Battle/LevelUp", parent);
		return Prefab;
	}

	private static ChangeBattleMode LoadPrefab(string name, GameObject parent)
	{
		var prefab = Resources.Load (name);
		if (prefab)
		{
			var instance = Object.Instantiate (prefab) as GameObject;
			if (instance)
			{
				// The prefab's own local position is reapplied after reparenting, while its scale
				// is forced to one.
				var pos = instance.transform.localPosition;
				
				instance.transform.parent = parent.transform;
				instance.transform.localPosition = pos;
				instance.transform.localScale = Vector3.one;
				
				ChangeBattleMode tag = instance.GetComponent<ChangeBattleMode>();
				if (tag)
				{
					return tag;
				}
			}
		}

		// Returns null if the prefab is not found, cannot be instantiated as a GameObject or has
		// no ChangeBattleMode on it.
		return null;
	}
}

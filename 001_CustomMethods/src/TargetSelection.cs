/*
 * A marker that stays under a target at y 0.1 and animates its scale. SetTarget stores the target
 * and scale, then Enalbed(true) activates the object and starts a 0.2 second grow from zero.
 * Enalbed(false) starts a matching shrink, after which Update deactivates the object. LateUpdate
 * starts the shrink once the target is gone.
 */
using UnityEngine;

public class TargetSelection : MonoBehaviour {
	
	float sizingTime;
	bool upsizing;
	
	float count;
	
	GameObject target;
	Vector3 scale;
	
	Vector3 tmpPos;
	
	public static TargetSelection Create()
	{
		GameObject go = ResourceManager.InstantiatePrefab(
            ResourceManager.ResourceType.BATTLE_ENV,
			"TargetSelection");
		
		return go.AddComponent<TargetSelection>();
	}
	
	public void SetTarget(GameObject target , Vector3 scale)
	{
		this.scale = scale;
		this.target = target;
		Enalbed(true);
	}
	
	public void Enalbed(bool tf)
	{
		if(tf)
		{
			gameObject.SetActive(tf);
			sizingTime = 0.2f;
			count = 0.0f;
			upsizing = true;
			transform.localScale = Vector3.zero;
		}
		else
		{
			// Skips the restart when a shrink is already running, so the per-frame call from
			// LateUpdate does not keep resetting it.
			if(upsizing != tf)
			{
				sizingTime = 0.2f;
				count = 0.0f;
				upsizing = false;
			}
		}
	}
	void LateUpdate () {
		if(target)
		{
			tmpPos = target.transform.position;
			tmpPos.y = 0.1f;
			gameObject.transform.position = tmpPos;
		}
		else{
			Enalbed(false);
		}
	}
	
	void Awake()
	{
		gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
		gameObject.SetActive(false);
	}

	void Update () 
	{
		if(sizingTime > 0)
		{
			count += Time.deltaTime;
			if(upsizing)
				transform.localScale = Vector3.Lerp(Vector3.zero, scale, count/sizingTime);
			else
				transform.localScale = Vector3.Lerp(scale, Vector3.zero, count/sizingTime);
			
			if(count >= sizingTime){
				count = sizingTime = 0;
				if(!upsizing) gameObject.SetActive(false);
			}
		}
	}
}

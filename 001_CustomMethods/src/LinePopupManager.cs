/*
 * Shows stacked line popups that remove themselves, through static calls that create one hidden
 * manager object on first use. Each popup adds one entry to each of three queues in the same order
 * (object, creation time, lifetime), so the fronts of all three describe the oldest popup. Update
 * removes that front popup once its lifetime has passed. Otherwise it slides every live popup
 * toward a row position, with the newest at y 0 and older ones stacked above it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class LinePopupManager : MonoBehaviour {

	private static LinePopupManager instance = null;

	private Queue<GameObject> popups = new Queue<GameObject>();
	private Queue<float> popupGenerateTimes = new Queue<float>();
	private Queue<float> popupLifeTimes = new Queue<float>();

	private float ySpace = 150f;
	private float popupLifeTime = 2f;
	/// <summary>
	/// Time of the most recent add; Update uses the seconds since then as its lerp factor.
	/// </summary>
	private float time;

	/// <summary>
	/// Creates the manager lazily; when an object tagged UICamera exists the manager is parented
	/// under it, so popups are placed relative to it; otherwise it stays at the scene root.
	/// </summary>
	private static LinePopupManager Instance {
		get {
			if (instance == null) {
				instance = (new GameObject("LinePopupManager")).AddComponent<LinePopupManager>();
				
				GameObject uiCamera = GameObject.FindWithTag("UICamera");
				if(uiCamera != null)
				{
					instance.transform.parent = uiCamera.transform;
					instance.transform.localPosition = new Vector3(0, 0, -200);
					instance.transform.localScale = new Vector3(1, 1, 1);
				}
			}
			return instance;
		}
	}

	public static void ShowLinePopup(string text, float lifetime = 2) {
		Instance.AddPopup(text, string.Empty, lifetime);
	}

	public static void ShowLinePopup(string text, string iconID, float lifetime = 2) {
		Instance.AddPopup(text, iconID, lifetime);
	}

	public static void ShowShopLinePopup(string text, string iconID, float lifetime = 2) {
		Instance.AddShopPopup(text, iconID,lifetime);
	}

	private void AddPopup(string text, string iconID, float lifetime) {
		OnCompleteAddPopup(text, iconID, lifetime);
	}
	
	private void AddShopPopup(string text, string iconID, float lifetime) {
		time = Time.time;
		popupGenerateTimes.Enqueue(Time.time);
		popupLifeTimes.Enqueue(lifetime);
		
		CreatePopupWithIcon(text, iconID, "LinePopupShop");
	}
	
	private void CreatePopup(string text) {
		GameObject panelLinePopup = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.POPUP, "LinePopupSimpleNoIcon");
		panelLinePopup.transform.parent = gameObject.transform;
		panelLinePopup.transform.localPosition = new Vector3(0, 0, 0);
		panelLinePopup.transform.localScale = new Vector3(1, 1, 1);
		panelLinePopup.GetComponentInChildren<LinePopup>().text = text;
		popups.Enqueue(panelLinePopup);
	}
	
	private void CreatePopupWithIcon(string text, string iconID, string prefabName = "LinePopupSimple") {
		GameObject panelLinePopup = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.POPUP, prefabName);
		panelLinePopup.transform.parent = gameObject.transform;
		panelLinePopup.transform.localPosition = new Vector3(0, 0, 0);
		panelLinePopup.transform.localScale = new Vector3(1, 1, 1);
		panelLinePopup.GetComponentInChildren<LinePopup>().text = text;
		panelLinePopup.GetComponentInChildren<LinePopup>().icon.spriteName = iconID;
		popups.Enqueue(panelLinePopup);
	}
	
	private void OnCompleteAddPopup(string text, string iconID, float lifetime) {
		time = Time.time;
		popupGenerateTimes.Enqueue(Time.time);
		popupLifeTimes.Enqueue(lifetime);
		// An empty iconID picks the prefab without an icon; iconID must not be null, since Equals
		// is called on it.
		if(iconID.Equals(string.Empty))
		{
			CreatePopup(text);
		}
		else
		{
			CreatePopupWithIcon(text, iconID, "LinePopupSimple");
		}
	}

	void Update() {
		if(popupGenerateTimes.Count > 0) {
			// Only the oldest entry is checked and at most one popup is removed per frame, so a
			// newer popup with a shorter lifetime waits until those ahead of it expire.
			if(Time.time - popupGenerateTimes.Peek() > popupLifeTimes.Peek()) {
				GameObject popup = popups.Dequeue();
				Destroy(popup);
				popupGenerateTimes.Dequeue();
				popupLifeTimes.Dequeue();
			}
			else {
				if(popupGenerateTimes.Count > 1) {
					float percent = Time.time - time;
					int index = 0;
					foreach(GameObject popup in popups) {
						Vector3 target = popup.transform.localPosition;
						// Mathf.Lerp clamps its factor to 0..1, so the rows settle one second
						// after the last add. With three popups the oldest heads for y 300, the
						// next for 150 and the newest for 0.
						target.y = Mathf.Lerp(target.y, (popups.Count - 1 - index) * ySpace, percent);
						popup.transform.localPosition = target;
						index++;
					}
				}
			}
		}
	}

}

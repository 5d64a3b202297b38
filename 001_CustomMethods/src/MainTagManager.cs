/*
 * Lazily builds a single tag overlay from a prefab, parents it under the object tagged UICamera,
 * and exposes static Show, Hide and SetAction. Show activates the overlay and, after a 0.7 s wait,
 * pops in the five tags one by one: Palace, SocialTree, Shop, Gacha, then Mydock. Each pop is
 * started from the previous tag's iTween oncomplete callback. While the static show flag is set,
 * Update raycasts from the GUI camera under the mouse and, on a left-button press over a tag,
 * passes a fixed key string to the action given to SetAction. HideTag zeroes and deactivates all
 * five tags and clears the flag.
 */
using UnityEngine;
using System.Collections;
using System;

public class MainTagManager : MonoBehaviour
{
	private static MainTagManager instance = null;
	/// <summary>
	/// The first access instantiates the prefab, attaches it to the UI camera at local z -200 and
	/// runs Init, so any static call creates the overlay if needed. It requires a GameObject tagged
	/// UICamera that has a camera.
	/// </summary>
	private static MainTagManager Instance 
	{
		get
		{
			if ( instance == null)
			{
				instance = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.MAIN, "MainTagManager").GetComponent<MainTagManager>();
				instance.guiCamera = GameObject.FindGameObjectWithTag("UICamera").camera;
				instance.transform.parent = instance.guiCamera.gameObject.transform;
				instance.transform.localScale = new Vector3( 1f, 1f, 1f);
				instance.transform.localPosition = new Vector3( 0f, 0f, -200f);
				instance.Init();
			}
			return instance;
		}
	}
	
	
	public Camera guiCamera;
	public GameObject tagPalace;
	public GameObject tagMydock;
	public GameObject tagShop;
	public GameObject tagSocialTree;
	public GameObject tagGacha;
	
	/// <summary>
	/// springTime is the length of the 10% widening step; time is the length of the settle back to
	/// the stored scale, which starts after a springTime delay.
	/// </summary>
	float springTime = 0.1f;
	float time = 0.02f;
	
	/// <summary>
	/// These hold the prefab-authored scales, captured by Init before HideTag zeroes them; each pop
	/// tween returns its tag to one of them.
	/// </summary>
	private Vector3 scalePalace;
	private Vector3 scaleMydock;
	private Vector3 scaleShop;
	private Vector3 scaleSocialTree;
	private Vector3 scaleGacha;
	
	private Action<string> tagAction;
	
	/// <summary>
	/// Being static, the flag is shared, and ShowStart reads it again after its wait, so a hide
	/// that clears it during the wait stops the pop-in.
	/// </summary>
	public static bool show;
	private RaycastHit hit;
	
	/// <summary>
	/// Init must read the scales before calling HideTag, because HideTag overwrites every
	/// localScale with zero and the authored sizes would be lost.
	/// </summary>
	public void Init()
	{
		scalePalace = tagPalace.transform.localScale;
		scaleMydock = tagMydock.transform.localScale;
		scaleShop = tagShop.transform.localScale;
		scaleSocialTree = tagSocialTree.transform.localScale;
		scaleGacha = tagGacha.transform.localScale;
		
		HideTag();
	}
	
	public static void Show()
	{
		Instance.gameObject.SetActive(true);
		Instance.StartCoroutine(Instance.ShowStart());
	}
	
	public static void Hide()
	{
		Instance.StartCoroutine(Instance.StartHideTag());	
	}
	
	/// <summary>
	/// Set this before tags can be clicked, because Update invokes tagAction directly.
	/// </summary>
	public static void SetAction(Action<string> action)
	{
		Instance.tagAction = action;
	}
	
	void Update()
	{
		if(guiCamera == null)
		return;
		
		if(show == false)
		return;
		
		Ray ray = guiCamera.ScreenPointToRay(Input.mousePosition);
		
		// hit is the nearest collider under the cursor, and only the frame on which the left
		// button goes down counts as a click.
		if(Physics.Raycast(ray, out hit))
		{
			if(Input.GetMouseButtonDown(0))
			{
				// Collider object names map to action keys; TagMydock sends "MyDock", with a
				// capital D.
				switch(hit.collider.gameObject.name)
				{
					case "TagPalace":
						tagAction("Palace");
						Debug.Log ("TagPalace");
					break;
					case "TagSocialTree":
						tagAction("SocialTree");
						Debug.Log ("TagSocialTree");
					break;
					case "TagShop":
						tagAction("Shop");
						Debug.Log ("TagShop");
					break;
					case "TagGacha":
						tagAction("Gacha");
						Debug.Log ("TagGacha");
					break;
					case "TagMydock":
						tagAction("MyDock");
						Debug.Log ("TagMydock");
					break;
				}
			}
		}
	}
	
	IEnumerator ShowStart()
	{
		show = true;
		// If HideTag cleared show during these 0.7 s, the check below skips the whole pop-in
		// sequence.
		yield return new WaitForSeconds(0.7f);
		
		if(show)
		{
			if(!tagPalace.activeSelf)
				tagPalace.SetActive(true);
			// Each tag gets two tweens: its x widens by 10% over springTime, then after a
			// springTime delay it settles back over time. The second tween's oncomplete calls the
			// next tag's handler on this object. With 0.1 and 0.02, each tag takes about 0.12 s,
			// so all five take roughly 0.6 s.
			iTween.ScaleTo(tagPalace, iTween.Hash("scale", new Vector3( scalePalace.x*1.1f, scalePalace.y, 1f), "time", springTime));
			iTween.ScaleTo(tagPalace, iTween.Hash("scale", scalePalace, "delay", springTime, "time", time, "oncompletetarget", gameObject, "oncomplete", "OnCompletePalace"));
		}
	}
	
	void OnCompletePalace()
	{
		if(!tagSocialTree.activeSelf)
			tagSocialTree.SetActive(true);
		iTween.ScaleTo(tagSocialTree, iTween.Hash("scale", new Vector3( scaleSocialTree.x*1.1f, scaleSocialTree.y, 1f), "time", springTime));
		iTween.ScaleTo(tagSocialTree, iTween.Hash("scale", scaleSocialTree, "delay", springTime, "time", time, "oncompletetarget", gameObject, "oncomplete", "OnCompleteSocialTree"));
	}
	
	void OnCompleteSocialTree()
	{
		if(!tagShop.activeSelf)
			tagShop.SetActive(true);
		iTween.ScaleTo(tagShop, iTween.Hash("scale", new Vector3( scaleShop.x*1.1f, scaleShop.y, 1f), "time", springTime));
		iTween.ScaleTo(tagShop, iTween.Hash("scale", scaleShop, "delay", springTime, "time", time, "oncompletetarget", gameObject, "oncomplete", "OnCompleteShop"));
	}
	void OnCompleteShop()
	{
		if(!tagGacha.activeSelf)
			tagGacha.SetActive(true);
		iTween.ScaleTo(tagGacha, iTween.Hash("scale", new Vector3( scaleGacha.x*1.1f, scaleGacha.y, 1f), "time", springTime));
		iTween.ScaleTo(tagGacha, iTween.Hash("scale", scaleGacha, "delay", springTime, "time", time, "oncompletetarget", gameObject, "oncomplete", "OnCompleteGacha"));
	}
	void OnCompleteGacha()
	{
		if(!tagMydock.activeSelf)
			tagMydock.SetActive(true);
		iTween.ScaleTo(tagMydock, iTween.Hash("scale", new Vector3( scaleMydock.x*1.1f, scaleMydock.y, 1f), "time", springTime));
		// This is the last tag in the chain, so its tween has no oncomplete.
		iTween.ScaleTo(tagMydock, iTween.Hash("scale", scaleMydock, "delay", springTime, "time", time));
	}
	
	/// <summary>
	/// If the tags are shown, this hides them at once; otherwise it waits 1 s and then hides them
	/// anyway.
	/// </summary>
	public IEnumerator StartHideTag()
	{
		if(show)
		{
			HideTag();
		}
		else
		{
			yield return new WaitForSeconds(1f);
			HideTag();
		}
	}
	
	/// <summary>
	/// Only the five tags are zeroed and deactivated; the manager object itself stays active.
	/// </summary>
	void HideTag()
	{
		tagPalace.transform.localScale = Vector3.zero;
		tagPalace.SetActive(false);
		
		tagSocialTree.transform.localScale = Vector3.zero;
		tagSocialTree.SetActive(false);
		
		tagShop.transform.localScale = Vector3.zero;
		tagShop.SetActive(false);
		
		tagGacha.transform.localScale = Vector3.zero;
		tagGacha.SetActive(false);
		
		tagMydock.transform.localScale = Vector3.zero;
		tagMydock.SetActive(false);
		
		show = false;
	}
}

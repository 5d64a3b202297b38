/*
 * TabController holds TabPanel pairs of a content object and a TabButton. Clicks on children named
 * Tab1 to Tab3 select panels 0 to 2; ActivePanel styles each button, hides the previous panel,
 * shows the new one and reports both indices through OnChangedTabDelegate. TabButton caches its
 * Image and Label children in Awake and marks its state by swapping sprite names and label colour.
 */
using System;
using System.Security.Cryptography;
using UnityEngine;

public class TabButton : MonoBehaviour
{
	private UISprite image;
	private UILabel text;
	
	int index;
	
	Color[] initOriColor;
	Vector3[] initOriScale;
	
	void Awake()
	{
		image = transform.FindChild("Image").GetComponent<UISprite>();
		text = transform.FindChild("Label").GetComponent<UILabel>();
		
		initOriScale = new Vector3[2];
		initOriScale[0] = image.transform.localScale;
		initOriScale[1] = text.transform.localScale;
		
		initOriColor = new Color[2];
		initOriColor[0] = image.color;
		initOriColor[1] = text.color;
	}
	
	public void SetIndex(int index)
	{
		this.index = index;
	}
	
	void OnEnable()
	{
		
	}
	
	public void Active()
	{
		if(image)
		{
			image.color = initOriColor[0];
			// Replaces the sprite name's last character with "1" (for example "tab_2" becomes
			// "tab_1"), while InActive uses "2"; an empty name makes Substring throw.
			image.spriteName = image.spriteName.Substring(0, image.spriteName.Length - 1) + "1";
		}
		if(text)
		{
			text.color = initOriColor[1];
			text.transform.localScale = initOriScale[1];
		}
	}
	
	public void InActive()
	{
		if(image)
		{
			image.spriteName = image.spriteName.Substring(0, image.spriteName.Length - 1) + "2";
		}
		if(text)
		{
			text.color = new Color(111/255f, 103/255f, 85/255f);
			text.transform.localScale = initOriScale[1];
		}
	}
}

public class TabController : MonoBehaviour
{
	public delegate void ChangedTabDelegate(int currentIndex, int prevIndex);
	
	public ChangedTabDelegate OnChangedTabDelegate;

	public TabPanel[] tabPanels;
	
	/// <summary>
	/// -1 means no panel has been shown yet, which lets OnEnable skip its reset before Start runs.
	/// </summary>
	int currentPanelIndex = -1;
	
	void Awake()
	{
		// Passing true includes inactive children, so buttons inside hidden panels are bound too.
		UIEventListener[] objs = gameObject.GetComponentsInChildren<UIEventListener>(true);

		foreach (UIEventListener obj in objs)
		{
			obj.onClick += ButtonDelegate;	
		}
	}

	// Use this for initialization
	void Start ()
	{
		
		ActivePanel(0);
	}
	
	void OnEnable()
	{
		if(currentPanelIndex == -1) return;
		ActivePanel(0);
	}
	
	void ActivePanel(int index)
	{
		// Re-selecting the current tab, or having no panels, does nothing and fires no delegate.
		if(currentPanelIndex == index || tabPanels.Length == 0) return;

	
		int i = 0;
		foreach (TabPanel tabPanel in tabPanels)
		{
			if(index == i)
			{
				tabPanel.tabButton.Active();
			}
			else
			{
				tabPanel.tabButton.InActive();
			}
			i++;
		}
		
		
		int prevPanelIndex = currentPanelIndex;
		if(currentPanelIndex >= 0)
		{
			if(tabPanels[currentPanelIndex].panelObject) tabPanels[currentPanelIndex].panelObject.SetActive(false);
		}
		currentPanelIndex = index;
		if(tabPanels[currentPanelIndex].panelObject) tabPanels[currentPanelIndex].panelObject.SetActive(true);
		
		// prevIndex is -1 on the first activation from Start.
		if(OnChangedTabDelegate != null) OnChangedTabDelegate(currentPanelIndex, prevPanelIndex);
	}
	
	void ButtonDelegate(GameObject obj)
	{
		string objName = obj.name;
		switch (objName)
		{
		case "Tab1" :
			ActivePanel(0);
			break;
		case "Tab2" :
			ActivePanel(1);
			break;
		case "Tab3" :
			ActivePanel(2);
			break;
		}
	}
	
	[System.Serializable]
	public class TabPanel
	{
		public GameObject panelObject;
		public TabButton tabButton;
	}
	
	
}

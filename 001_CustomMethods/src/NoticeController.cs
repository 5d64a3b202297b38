/*
 * Runs a right-to-left ticker of notice labels. Load creates the first label from the system
 * notice, and each enabled frame moves every queued label 2 units left. When the front label
 * passes x -320, a copy is queued on the right, taking the next text from ChangeNotice if there is
 * one. When the front label has moved past -400 by its full printed width, it is destroyed. The
 * two flags alternate so that one copy is added per front label before that label is removed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;	//Queue

public class NoticeController : MonoBehaviour
{
	Queue<GameObject> labels = new Queue<GameObject>();
	Queue<string> texts = new Queue<string>();
	int index;

	bool positiveAddQueue = true;
	bool positiveDeQueue = true;
	bool enable = true;

	// Use this for initialization
	public void Load ()
	{
		GameObject lbNotice = CreateLabel(GameData.GetSystemNotice());
		lbNotice.transform.localPosition = new Vector3(320f, 0f, 0f);
		labels.Enqueue (lbNotice);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(this.enable == false)
			return;

		if(labels.Count != 0)
		{
			foreach( GameObject label in labels)
			{
				Vector3 pos;
				pos = label.transform.localPosition;
				pos.x -= 2f;
				label.transform.localPosition = pos;
			}

			if(labels.Peek ().transform.localPosition.x < -320)
			{
				if(positiveAddQueue)
				{
					ReEnQueue();
				}
			}

			UILabel uiLabel = labels.Peek().GetComponent<UILabel>();
			// The printed width in local units is the font-relative size times the font size.
			Vector2 size = uiLabel.font.CalculatePrintedSize(uiLabel.text, false, UIFont.SymbolStyle.Uncolored) * uiLabel.font.size;

			if(-400 - size.x > labels.Peek ().transform.localPosition.x)
			{
				if(positiveDeQueue)
				{
					DeQueue();
				}
			}

			
		}
	}

	void ReEnQueue()
	{
		GameObject lbNotice = Instantiate(labels.Peek()) as GameObject;
		lbNotice.transform.parent = gameObject.transform;
		lbNotice.name = labels.Peek().name;
		if(texts.Count > 0)
		{
			lbNotice.GetComponent<UILabel> ().text = texts.Dequeue();
		}

		// The copy's start x depends on its text width at scale 30: at least 240, otherwise the
		// width plus 80. For example, a relative width of 10 gives 300, so x is 380.
		int x = (int)(lbNotice.GetComponent<UILabel>().relativeSize.x * 30f);
		if(x < 240)
			x = 240;
		else
			x += 80;
		lbNotice.transform.localPosition = new Vector3(x, 0f, 0f);
		lbNotice.transform.localScale = new Vector3(30f, 30f, 1f);
		labels.Enqueue (lbNotice);
		positiveAddQueue = false;
		positiveDeQueue = true;
	}

	void DeQueue()
	{
		Destroy (labels.Dequeue());
		positiveAddQueue = true;
		positiveDeQueue = false;
	}

	GameObject CreateLabel(string text)
	{
		GameObject lbNotice = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.COMMON, "Ticker");
		lbNotice.transform.parent = gameObject.transform;
		lbNotice.transform.localScale = new Vector3(30f, 30f, 1f);
		UILabel lable = lbNotice.GetComponent<UILabel>();
		lable.text = text;
		return lbNotice;
		
	}

	public void ChangeNotice(string text)
	{
		texts.Enqueue(text);
		index ++;
	}

	public void Show()
	{
		this.enable = true;
		foreach(GameObject label in labels)
		{
			UILabel uiLabel = label.GetComponent<UILabel>();
			uiLabel.enabled = true;
		}
	}

	/// <summary>
	/// Hide pauses scrolling and hides the labels' text without destroying them; Show reverses
	/// both.
	/// </summary>
	public void Hide()
	{
		this.enable = false;
		foreach(GameObject label in labels)
		{
			UILabel uiLabel = label.GetComponent<UILabel>();
			uiLabel.enabled = false;
		}
	}
}

/*
 * TabBar saves its image and label colours in Awake; InActive greys both and shrinks them to 0.8
 * scale, and Active restores the saved colours and unit scale. TabBarController has no members.
 */
using System.Security.Cryptography;
using UnityEngine;
public class TabBar : MonoBehaviour
{
	public GameObject panelObject;
	public UISprite image;
	public UILabel text;
	
	int index;

	Color[] initOriColor;
	
	void Awake()
	{
		// Index 0 holds the image colour, index 1 the label colour.
		initOriColor = new Color[2];
		initOriColor[0] = image.color;
		initOriColor[1] = text.color;
	}
	
	public void SetIndex(int index)
	{
		this.index = index;
	}
	
	public void Active()
	{
		image.color = initOriColor[0];
		text.color = initOriColor[1];
		image.transform.localScale = Vector3.one;
		text.transform.localScale = Vector3.one;
		
	}
	
	public void InActive()
	{
		image.color = Color.gray;
		text.color = Color.gray;

		image.transform.localScale = new Vector3(0.8f,0.8f,0.8f);
		text.transform.localScale = new Vector3(0.8f,0.8f,0.8f);

	}
	
}

public class TabBarController : MonoBehaviour {
	
}

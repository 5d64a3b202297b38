/*
 * Shows the chat sprites one at a time, fading each from full to transparent and then moving to
 * the next. The index wraps after 2, so it cycles through the first three entries. Hide stops the
 * cycle and deactivates the object.
 */
using UnityEngine;

public class Communication : MonoBehaviour
{
	public GameObject[] communiations;
	private int index = 0;
	private bool isShow = true;

	void Awake() 
	{
		foreach(var chat in communiations)
		{
			chat.GetComponent<UISprite>().alpha = 1.0f;
			chat.gameObject.SetActive(false);
		}
	}

	void Update()
	{
		if(isShow) {
			if(!communiations[index].activeSelf)
			{
				communiations[index].SetActive(true);
			}
			float aplha = communiations[index].GetComponent<UISprite>().alpha;
			// The alpha drops by 0.03 each frame until the value read back is below zero; the
			// sprite is then restored to 1 and hidden before the index advances.
			if(aplha < 0) 
			{
				aplha = 1;
				communiations[index].GetComponent<UISprite>().alpha = 1.0f;
				communiations[index].SetActive(false);
				index++;
				if(index > 2) 
				{
					index = 0;
				}
			} else {
				aplha -= 0.03f;
				communiations[index].GetComponent<UISprite>().alpha = aplha;
			}
		}


	}

	public void Show() {
		gameObject.SetActive (true);
		isShow = true;
	}

	public void Hide() {
		isShow = false;
		gameObject.SetActive (false);
	}
}

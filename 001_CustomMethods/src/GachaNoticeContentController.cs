using UnityEngine;

/// <summary>
/// Fills a label on this same object with the gacha notice text.
/// </summary>
public class GachaNoticeContentController : MonoBehaviour {

	// Use this for initialization
	void Start () {

		// Does nothing when the object has no UILabel.
		if (gameObject.GetComponent<UILabel>()) {
			gameObject.GetComponent<UILabel>().text = L.GachaNotice(); 
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

}

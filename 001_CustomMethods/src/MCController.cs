using UnityEngine;

/// <summary>
/// Shows the player's MC on the attached UILabel, refreshed every frame.
/// </summary>
public class MCController : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		gameObject.GetComponent<UILabel>().text = Player.GetPlayer().MC.ToString();
	}
}

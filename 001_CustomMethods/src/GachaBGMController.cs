using UnityEngine;

/// <summary>
/// Starts the town background music when the gacha scene loads.
/// </summary>
public class GachaBGMController : MonoBehaviour {

	// Use this for initialization
	void Start () {
		SoundManager.PlayBgm("A_Town");
	}
	
	// Update is called once per frame
	void Update () {
	
	}

}

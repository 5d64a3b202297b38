using UnityEngine;

/// <summary>
/// One row of the ship list; each array holds the left cell at index 0 and the right cell at index
/// 1.
/// </summary>
public class ShipListSlot : MonoBehaviour {

	public UISprite[] rank;
	public UISprite[] thumbnail;
	public UILabel[] name;

	public GameObject right;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

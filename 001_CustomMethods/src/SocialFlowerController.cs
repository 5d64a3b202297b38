using UnityEngine;

public class SocialFlowerController : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	/// <summary>
	/// Sends a JALSATO request to toUser naming fromUser as the sender.
	/// </summary>
	void GiveSocialFlower(string toUser, string fromUser, int x, int y)
	{
		MyJalsato.Request ("Social Flower from " + fromUser, fromUser + "Attached Social Flower to you", string.Empty, toUser);
	}
}

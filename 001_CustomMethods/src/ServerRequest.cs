using UnityEngine;


public class ServerRequest : MonoBehaviour
{
	/// <summary>
	/// Body is empty; calls have no effect.
	/// </summary>
	public static void  AddSocialFlower(long fromID, long toID, Vector3 place)
	{
	}

	void Start()
	{
	
	}
	
	// Update is called once per frame
	void Update()
	{
	
	}


}

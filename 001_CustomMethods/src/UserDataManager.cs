using UnityEngine;


public class UserDataManager : MonoBehaviour {

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }


    /// <summary>
    /// A placeholder that returns the id as the level.
    /// </summary>
    public static long GetUserLevel(long id)
    {
        return id;
    }

    public static string GetUserName(long id)
    {
        // Ids below 3 get the first placeholder name.
        if (id < 3)
            return "sailor_one";
        return "sailor_two";
    }
	
	public static string GetThumbnail(long id)
	{
		return "sample_ship";
	}
}

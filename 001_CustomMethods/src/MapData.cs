using UnityEngine;

public class MapData : MonoBehaviour {
	/// <summary>
	/// Static grid shared across scenes. Nothing here assigns it, so it stays null until set
	/// elsewhere.
	/// </summary>
	public static int[,] map;
	
	// Use this for initialization
	void Start () 
	{
	}
	
	void Update()
	{
	}
}

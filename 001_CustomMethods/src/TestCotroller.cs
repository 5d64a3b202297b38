using UnityEngine;

/// <summary>
/// Holds a single scene reference and does nothing with it.
/// </summary>
public class TestCotroller : MonoBehaviour
{
	public GameObject st;
	// Use this for initialization
	void Start () {
	
	}

}

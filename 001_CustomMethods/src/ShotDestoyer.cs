using UnityEngine;

public class ShotDestoyer : MonoBehaviour
{
	public GameObject target;
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	/// <summary>
	/// Removes this whole object, children included, once delay seconds have passed.
	/// </summary>
	void destory(float delay){

		if(target != null){
		}

		print("Destory");
		Destroy(gameObject,delay);

	}
	
	
}

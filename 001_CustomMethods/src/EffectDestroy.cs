using UnityEngine;

public class EffectDestroy : MonoBehaviour
{

	public float destroyTime = 5;

	// Use this for initialization
	void Start ()
	{
		// Removes the whole GameObject destroyTime seconds after Start, so a change to destroyTime
		// after Start has no effect.
		Destroy (gameObject, destroyTime);
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}

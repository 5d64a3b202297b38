using UnityEngine;

public class Shield : MonoBehaviour {
	// Use this for initialization
	private void Start () {

	}
	
	// Update is called once per frame
	private void Update () {
	
	}

	/// <summary>
	/// Only logs what entered the trigger; hits are not handled here.
	/// </summary>
	private void OnTriggerEnter(Collider other)
	{
		Debug.Log(other.gameObject.name);
	}
	
	/// <summary>
	/// Particle hits need collision messages enabled on the particle system to arrive here.
	/// </summary>
	private void OnParticleCollision(GameObject other)
	{
		Debug.Log(other.gameObject.name);
		Debug.Log("Particle Collision enter");
	}
}

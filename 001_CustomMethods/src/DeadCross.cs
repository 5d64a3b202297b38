/*
 * Adds a BoatControl component when the object starts and attaches a water-wave effect 0.1 units
 * up; Update is empty.
 */
using UnityEngine;

public class DeadCross : MonoBehaviour 
{
	public BoatControl motor;

	void Start () 
	{
		motor = gameObject.AddComponent<BoatControl>();

		GameObject obj = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.EFFECT, "ShipWaterWave");
		CustomMethods.CustomMethods.Attach(this, obj, new Vector3(0, 0.1f, 0));
	}
	
	void Update () 
	{
	}
}

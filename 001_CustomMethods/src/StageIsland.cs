/*
 * Builds a static battle obstacle. Create instantiates the named prefab and adds this component,
 * then Init puts the object on the Obstacle layer and applies its position, rotation and scale.
 */
using UnityEngine;

public class StageIsland : MonoBehaviour
{
	private VisualField vf;

	// Use this for initialization
	private void Start ()
	{
	
	}

	public void Init (Vector3 position, Quaternion rotation, Vector3 scale)
	{
		gameObject.layer = LayerMask.NameToLayer ("Obstacle");

		transform.position = position;
		transform.rotation = rotation;
		transform.localScale = scale;
		gameObject.isStatic = true;
	}

	public static StageIsland Create (string name, Vector3 position, Quaternion rotation, Vector3 scale)
	{
		GameObject obj = ResourceManager.InstantiatePrefab (ResourceManager.ResourceType.BATTLE_OBJECT, name);
		StageIsland island = obj.AddComponent<StageIsland> ();
		island.Init (position, rotation, scale);
		return island;
	}

}

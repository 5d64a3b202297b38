/*
 * Builds an obstacle wall from a prefab with a deepened box trigger tagged and layered as
 * Obstacle, then places the wall. A Ship-tagged collider entering the box stops the motor of the
 * ShipT9 on its parent.
 */
using UnityEngine;

public class StageWall : MonoBehaviour
{
	private VisualField vf;

	// Use this for initialization
	private void Start ()
	{
	
	}

	public void Init (Vector3 position, Quaternion rotation, Vector3 scale)
	{
		vf = VisualField.Create ("Collider", ColliderType.Cube, 1.5f, 1.5f);
		
		// The box becomes 10 deep with its centre at -5, spanning local z from 0 to -10.
		Vector3 size = (vf.collider as BoxCollider).size;
		size.z = 10;
		(vf.collider as BoxCollider).size = size;
		
		Vector3 center = (vf.collider as BoxCollider).center;
		center.z = -5.0f;
		(vf.collider as BoxCollider).center = center;
		
		vf.tag = "Obstacle";
		CustomMethods.CustomMethods.Attach (this, vf.gameObject);
		// The collider's own scale and rotation are reset, so only the wall transform applied
		// below shapes it.
		vf.transform.localScale = new Vector3 (1, 1, 1);
		vf.transform.localRotation = Quaternion.Euler (0, 0, 0);
		vf.OnEnter += OnEnter;
		vf.OnStay += OnStay;
		
		vf.SetLayer ("Obstacle");
		
		transform.position = position;
		transform.rotation = rotation;
		transform.localScale = scale;
		
	}

	public static StageWall Create (string name, Vector3 position, Quaternion rotation, Vector3 scale)
	{
		GameObject obj = ResourceManager.InstantiatePrefab (ResourceManager.ResourceType.BATTLE_ENV, name);
		StageWall wall = obj.AddComponent<StageWall> ();
		wall.Init (position, rotation, scale);
		return wall;
	}

	private void OnStay (GameObject obj)
	{
		if (!obj.CompareTag ("Ship")) {
			return;
		}
	}

	/// <summary>
	/// The Ship tag sits on a child collider; the ShipT9 is taken from that collider's parent.
	/// </summary>
	private void OnEnter (GameObject obj)
	{
		if (!obj.CompareTag ("Ship")) {
			
			return;
		}
		(obj.transform.parent.gameObject.GetComponent (typeof(ShipT9)) as ShipT9).motor.Stop ();
	}
}

/*
 * Spawns a Trap on a new GameObject at a given position and gives it a sphere trigger field of
 * radius 10, built by VisualField.Create; height 0 has no effect for spheres. Objects entering the
 * field are logged by name through its OnEnter event, while exits are received but do nothing.
 */
using UnityEngine;

public class Trap : MonoBehaviour
{
    VisualField vf;

	public static Trap Create(Vector3 position)
	{
        GameObject go = new GameObject("Trap");
        Trap trap = go.AddComponent<Trap>();
        trap.Init(position);
        return trap;
	}

    public void Init(Vector3 position)
    {
		vf = gameObject.AddComponent<VisualField>();
		vf = VisualField.Create("trapRange", ColliderType.Sphere, 0, 10);
        vf.OnEnter += ObjectEnter;
        vf.OnExit += ObjectExit;
		CustomMethods.CustomMethods.Attach(this, vf);
        gameObject.transform.position = position;
    }

    private void ObjectEnter(GameObject obj)
    {
        Debug.Log("Trap caught " + obj.name);
    }

    private void ObjectExit(GameObject obj)
    {
        
    }
    
	private void Start()
	{
	
	}

	// Update is called once per frame
	private void Update()
	{
	
	}
}

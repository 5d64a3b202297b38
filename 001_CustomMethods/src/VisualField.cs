/*
 * Wraps a trigger collider and re-raises Unity's trigger enter, stay and exit messages as events
 * carrying the other object. Create builds a new GameObject with a primitive (capsule, sphere,
 * cube) or convex mesh collider, while Load adopts a collider already on an object. Both paths can
 * add a kinematic Rigidbody, since Unity sends trigger messages only when one of the two colliders
 * has a Rigidbody. Primitive and loaded fields are moved to the Ignore Raycast layer, and SetSize
 * can resize primitive fields later.
 */
using UnityEngine;

/*
 VisualField.cs v0.1
 Aug 29, 2012
 This script is attached to an gameObject that having collider with its isTrigger flag set True.
 */
public class VisualField : MonoBehaviour
{
    /// <summary>
    /// Set by Init or Load; SetTrigger and SetSize cast it and expect it to be non-null.
    /// </summary>
    Collider vfCollider = null;
    public ColliderType type;
    public Mesh mesh;
    /// <summary>
    /// For cubes, radius is used as the full edge length of the box, not a half-width.
    /// </summary>
    public float height = 1.0f, radius = 1.0f;
    public event VisualFieldDelegate OnEnter, OnExit, OnStay;

    public static VisualField Create(string name, ColliderType type, float height, float radius, bool setRigidbody = false)
    {
        GameObject go = new GameObject(name);
        VisualField vf = go.AddComponent<VisualField>();
        vf.Init(type, setRigidbody, height, radius);
        return vf;
    }

    public static VisualField Create(string name, ColliderType type, Mesh mesh, Quaternion quat, bool setRigidbody = false)
    {
        GameObject go = new GameObject(name);
        VisualField vf = go.AddComponent<VisualField>();
        vf.Init(type, setRigidbody, mesh, quat);
        return vf;
    }

    // perhaps you already have primative collider defined, this method is to import exsiting collider data.
    public static VisualField Load(string name, GameObject obj, bool setRigidbody)
    {
        // Renames the passed object and adds the component to it instead of creating a new
        // GameObject.
        obj.name = name;
        VisualField vf = obj.AddComponent<VisualField>();
        vf.Load(setRigidbody);
        return vf;
    }

    public void SetTag(string tag)
    {
        gameObject.tag = tag;
    }

    public void SetLayer(string layer)
    {
        gameObject.layer = LayerMask.NameToLayer(layer); ;
    }

    public void SetTrigger(bool tf)
    {
        vfCollider.isTrigger = tf;
    }

    private void Load(bool setRigidbody)
    {
        // Takes the first Collider on the object; the radius readout below depends on its concrete
        // type.
        vfCollider = gameObject.GetComponent<Collider>();

        SetLayer("Ignore Raycast");
        SetTrigger(true);
        if (setRigidbody)
        {
            gameObject.AddComponent<Rigidbody>();
            rigidbody.isKinematic = true;
        }

        // Boxes report only their width (size.x), matching SetSize, which uses one value for all
        // three edges; height is left at its default for every type.
        if (vfCollider as BoxCollider)
        {
            radius = (vfCollider as BoxCollider).size.x;
        }
        else if (vfCollider as CapsuleCollider)
        {
            radius = (vfCollider as CapsuleCollider).radius;
        }
        else if (vfCollider as SphereCollider)
        {
            radius = (vfCollider as SphereCollider).radius;
        }
    }

    private void Init(ColliderType type, bool setRigidbody, float height, float radius)
    {
        if (setRigidbody)
        {
            gameObject.AddComponent<Rigidbody>();
            rigidbody.isKinematic = true;
        }

        this.type = type;
        switch (type)
        {
            case ColliderType.Capsule:
                vfCollider = gameObject.AddComponent<CapsuleCollider>();
                break;
            case ColliderType.Sphere:
                vfCollider = gameObject.AddComponent<SphereCollider>();
                break;
            case ColliderType.Cube:
                vfCollider = gameObject.AddComponent<BoxCollider>();
                break;
            default: // default use Caplue
                vfCollider = gameObject.AddComponent<CapsuleCollider>();
                break;
        }

        // SetSize must run after the collider is added and type is stored, because it casts
        // vfCollider according to type.
        SetSize(height, radius);
        SetLayer("Ignore Raycast");
        SetTrigger(true);
    }

    private void Init(ColliderType type, bool setRigidbody, Mesh mesh, Quaternion quaternion) // mesh and quaternion required.
    {
        if (setRigidbody)
        {
            gameObject.AddComponent<Rigidbody>();
            rigidbody.isKinematic = true;
        }

        this.mesh = mesh;
        this.type = type;

        // Any type other than Mesh throws here, before any collider is added.
        if (type != ColliderType.Mesh)
            throw new UnityException("Mesh type only.");

        // A trigger MeshCollider must be convex in Unity, which is why convex is set below;
        // sharedMesh references the given Mesh rather than a per-instance copy.
        vfCollider = gameObject.AddComponent<MeshCollider>();
        (vfCollider as MeshCollider).sharedMesh = mesh;
        //important to be set to True.
        (vfCollider as MeshCollider).convex = true;

        // Rotation is applied locally and scale reset to 1, so the mesh alone sets the field's
        // size; this path does not change the layer.
        gameObject.transform.localRotation = quaternion;
        gameObject.transform.localScale = new Vector3(1, 1, 1);

        SetTrigger(true);
    }

    void Awake()
    {
        if (!gameObject)
            throw new UnassignedReferenceException();
    }

    /// <summary>
    /// Resizes in place and centers the collider on the object's origin; for example Cube with
    /// radius 3 gives a 3x3x3 box, Sphere ignores height, and Mesh throws.
    /// </summary>
    public void SetSize(float height, float radius)
    {
        switch (type)
        {
            case ColliderType.Capsule:
                (vfCollider as CapsuleCollider).height = height;
                (vfCollider as CapsuleCollider).radius = radius;
                (vfCollider as CapsuleCollider).center = Vector3.zero;
                break;
            case ColliderType.Sphere:
                (vfCollider as SphereCollider).radius = radius;
                (vfCollider as SphereCollider).center = Vector3.zero;
                break;
            case ColliderType.Cube:
                (vfCollider as BoxCollider).size = new Vector3(radius, radius, radius);
                (vfCollider as BoxCollider).center = Vector3.zero;
                break;
            default:
                throw new UnityException("Size is not supported for this type of collider.");
        }
    }

    /// <summary>
    /// Each trigger handler passes the other collider's GameObject and does nothing when there are
    /// no subscribers.
    /// </summary>
    void OnTriggerEnter(Collider enter)
    {
        if (OnEnter != null)
            OnEnter(enter.gameObject);
    }

    void OnTriggerExit(Collider exit)
    {
        if (OnExit != null)
            OnExit(exit.gameObject);
    }

    void OnTriggerStay(Collider stay)
    {
        if (OnStay != null)
            OnStay(stay.gameObject);
    }
}

/*
 * Marks a spot with a particle effect and turns it off when a ship touches it. Create instantiates
 * the prefab and attaches this component. Awake tags the object and finds the child particle
 * system with its effect stopped. SetBuoyAt moves it and starts the particles. A trigger from a
 * collider tagged "Ship" stops them again.
 */
using UnityEngine;

public class Buoy : MonoBehaviour
{
    float sizingTime;
    float count;
    bool upsizing;

    ParticleSystem particle;

    static Vector3 scale = new Vector3(3.0f, 3.0f, 3.0f);

    static public Buoy Create()
    {
        GameObject BuoyObject = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.BATTLE_ENV, "MoveSelection2");

        return BuoyObject.AddComponent<Buoy>();
    }

    public void SetBuoyAt(Vector3 position)
    {
        Vector3 buoyPos = position;
        // Height is forced to 1 whatever y the caller passes.
        buoyPos.y = 1.0f;

        Enalbed(true);
        gameObject.transform.position = buoyPos;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Ship"))
        {
            Debug.Log("Buoy trigger enter");         
            Enalbed(false);
        }        
    }

    public void Enalbed(bool tf)
    {
        if (tf == true)
        {
            particle.Play();
        }
        else
        {
            // Passing true also stops the particle systems on the object's children.
            particle.Stop(true);
        }
    }

    void Awake()
    {
        tag = "Buoy";
        // Must run before any Enalbed call, because Enalbed uses this reference.
        particle = gameObject.GetComponentInChildren<ParticleSystem>();
        Enalbed(false);
    }

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {        
        
    }
}

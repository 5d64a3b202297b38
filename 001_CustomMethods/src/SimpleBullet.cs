/*
 * Moves the object along its forward axis at speed units per second and destroys it when either
 * limit runs out.
 */
using UnityEngine;

public class SimpleBullet : MonoBehaviour {

    public float speed = 10.0f;
    public float lifeTime = 0.5f;

    public float dist = 10000;

    float spawnTime;

    Transform tr;
    // Use this for initialization
    void Start () {
        tr = transform;

        spawnTime = Time.time;
    }
	
	// Update is called once per frame
	void Update () {
        tr.position += tr.forward * speed * Time.deltaTime;

        dist -= speed * Time.deltaTime;
        // Whichever limit comes first wins: the defaults end it at 0.5 seconds, after about 5
        // units.
        if(Time.time > spawnTime + lifeTime || dist < 0)
        {
            Debug.Log("Bullet Destroyed.");
            Destroy(gameObject);
        }
	}
}

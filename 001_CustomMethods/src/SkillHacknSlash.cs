/*
 * A ship skill that, for 3 seconds, strikes every monster inside a sphere around the ship and in
 * front of it every 0.5 s, each for a quarter of the ship's AP. apply creates the visual field,
 * and LateUpdate keeps it on the ship. The field's enter and exit events maintain the targets
 * dictionary, keyed by the monster's GameObject instance ID. Each tracked monster is also
 * subscribed so it is dropped when destroyed. When the timer ends, CleanUp destroys the field, the
 * effect and the component.
 */
using UnityEngine;
using System.Collections.Generic;
public class SkillHacknSlash : MonoBehaviour {
	private ShipT9 ship;
	private VisualField vf;
	private Dictionary<int, MonsterT9> targets;
	private GameObject effect;
	private bool running = false;
	private float timer;
	private float deltaTime;
	private float period;
	public SkillHacknSlash() { }
	void Start()
	{
		targets = new Dictionary<int, MonsterT9>();
	}
	private void CleanUp()
	{
		Destroy(vf.gameObject);
		Destroy(effect);
		Destroy(this);
	}
	public bool apply (ShipT9 ship)
	{	
		
		this.ship = ship;
		vf = VisualField.Create("HacknSlash", ColliderType.Sphere, 10, 6, false);
		vf.transform.position = transform.position;
		vf.OnEnter += OnEnter;
		vf.OnExit += OnExit;
		timer = 3f;
		period = 0.5f;
		Fire();
	
		return true;
	}
	/// <summary>
	/// Drops a monster destroyed while inside the field and unsubscribes from it.
	/// </summary>
	public void OnDestroyMonster(MonsterT9 mon) {
		if(targets.ContainsKey(mon.gameObject.GetInstanceID()))
		{
			mon.OnDestroyMonster -= OnDestroyMonster;
			targets.Remove(mon.gameObject.GetInstanceID());
		}
	}
	void OnExit(GameObject obj)
	{
		if(obj.CompareTag("Monster"))
		{		
			MonsterT9 monster = obj.transform.parent.GetComponent<MonsterT9>();
			if(targets.ContainsKey(monster.gameObject.GetInstanceID()))
			{
				monster.OnDestroyMonster -= OnDestroyMonster;
				targets.Remove(monster.gameObject.GetInstanceID());
			}
		}		
	}
	void OnEnter(GameObject obj)
	{
		if(obj.CompareTag("Monster"))
		{		
			MonsterT9 monster = obj.transform.parent.GetComponent<MonsterT9>();
			// Re-entry is safe: the key is overwritten rather than added twice.
			monster.OnDestroyMonster += OnDestroyMonster;
			if(!targets.ContainsKey(monster.gameObject.GetInstanceID()))
			{
				targets.Add(monster.gameObject.GetInstanceID(), monster);
			}
			else
			{
				targets[monster.gameObject.GetInstanceID()] = monster;
			}
		}		
	}
	void LateUpdate()
	{	
		// Runs after movement, so the field sits where the ship ended this frame.
		vf.transform.position = transform.position;
	}
	// Update is called once per frame
	void Update () {
		
		if(running) {
			timer -= Time.deltaTime;
			if(timer <= 0) {
				running = false;
				CleanUp();
				return;
			}
			else
			{
				deltaTime += Time.deltaTime;
				// Resetting to 0 drops any overshoot, so strikes come slightly more than 0.5 s
				// apart. Over 3 s that gives about six strikes.
				if(deltaTime >= period )
				{
					deltaTime = 0;
					Hit();
				}
			}
		}
	}

	void Hit()
	{
		foreach(MonsterT9 monster in targets.Values)
		{
			if(monster.gameObject == null)
				continue;
			float temp = Util.Angle(transform.forward, (monster.transform.position - transform.position),Vector3.up);
			// Accepts angles of 0–90 or 270–360 from the ship's forward, which is the front half
			// around the ship.
			if(temp >= 0 && temp <= 90 || temp >= 270 && temp <= 360) {
				Cannon cannon = Cannon.Create("Empty");
				cannon.SetTarget("Monster", monster);
				cannon.SetDestination(monster.gameObject, false, 0.03f);
				cannon.SetHitEffect("self_hacknslash");
				ship.Attack(monster, (int)(ship.GetAP() * 0.25f), cannon);
			}
		}
	}
	void Fire()
	{
		// Starting deltaTime at the full period makes the first strike land on the first running
		// frame.
		deltaTime = period;
		running = true;
	}
}

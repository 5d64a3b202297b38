/*
 * A ship skill that dashes into the target monster for half the ship's AP and a 2-second stun.
 * apply starts the dash only within 20 units; otherwise the ship attack-moves toward the monster
 * and apply returns false. While running, Update re-aims the dash each frame. The hit lands either
 * through the ship's collision event or on coming within 0.5 units. Either way the dash ends and
 * the speed-boost effect and component are removed.
 */
using UnityEngine;
using CustomMethods;
public class SkillDash : MonoBehaviour {
	private ShipT9 ship;
	private MonsterT9 monster;
	private GameObject effect;
	private bool running = false;
	
	public SkillDash() { }
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if(running) {
			if(monster == null || monster.IsDead()) {
				// If the target dies mid-dash, the dash stops with no hit.
				ship.motor.DashEnd();
				CleanUp();
				return;
			}
			else{
				ship.motor.Dash(monster.transform.position);
				if(Vector3.Distance(ship.transform.position,monster.transform.position) < 0.5f) {
					// Proximity counts as a hit. force skips the collider check because no
					// collider is passed.
					HitOnTarget(null,true);
				}                                   
			}
		}
	}
	void CleanUp()
	{
		running = false;
		Remove();
	}
	void Remove ()
	{
		// The effect exists only if the dash started. The failure path in apply reaches here
		// without one.
		if(effect)
		{
			Destroy(effect);
		}
		Destroy(this);
	}
	public bool apply (ShipT9 ship)
	{		
		this.ship = ship;
		this.monster = ship.GetTargetMonster();
		
	
		if(ship && monster)
		{
			// The dash only starts within 20 units. Farther targets get an attack-move instead.
			if(Vector3.Distance(ship.transform.position,monster.transform.position) <= 20) {
				ship.OnSkillEvent += OnSkillEvent;
				effect = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.SKILL, "speed_boost");
				this.Attach(effect);
				running = true;
				return true;
			}
			
			ship.MoveTo(monster.transform.position , ShipMovementTactic.ATTACK_MOVE);
			
		}
		CleanUp();
		return false;
	}
	void OnSkillEvent(SkillEventType type, params object[] values)
	{
		switch(type)
		{
		case SkillEventType.CollisionEnter:
			HitOnTarget(values[0] as GameObject);
			break;
		}
	}
	void HitOnTarget(GameObject other, bool force = false)
	{
		// The running flag makes only the first trigger count, even if collision and proximity
		// fire in the same frame.
		if(!running) return;
		// Monster colliders are children of the MonsterT9 object. Only the dash's own target
		// counts.
		if(force || (other.CompareTag("Monster") && other.transform.parent.GetComponent<MonsterT9>() == monster))
		{
			running = false;
			ship.OnSkillEvent -= OnSkillEvent;
			GameObject obj = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.EFFECT, "self_charge_01");
			obj.transform.position = monster.transform.position;
			monster.Hit((int)(ship.GetAP() * 0.5f), ship ,EffectType.ATTACKED, true);
			monster.SetState(ShooteeStateType.STUN, 2);
			ship.motor.DashEnd();
			CleanUp();
			
		}
	}
}

/*
 * An area skill component. It collects every living monster within 7 units of this component's
 * position, then places a thunderclap effect at the ship's position just above the ground. Each
 * collected monster is hit for 10% of the ship's AP and stunned for 3 seconds. apply always
 * returns true, and Fire destroys the component afterwards.
 */
using UnityEngine;
using System.Collections.Generic;



public class SkillThunderClap : MonoBehaviour {
	private ShipT9 ship;

	// Use this for initialization
	private void Start () {
	
	}

	private void CleanUp()
	{
		Destroy(this);
	}

	public bool apply(ShipT9 ship)
	{
		this.ship = ship;
		Fire(FindMonsters(7.0f)); 

		return true;
	}

	private List<MonsterT9> FindMonsters(float distance)
	{
		List<MonsterT9> mons = new List<MonsterT9>();

		foreach(MonsterT9 mon in BattleT9Controller.monsters){
			if(mon != null && !mon.IsDead() && Vector3.Distance(transform.position, mon.transform.position) <= distance)
				mons.Add(mon);
		}

		return mons;
	}

	private void Fire(List<MonsterT9> mons)
	{
		GameObject thunder = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.EFFECT, "self_thunderclap");

		Vector3 thunderPos = ship.transform.position;
		thunderPos.y = 0.1f;
		thunder.transform.position = thunderPos;

		foreach(MonsterT9 mon in mons)
		{
			// Example: AP 25 gives (int)2.5 = 2 damage.
			mon.Hit((int)((float)ship.GetAP()*0.1f), ship, EffectType.ATTACKED ,true);
			mon.SetState(ShooteeStateType.STUN, 3.0f);
		}

		CleanUp();
	}

}

/*
 * A ship skill that hits every living monster within 20 units for half the ship's AP. It heals
 * every ship in the battle by half that ship's own AP and places an effect on the ground under the
 * caster, then destroys itself.
 */
using UnityEngine;
using CustomMethods;
using System.Collections.Generic;

public class SkillJudgement : MonoBehaviour {
	private ShipT9 ship;
	public SkillJudgement() { }
	void Start()
	{
	}
	void CleanUp()
	{
		Destroy(this);
	}
	public bool apply (ShipT9 ship)
	{		
		this.ship = ship;
		Fire(FindMonsters(20));
		
		return true;
	}

	private List<MonsterT9> FindMonsters(float distance) {
		List<MonsterT9> mons = new List<MonsterT9>();
		foreach(MonsterT9 mon in BattleT9Controller.monsters) {
			if(mon != null && !mon.IsDead() && Vector3.Distance(transform.position,mon.transform.position) <= distance)
				mons.Add(mon);
		}
		return mons;
	}
	
	void Fire(List<MonsterT9> mons) {
		GameObject obj = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.EFFECT, "shot_judgement_02");
		// The effect is placed just above ground level under the ship.
		Vector3 placePos = ship.transform.position; placePos.y = 0.1f;
		obj.transform.position = placePos;
		foreach(MonsterT9 mon in mons) {
			mon.Hit((int)(ship.GetAP() * 0.5f), ship, EffectType.ATTACKED, true);
		}
	
		foreach(ShipT9 item in BattleT9Controller.ships) {
			if(item != null)
			{
				// Each ship's heal uses its own AP, not the caster's.
				item.Heal((int)(item.GetAP() * 0.5f), ship, EffectType.CURE, "shot_judgement_01");
			}
		}
		
		CleanUp();
	}
}

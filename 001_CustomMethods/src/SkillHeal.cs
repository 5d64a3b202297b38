/*
 * One-shot component that heals a ship or a monster by the given amount, using a cure effect for
 * that side. It then destroys itself whether or not the target exists.
 */
using UnityEngine;
using CustomMethods;
public class SkillHeal : MonoBehaviour {
	private ShipT9 ship;
	private MonsterT9 monster;
	public SkillHeal() { }
	public void apply (ShipT9 ship, int heal)
	{	
		this.ship = ship;
		if(ship)
		{
			ship.Heal(heal, ship, EffectType.CURE_80);
		}
		CleanUp ();
	}
	public void apply (MonsterT9 monster, int heal)
	{	
		this.monster = monster;
		if(monster)
		{
			monster.Heal(heal, monster, EffectType.CURE_MONSTER);
		}
		CleanUp ();
	}

	
	void CleanUp() {
		Destroy(this);
	}
}

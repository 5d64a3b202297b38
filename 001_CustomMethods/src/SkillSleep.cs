/*
 * A one-shot skill component. When the ship's target monster is within attack range, it fires a
 * basic cannon for half the ship's AP with a five-second sleep; otherwise it attack-moves toward
 * the target. The component destroys itself on every return.
 */
using UnityEngine;


public class SkillSleep : MonoBehaviour
{

	private ShipT9 ship;
	private MonsterT9 target;

	public bool apply(ShipT9 ship)
	{
		this.ship = ship;
		if (ship != null && ship.GetTarget() != null) {
			target = ship.GetTargetMonster();
			if (target != null && Vector3.Distance (ship.transform.position, target.transform.position) <= ship.prop.AttackRange) {
				Cannon cannon = Cannon.Create ("Basic");
				cannon.SetTarget ("Monster");
				cannon.SetDestination (target.gameObject);
				cannon.SetHitEffect ("PoisonExplosion");
				cannon.SetSleep (5.0f);
				// Example: AP 25 gives (int)12.5 = 12 damage.
				ship.Attack (target, (int)(ship.GetAP () * 0.5f), cannon);
				CleanUp ();
				return true;
			} else {
				ship.MoveTo (ship.GetTarget ().transform.position, ShipMovementTactic.ATTACK_MOVE);
			}
		}
		CleanUp ();
		return false;
	}
	
	private void CleanUp ()
	{
		Destroy (this);
	}
}

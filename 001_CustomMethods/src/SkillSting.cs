/*
 * A one-shot skill component. With a living target monster in range, it fires a Sting cannon for
 * 80% of the ship's AP plus a damage-over-time effect; if the target is out of range, it
 * attack-moves and returns false. The component destroys itself on every path.
 */
using UnityEngine;

public class SkillSting : MonoBehaviour
{
	private ShipT9 ship;
	private MonsterT9 target;
	private bool running;

	// Use this for initialization
	private void Start ()
	{
	
	}

	private void CleanUp ()
	{
		Destroy (this);
	}

	public bool apply (ShipT9 ship)
	{
		this.ship = ship;
		target = ship.GetTargetMonster ();

		if (target == null || target.IsDead ()) {
			CleanUp ();
			return false;
		}

		// Range is measured from this component's own transform, not from the ship's.
		if (Vector3.Distance (target.transform.position, transform.position) > ship.prop.AttackRange) {
			ship.MoveTo (target.transform.position, ShipMovementTactic.ATTACK_MOVE);
			CleanUp ();
			return false;
		}
		running = true;
		Fire ();
		return true;
	}

	private void Fire ()
	{
		Cannon cannon = Cannon.Create ("Sting");
		cannon.SetTarget ("Monster");
		cannon.SetDestination (target.gameObject);
		// The per-tick DOT value is 30% of AP, raised to at least 1: AP 3 gives (int)0.9 = 0,
		// which becomes 1.
		cannon.SetDOT (Mathf.Max ((int)(ship.GetAP () * 0.3f), 1), 4, 0.5f);
		cannon.SetHitEffect ("PoisonExplosion");
		ship.Attack (target, (int)(ship.GetAP () * 0.8f), cannon);
		CleanUp ();
	}

}

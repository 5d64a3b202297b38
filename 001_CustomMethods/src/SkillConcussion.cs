/*
 * A ship skill that fires one stunning shot at the ship's target monster for half the ship's total
 * AP. If the target is beyond attack range, the ship attack-moves toward it and apply returns
 * false. Every path destroys the component before returning.
 */
using UnityEngine;
using CustomMethods;
public class SkillConcussion : MonoBehaviour {
	private ShipT9 ship;
	public SkillConcussion() { }

	public bool apply (ShipT9 ship)
	{		
		this.ship = ship;
		if(ship && ship.GetTarget() != null)
		{
			if(Vector3.Distance(ship.transform.position,ship.GetTarget().transform.position) > ship.prop.AttackRange)
			{
				ship.MoveTo(ship.GetTarget().transform.position,ShipMovementTactic.ATTACK_MOVE);
				CleanUp();
				return false;
			}

			Cannon cannon = Cannon.Create("Concussion");
			cannon.SetDestination(ship.GetTarget(), false , 0.03f);
			cannon.SetTarget("Monster", ship.GetTargetMonster());	
			cannon.SetShootEffect("ShotSmoke");
			// Sets a stun value of 3 on the shot.
			cannon.SetStun(3);
			ship.Attack(ship.GetTargetMonster(), (int)(ship.prop.APTotal * 0.5f), cannon);
			CleanUp();			
			return true;
		}
		CleanUp();
		return false;
	}

	void CleanUp()
	{
		Destroy(this);
	}
}

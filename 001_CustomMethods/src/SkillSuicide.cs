/*
 * A passive monster skill that makes the monster a homing kamikaze. apply subscribes to the
 * monster's collision events. Update steers the monster toward its current target every tenth
 * frame. Touching a ship that is not dashing fires an invisible shot at that ship for the
 * monster's AP and then kills the monster.
 */
using UnityEngine;
using CustomMethods;
public class SkillSuicide : MonoBehaviour, ISkill {
	private MonsterT9 monster;
	public SkillSuicide() { }

	public string GetAnimationName()
	{
		return "move";
	}
	public float GetSkillDuration()
	{	return 0; }
	public bool IsPassive()
	{	return true;}
	public bool StopAtSkillStart() { return false; }
	public bool IsChasing()
	{	return false;	}
	public bool FreezeAtSkillStart() { return false; }
	
	void Start ()
	{
	}
	
	void Update ()
	{
		// Movement orders are sent only once every ten frames, and only while the monster is alive
		// and has a target.
		if(Time.frameCount % 10 == 0 && monster != null && !monster.IsDead() && monster.GetTarget() != null)
		{
			monster.motor.Move(monster.GetTarget().transform.position);
		}
	}

	public void apply (MonsterT9 monster)
	{		
		this.monster = monster;
		monster.OnSkillEvent += OnSkillEvent;
	}
	void OnSkillEvent(SkillEventType type, params object[] values)
	{
		switch(type)
		{
		case SkillEventType.CollisionEnter:
			CollisionEnter(values[0] as GameObject);
			break;
		}
	}

	 void CollisionEnter(GameObject target) {
		// A dashing ship is immune; the lookup assumes the ship collider sits under a ShipT9 parent.
		if(target.CompareTag("Ship") && !target.transform.parent.GetComponent<ShipT9>().motor.IsDashing())
		{
			Cannon cannon = Cannon.Create("empty");		
			cannon.SetTarget("Ship");
			cannon.SetHitEffect("gelgellon_gamigaze");
			cannon.SetDestination(target, false, 0.03f);
			cannon.ShootT9(monster, monster.GetAP());			
			// The monster dies after its shot is launched, so the damage still goes out.
			monster.Die();
			
		}
	}
}

/*
 * A monster skill that throws one TurtleThrow projectile straight ahead toward a point 100 units
 * along the monster's facing at height 0.5. It targets ships for full AP, passes on through what
 * it hits and shows no hit effect. The component then destroys itself.
 */
using UnityEngine;
using CustomMethods;
public class SkillTurtleThrow : MonoBehaviour, ISkill {
	private MonsterT9 monster;
	public SkillTurtleThrow() { }

	public string GetAnimationName()
	{
		return "throw";
	}
	public float GetSkillDuration()
	{	return 1.3f; }
	public bool IsPassive()
	{	return false; }
	public bool StopAtSkillStart() { return true; }
	public bool IsChasing()
	{	return false;	}
	public bool FreezeAtSkillStart() { return true; }
	void Start ()
	{
	}
	
	void Update ()
	{
	}

	public void apply (MonsterT9 monster)
	{		
		this.monster = monster;
		Cannon cannon = Cannon.Create("TurtleThrow");
		Vector3 result = monster.transform.position + monster.transform.forward * 100;		
		result.y = 0.5f;
		cannon.SetDestination(result, true, 0.1f);
		cannon.SetTarget("Ship");
		cannon.SetHitAndGo(true);
		cannon.SetHitEffect(null);
		cannon.ShootT9(monster ,monster.GetAP(), 0.3f);
		
		Destroy(this);
	}
}

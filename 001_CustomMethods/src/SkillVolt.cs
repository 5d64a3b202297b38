/*
 * A monster skill that fires one Volt projectile at ships, aimed 100 units along the monster's
 * facing at height 3, for full AP. The component then destroys itself.
 */
using UnityEngine;
using CustomMethods;
public class SkillVolt : MonoBehaviour, ISkill {
	private MonsterT9 monster;
	public SkillVolt() { }
	
	public string GetAnimationName()
	{
		return "lightball";
	}
	public float GetSkillDuration()
	{	return 3f; }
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
		Cannon cannon = Cannon.Create("Volt");
		Vector3 result = monster.transform.position + monster.transform.forward * 100;		
		// Aims at height 3 rather than the 0.5 used by low projectiles.
		result.y = 3;
		cannon.SetDestination(result, true, 0.1f);
		cannon.SetTarget("Ship");
		cannon.ShootT9(monster ,monster.GetAP(),1);
		Destroy(this);
	}
}

/*
 * A monster skill that drops seven Volt2 time bombs in a line along the monster's facing, 5, 8,
 * ... 23 units out. Util.Circle shifts each bomb using a random angle and the value 5. Later bombs
 * get longer fuses (3 + i) and later launch values (i × 0.7). For example, the last bomb, i = 6,
 * sits 23 units out with fuse 9 and launch value 4.2.
 */
using UnityEngine;
using CustomMethods;
public class SkillVoltCircle : MonoBehaviour, ISkill {
	private MonsterT9 monster;
	public SkillVoltCircle() { }

	public string GetAnimationName()
	{
		return "massmine";
	}
	public float GetSkillDuration()
	{	return 3f; }
	public bool IsPassive()
	{	return false; }
	public bool StopAtSkillStart() { return true; }
	public bool IsChasing()
	{	return false;	}	
	public bool FreezeAtSkillStart() { return true; }

	public void apply (MonsterT9 monster)
	{		
		this.monster = monster;
		Vector3 result = Vector3.zero;
		for(int i = 0 ; i < 7; i++)
		{			
			result = monster.transform.position + monster.transform.forward * (5 + i * 3);
			result = Util.Circle(result, Random.Range(0,360), 5);
			result.y = 2;
			Cannon cannon = Cannon.Create("Volt2");
			cannon.SetDestination(result);
			cannon.SetTarget("Ship");
			cannon.SetTimeBomb(3 + i);
			cannon.SetHitEffect("VoltCircle");
			cannon.ShootT9(monster ,monster.GetAP(),i * 0.7f);
		}

		Destroy(this);
	}
}

/*
 * A monster skill that fires three fireballs in a fan, each aimed 100 units out at height 0.5. One
 * goes 30° to the monster's left, one 40° to its right and one straight ahead. Each deals the
 * monster's full AP with a FireExplosion hit effect. The component destroys itself immediately;
 * the cannons fly on without it.
 */
using UnityEngine;
using CustomMethods;
public class SkillSeahorseShot : MonoBehaviour, ISkill {
	private MonsterT9 monster;
	public SkillSeahorseShot() { }

	public string GetAnimationName()
	{
		return "shot";
	}
	public float GetSkillDuration()
	{	return 1.8f; }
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
		for(int i = 0 ; i < 3 ; i++) {
			Cannon cannon = Cannon.Create("Fireball");
			// The straight-ahead point is the default. The third shot uses it with only its height
			// changed.
			Vector3 result = monster.transform.position + monster.transform.forward * 100;		
			cannon.SetTarget("Ship");
			cannon.SetHitAndGo(false);
			cannon.SetHitEffect("FireExplosion");
			switch(i)
			{
			case 0: 
				// The rotation is applied to the monster's facing, so the fireball is angled
				// relative to the monster.
				result = monster.transform.position + Quaternion.AngleAxis(-30, Vector3.up) * monster.transform.forward * 100;
				result.y = 0.5f;
				cannon.SetDestination(result, true, 0.2f);
				cannon.ShootT9(monster, monster.GetAP(), 0.4f); break;
			case 1: 
				// A positive angle about the up axis turns to the monster's right, so the spread
				// is uneven: 30° left, 40° right.
				result = monster.transform.position + Quaternion.AngleAxis(40, Vector3.up) * monster.transform.forward * 100;
				result.y = 0.5f;
				cannon.SetDestination(result, true, 0.2f);
				cannon.ShootT9(monster, monster.GetAP(), 0.4f); break;
			case 2:
				result.y = 0.5f;
				cannon.SetDestination(result, true, 0.2f);
				cannon.ShootT9(monster, monster.GetAP(), 0.4f); break;
			}
		}
		
		Destroy(this);
	}
}

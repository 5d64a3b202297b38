/*
 * A monster skill that throws three TurtleBlade projectiles in a fan, each aimed 100 units out at
 * height 0.5. One goes 30° to the monster's left, one 40° to its right and one straight ahead.
 * Each deals full AP, passes on through what it hits and shows no hit effect. The component
 * destroys itself right after launching them.
 */
using UnityEngine;
using CustomMethods;
public class SkillTurtleBlade : MonoBehaviour, ISkill {
	private MonsterT9 monster;
	public SkillTurtleBlade() { }
	
	public string GetAnimationName()
	{
		return "blade";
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
			Cannon cannon = Cannon.Create("TurtleBlade");
			// The straight-ahead point is the default, used by the third blade with only its
			// height changed.
			Vector3 result = monster.transform.position + monster.transform.forward * 100;		
			cannon.SetTarget("Ship");
			cannon.SetHitAndGo(true);
			cannon.SetHitEffect(null);
			switch(i)
			{
			case 0: 
				// The rotation is about the monster's position, so the spread follows its
				// facing.
				result = monster.transform.position + Quaternion.AngleAxis(-30, Vector3.up) * monster.transform.forward * 100;
				result.y = 0.5f;
				cannon.SetDestination(result, true, 0.1f);
				cannon.ShootT9(monster, monster.GetAP(), 1.1f); break;
			case 1: 
				// A positive angle about the up axis turns right, so the fan is uneven.
				result = monster.transform.position + Quaternion.AngleAxis(40, Vector3.up) * monster.transform.forward * 100;
				result.y = 0.5f;
				cannon.SetDestination(result, true, 0.1f);
				cannon.ShootT9(monster, monster.GetAP(), 1.1f); break;
			case 2:
				result.y = 0.5f;
				cannon.SetDestination(result, true, 0.1f);
				cannon.ShootT9(monster, monster.GetAP(), 1.1f); break;
			}
		}
		
		// The projectiles are independent objects and outlive this component.
		Destroy(this);
	}
}

using UnityEngine;
using CustomMethods;
/// <summary>
/// One-shot fireball: fires straight ahead, then removes itself in the same call.
/// </summary>
public class SkillFireball : MonoBehaviour, ISkill {
	private MonsterT9 monster;
	public SkillFireball() { }

	public string GetAnimationName()
	{
		return "shot";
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
		Cannon cannon = Cannon.Create("Fireball");
		Vector3 result = monster.transform.position + monster.transform.forward * 100;		
		result.y = 0.5f;
		cannon.SetDestination(result, true, 0.1f);
		cannon.SetTarget("Ship");
		// Adds damage over time at half attack power; the meaning of 5 and 1 rests on Cannon.
		cannon.SetDOT((int)(monster.GetAP() * 0.5f), 5, 1);
		cannon.ShootT9(monster ,monster.GetAP(),0.1f);
		Destroy(this);
	}
}

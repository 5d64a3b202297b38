using UnityEngine;
using CustomMethods;
/// <summary>
/// Freezes the monster, faces the target for 0.8 s, then strikes it directly.
/// </summary>
public class SkillFork : MonoBehaviour, ISkill {
	private MonsterT9 monster;
	private ShipT9 target;
	private bool initialized = false;
	private float timer = 0;
	public SkillFork() { }

	public string GetAnimationName()
	{
		return "sunken";
	}
	public float GetSkillDuration()
	{	return 5f; }
	public bool IsPassive()
	{	return false;	}
	public bool StopAtSkillStart() { return true; }
	public bool IsChasing()
	{	return false;	}
	public bool FreezeAtSkillStart() { return true; }

	void Start ()
	{
	}
	
	void Update ()
	{
		if (initialized) {
			// On losing the target the monster is unfrozen and the component is destroyed.
			if(monster.gameObject == null || target == null || (target != null && target.IsDead()))
			{
				if (monster != null) monster.motor.Freeze(false);
				Destroy(this);
				return;
			}
			monster.motor.LookAt(target.transform.position);
			timer -= Time.deltaTime;
			if (timer <= 0) {
				Cannon cannon = Cannon.Create("empty");
				cannon.SetTarget("Ship");
				cannon.SetDestination(target.gameObject, false);
				cannon.SetHitEffect("WaterFall");
				cannon.ShootT9(monster, monster.GetAP());
				// Unfreeze must come before Destroy, since nothing else on this path releases the
				// freeze.
				monster.motor.Freeze(false);
				Destroy(this);
			}
		}
	}
	
	public void apply (MonsterT9 monster)
	{		
		this.monster = monster;
		target = monster.GetTargetShip();
		this.monster.motor.Freeze(true);
		timer = 0.8f;
		initialized = true;
	}
}

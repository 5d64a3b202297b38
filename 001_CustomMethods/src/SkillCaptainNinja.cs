/*
 * A monster skill that plays a wind-up animation and then makes one dash straight through its
 * target ship, hitting the ship shortly after the dash begins. apply sets the monster and target
 * ship that Update reads every frame. Update acts as a small state machine with three counters:
 * delay waits for an animation to finish, dashing drives the slide, and loop counts the dash
 * passes left. CleanUp ends the skill when all three are spent or when the monster, its motor or
 * the ship is gone.
 */
using UnityEngine;
using System.Collections;
using CustomMethods;
public class SkillCaptainNinja : MonoBehaviour, ISkill {
	private ShipT9 ship;
	private MonsterT9 monster;
	private bool running = false;
	private float delay = 0;
	private float dashing = 0;
	private float dashingSpeed = 0.3f;
	private Vector3 originPos;
	private Vector3 targetPos;
	private GameObject effect;
	/// <summary>
	/// Number of dash passes. Each pass decrements it, so the value 1 gives exactly one dash.
	/// </summary>
	private int loop = 1;
	public SkillCaptainNinja() { }

	public string GetAnimationName()
	{
		return string.Empty;
	}
	public float GetSkillDuration()
	{	return 1.5f; }
	public bool IsChasing()
	{	return false;	}
	public bool IsPassive()
	{	return false;	}
	public bool StopAtSkillStart() { return true; }
	public bool FreezeAtSkillStart() { return true; }

	void Start ()
	{
	}
	
	void Update ()
	{
		if (monster.GetPause()) return;
		if (running) {
			if (monster == null || monster.motor == null) {
				CleanUp();
				return;
			}
			// The skill only ends once the last pass's animation wait and slide have both run out.
			if(loop <= 0 && delay <= 0f && dashing <= 0f) {
				CleanUp();
				return;
			}

			if (dashing > 0f) {
				dashing -= Time.deltaTime;
				// The slide moves linearly. With dashingSpeed 0.3 and 0.15 s left, t = (0.3 -
				// 0.15) / 0.3 = 0.5, which puts the monster midway. Vector3.Lerp clamps t, so
				// overshooting below zero still ends exactly at targetPos.
				monster.transform.position = Vector3.Lerp(originPos, targetPos,(dashingSpeed - dashing) / dashingSpeed);
			}
			// The slide keeps moving while delay counts down. A new pass starts only when delay is
			// spent.
			if (delay > 0f) {
				delay -= Time.deltaTime;
				return;
			}
			if (ship == null || ship.IsDead()) {
				CleanUp();
				return;
			}
		
			ship.motor.Stop();
			monster.AutoTargetLookAt(false);	
			monster.animation.wrapMode = WrapMode.Once;
			monster.animation.Play("ninja_002");
			delay = monster.animation.GetClip("ninja_002").length;
			// The start point is offset from the ship on the ground plane, with x and z each
			// within ±2.
			originPos = ship.transform.position + new Vector3(Mathf.Cos(Random.Range(0, 360)) * 2,0, Mathf.Sin(Random.Range(0, 360)) * 2);
			// The end point mirrors the offset to the other side at twice the length. For example,
			// an offset of (1,0,-2) gives an end offset of (-2,0,4).
			targetPos = ship.transform.position + (ship.transform.position - originPos) * 2;
			monster.transform.position = originPos;
			dashing = dashingSpeed;
			
			StartCoroutine(DelayEffect(LookAt()));
			// The next pass waits for the longer of the attack clip and the slide.
			delay = Mathf.Max(dashing, delay);
			loop--;
		}
	}
	/// <summary>
	/// Waits 0.15 s into the dash, then spawns the slash effect one unit above the ship, turned to
	/// the dash angle. It then deals the monster's AP to the ship.
	/// </summary>
	IEnumerator DelayEffect(float angle)
	{
		yield return new WaitForSeconds(0.15f);
		GameObject obj = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.EFFECT, "captain_ninja");
		obj.transform.position = ship.transform.position + Vector3.up;
		ParticleSystem[] pss = obj.GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem ps in pss) {
			ps.startRotation = angle;
			ps.Play();
		}
		
		ship.Hit(monster.GetAP(), monster, EffectType.ATTACKED, true);
	}
	/// <summary>
	/// Turns the monster to face along the dash. A 360° step always reaches the target rotation in
	/// one call.
	/// </summary>
	float LookAt ()
	{
		float angle = Util.Angle (Vector3.forward, targetPos - originPos, Vector3.up);
		monster.transform.rotation = Quaternion.RotateTowards (transform.rotation, Quaternion.Euler (0, angle, 0), 360f);
		return angle;
	}
	void CleanUp()
	{
		running = false;
		// Restores the automatic facing that the dash turned off.
		monster.AutoTargetLookAt(true);
		Destroy(this);
	}

	public void apply (MonsterT9 monster)
	{		
		this.monster = monster;
		ship = monster.GetTargetShip();

		// Without a target ship the skill ends at once and nothing is played.
		if (ship) {
			monster.animation.wrapMode = WrapMode.Once;
			monster.animation.Play("ninja_001");
			delay = monster.animation.GetClip("ninja_001").length;
			running = true;
		}
		else CleanUp();
	}

	/// <summary>
	/// Spawns the effect at the ship and deals the monster's AP, but only while the skill is
	/// running and the ship is alive.
	/// </summary>
	void Hit()
	{
		if (!running) return;
		if (ship == null || ship.IsDead()) {
			CleanUp();
			return;
		}

		GameObject effect = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.EFFECT, "captain_ninja");
		effect.transform.position = ship.transform.position;
		ship.Hit(monster.GetAP(), monster, EffectType.ATTACKED, true);
	}
}

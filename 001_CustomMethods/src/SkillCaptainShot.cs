/*
 * A three-phase monster shot driven by the shot_001 to shot_003 clips. apply caches the clips and
 * a threshold time for each, then plays the first. Update adds frame time to totalTime. When the
 * first threshold passes, it plays the second clip and fires a fireball ahead for 70% of AP. When
 * the second threshold passes, it plays the third clip and schedules the component's destruction
 * once that clip ends.
 */
using UnityEngine;
using CustomMethods;
public class SkillCaptainShot : MonoBehaviour, ISkill {
	private MonsterT9 monster;
	private AnimationClip[] clips;
	private float[] clipTimes;
	private bool running = false;
	private float totalTime;
	private int skillPhase;
	public SkillCaptainShot() { }

	public string GetAnimationName()
	{
		return string.Empty;
	}
	public float GetSkillDuration()
	{	return 3f; }
	public bool IsPassive()
	{	return false; }
	public bool StopAtSkillStart() { return true; }
	public bool FreezeAtSkillStart() { return true; }
	public bool IsChasing()
	{	return false;	}

	void Start ()
	{
	}
	
	void Update ()
	{
		if (running) {
			totalTime += Time.deltaTime;
			// skillPhase starts at 1, so the first check uses clipTimes[0] and the second uses
			// clipTimes[1].
			if (totalTime >= clipTimes[skillPhase - 1]) {
				if (skillPhase == 1) {
					skillPhase++;	
					// The phase has already advanced here. With no target, the second clip and the
					// shot are skipped, but the third phase still follows.
					if(monster.GetTarget() == null) return;
					
					monster.animation.wrapMode = WrapMode.Once;
					monster.animation.Play(clips[skillPhase - 1].name);
					Cannon cannon = Cannon.Create("Fireball");
					Vector3 result = monster.transform.position + monster.transform.forward * 100;		
					result.y = 3;
					cannon.SetDestination(result, true, 0.1f);
					cannon.SetTarget("Ship");
					cannon.ShootT9(monster ,(int)(monster.GetAP() * 0.7f), 0.1f);
				} else {
					monster.animation.wrapMode = WrapMode.Once;
					monster.animation.Play(clips[skillPhase].name);
					running = false;
					// The extra 0.1 s lets the last clip finish before the component goes.
					Destroy(this, clips[skillPhase].length + 0.1f);
				}
			}
		}
	}
	
	public void apply (MonsterT9 monster)
	{		
		this.monster = monster;
		
		clipTimes = new float[] {0,0,0};
		clips = new AnimationClip[3];
		for(int i = 0 ; i < 3 ; i++)
		{
			clips[i] = monster.animation.GetClip("shot_00" + (i+1));
			clips[i].wrapMode = WrapMode.Once;
			// Each threshold adds only the previous clip's length. For lengths 1, 0.5 and 0.8 this
			// gives {1, 1.5, 1.3}, so phase one ends at 1 s and phase two at 1.5 s.
			clipTimes [i] = clips [i].length + (i > 0 ? clips[i-1].length : 0);
		}
		
		monster.animation.wrapMode = WrapMode.Once;
		monster.animation.Play(clips[0].name);
		skillPhase = 1;
		running = true;
	}
}

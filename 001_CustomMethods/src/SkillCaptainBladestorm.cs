/*
 * Runs a three-stage attack driven by timers in Update: a start clip, a looping clip held for
 * three seconds, and a closing clip. While the loop runs, it deals damage every half second. apply
 * must be called first: it loads the clips, builds a capsule VisualField whose enter and exit
 * events keep nearTargets in sync, plays the start clip and sets running. Each tick shoots a
 * Fireball toward the monster's current target and also hits every Ship in range, both for 70% of
 * the monster's attack power. Once the closing clip starts, the component destroys itself after
 * that clip's length plus 0.1 seconds.
 */
using UnityEngine;
using System.Collections.Generic;
using CustomMethods;

/// <summary>
/// 캡틴 5스킬
/// </summary>
public class SkillCaptainBladestorm : MonoBehaviour, ISkill {

    private MonsterT9 monster;    
    
    private AnimationClip[] clips;      // 순환 애니, 마무리 애니
    private float[] clipTimes;          // 애니 재생 시간
    private bool running;               // 스킬 사용중인 지
    private float totalTime;               // 재생 시간
    /// <summary>
    /// Indexes clips and clipTimes. It stops at 2 because reaching 2 clears running.
    /// </summary>
    private int skillPhase;             // 단계 -> (0:시작동작, 1:순환동작, 2:마무리동작)
    private float shotTime;             // 샷 시간

    private VisualField vf;                     // 타겟 인식범위
    /// <summary>
    /// Keyed by instance id so OnExit removes exactly the entry OnEnter added.
    /// </summary>
    private Dictionary<int, GameObject> nearTargets;    // 근처 타겟
    private GameObject effect;

    private float shotPeriod = 0.5f;     // 공격 주기

	// Use this for initialization
	void Start () {
	}

    /// <summary>
    /// skill phase
    /// 0 : 시작 동작
    /// 1 : 순환 동작
    /// 2 : 종료 동작
    /// </summary>
    void Update()
    {
        if (running)
        {
            totalTime += Time.deltaTime;
            // totalTime is reset at each phase change, so each phase is timed on its own. Phase 1
            // ends after 3 seconds of accumulated deltaTime, whatever its clip's length.
            if (totalTime >= clipTimes[skillPhase])
            {
                totalTime = 0.0f;
                ++skillPhase;
                if(skillPhase == 1)
                {
                    monster.animation.wrapMode = WrapMode.Loop; 
                    monster.animation.Play(clips[skillPhase].name); 
                    Debug.Log("*******************!!!!!!!!!!!!!!! Play : "+clips[skillPhase].name);
                }
                else
                {
                    monster.animation.wrapMode = WrapMode.Once; 
                    monster.animation.Play(clips[skillPhase].name); 
                    Debug.Log("*******************!!!!!!!!!!!!!!! Play : "+clips[skillPhase].name);
                    running = false;
                    Destroy(this, clips[skillPhase].length + 0.1f);
                }
            }

            if(skillPhase == 1)
            {
                // The effect is created once, on the first frame of phase 1, and attached to this
                // skill.
                if (effect == null)
                {
                    effect = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.EFFECT, "captain_bladestorm");
                    this.Attach(effect);
                }
                shotTime += Time.deltaTime;
                if (shotTime >= shotPeriod)
                {
                    shotTime = 0.0f;
                    
                    if (monster.GetTarget() != null)
                    {
                        Cannon shot = Cannon.Create("Fireball");
                        // The direction is normalized, scaled to 100, and then y is forced to 3.
                        // For example, a target 5 units along +x gives (100, 3, 0).
                        Vector3 dest = (monster.GetTarget().transform.position - monster.transform.position).normalized;
                        dest *= 100.0f;
                        dest.y = 3.0f;
                        shot.SetDestination(dest, true, 0.1f);
                        shot.SetTarget("Ship", null);
                        // The cast truncates: an AP of 15 gives 10.5, so the shot deals 10.
                        shot.ShootT9(monster, (int)(monster.GetAP() * 0.7f), 0.1f);
                    }
                    // Ships in range take the same damage directly, separate from the fireball.
                    // Entries whose objects were destroyed compare equal to null and are skipped.
                    foreach (GameObject target in nearTargets.Values)
                    {
                        if (target != null)
                        {
                            target.transform.parent.GetComponent<ShipT9>().Hit((int)(monster.GetAP() * 0.7f),
                                                                               monster,
                                                                               EffectType.ATTACKED,
                                                                               true);
                        }
                    }
                }
            }
        }
    }

    void OnEnter(GameObject obj)
    {
        if (obj.CompareTag("Ship"))
        {
            nearTargets.Add(obj.GetInstanceID(), obj);
        }
    }

    void OnExit(GameObject obj)
    {
        if (obj.CompareTag("Ship"))
        {
            nearTargets.Remove(obj.GetInstanceID());
        }
    }

    /// <summary>
    /// Apply Skill
    /// </summary>
    /// <param name="monster"></param>
    public void apply(MonsterT9 monster)
    {
        this.monster = monster;
        
        clipTimes = new float[3];
        clips = new AnimationClip[3];

        for (int i = 0; i < 3; ++i)
        {
            // The expected clip names are bladestorm_001 to bladestorm_003. All three must exist,
            // because their lengths and names are read below.
            clips[i] = monster.animation.GetClip("bladestorm_00" + (i + 1));
            clips[i].wrapMode = WrapMode.Once;
        }
        
        clipTimes[0] = clips[0].length;
        // The loop stage uses this fixed time, and the Loop wrap mode set in Update repeats its
        // clip until the time runs out.
        clipTimes[1] = 3f;
        clipTimes[2] = clips[2].length;

        vf = VisualField.Create("BladeStormRange", ColliderType.Capsule, 10.0f, 3.0f, false);
        vf.OnEnter += OnEnter;
        vf.OnExit += OnExit;
        this.Attach(vf);
        nearTargets = new Dictionary<int, GameObject>();
        
        monster.animation.wrapMode = WrapMode.Once; 
        monster.animation.Play(clips[0].name);
        Debug.Log("*******************!!!!!!!!!!!!!!! Play : "+clips[0].name);
        skillPhase = 0;
        running = true;
    }

    // skill informantion 

    public string GetAnimationName()
    {
        return string.Empty;
    }

    public float GetSkillDuration()
    {
        return 5.0f;
    }

    public bool IsPassive()
    {
        return false;
    }

    public bool IsChasing()
    {
        return true;
    }

    public bool StopAtSkillStart()
    {
        return true;
    }

    public bool FreezeAtSkillStart()
    {
        return true;
    }
}

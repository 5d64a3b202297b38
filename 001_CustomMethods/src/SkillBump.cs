/*
 * Passive chasing skill that reacts to collisions reported through the monster's skill events.
 * Touching a Ship that is not dashing fires an "empty" shot at it for the monster's attack power
 * and may push the monster away. Touching an Obstacle stops the monster and counts the contact.
 * apply must run first to store the monster and subscribe to its events. collisionCount tracks
 * obstacle contacts, so the push is skipped while the monster is touching an obstacle.
 */
using UnityEngine;

public class SkillBump : MonoBehaviour, ISkill {

    private MonsterT9 monster;

    /// <summary>
    /// Rises on each Obstacle enter and falls on each Obstacle exit.
    /// </summary>
    private int collisionCount = 0;

    public string GetAnimationName() 
    {
        return "move";
    }

    public float GetSkillDuration()
    {
        return 0.0f;
    }

    public bool IsPassive()
    {
        return true;
    }

    public bool IsChasing()
    {
        return true;
    }

    public bool StopAtSkillStart()
    {
        return false;
    }

    public bool FreezeAtSkillStart()
    {
        return false;
    }

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
	}
	
    public void apply(MonsterT9 monster)
    {
        this.monster = monster;
        monster.OnSkillEvent += OnSkillEvent;
    }

    void OnSkillEvent(SkillEventType type, object[] values)
    {
        switch (type)
        {
            case SkillEventType.CollisionEnter:
                // values[0] should hold the other GameObject; the as cast yields null for any
                // other type.
                CollisionEnter(values[0] as GameObject);
                break;
            case SkillEventType.CollistionExit:
                CollisionExit(values[0] as GameObject);
                break;
        }
    }
    /// <summary>
    /// 현재 타겟에 대한 충돌을 처리한다.
    /// </summary>
    /// <param name="target"></param>
    void CollisionEnter(GameObject target)
    {
        if (target.CompareTag("Ship"))
        {
            if (!target.transform.parent.GetComponent<ShipT9>().motor.IsDashing())
            {
                Cannon shot = Cannon.Create("empty");
                shot.SetTarget("Ship", null);
                shot.SetHitEffect("TurtleFire");
                shot.SetDestination(target, false, 0.03f);
                shot.ShootT9(monster, monster.GetAP(), 0f);
                
                // 미는 방향은 장애물의 중심기준 맞은 풀렛 방향의 정반대
                if (collisionCount <= 0)
                {
                    // The push point lies three times the ship-to-monster offset beyond the
                    // monster. For example, a monster at (0,0,0) and a ship at (1,0,0) give
                    // (-3,0,0).
                    monster.motor.Push(monster.transform.position + (monster.transform.position - target.transform.position) * 3.0f);
                }
            }
        }
        else if (target.CompareTag("Obstacle"))
        {
            collisionCount++;
            monster.motor.Stop();
            
        }
    }
    /// <summary>
    /// 현재 타겟이 벗어났는지 검출한다.
    /// </summary>
    /// <param name="target"></param>
    void CollisionExit(GameObject target)
    {
        if (target.CompareTag("Obstacle"))
        {
            collisionCount--;
        }
    }
}

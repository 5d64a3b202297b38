/*
 * A dash strike at the ship's target monster. apply starts the skill only if the target is within
 * 15 units; otherwise it sends the ship on an attack move and removes itself. While running,
 * Update dashes the ship toward the monster each frame. The strike fires on a Hit skill event from
 * the target's Monster-tagged collider, or when the ship comes within 0.5 units. The strike deals
 * 180% of AP, spawns a slash effect at the monster's head, dashes the ship ten units forward and
 * cleans up.
 */
using UnityEngine;
using DG.Tweening;
using CustomMethods;

public class SkillNinja : MonoBehaviour
{
    // Skill Owner
    private ShipT9 ship;

    // 일본도가 날아갈 타겟 좌표
    private MonsterT9 monster;

    private GameObject effect;

    private bool running;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

        if (running)
        {
            // If the target vanishes or dies mid-dash, the skill ends without a strike.
            if(monster == null || monster.IsDead())
            {
                CleanUp();
                return;
            }

            ship.motor.Dash(monster.transform.position);

            if (Vector3.Distance(ship.transform.position, monster.transform.position) < 0.5f)
            {
                HitOnTarget(null, true);
            }

        }
    }

    private void CleanUp()
    {
        running = false;
        Remove();
    }

    private void Remove()
    {
        // Unity's bool conversion is false for a destroyed object, so an effect that is already
        // gone is skipped.
        if (effect)
        {
            Destroy(effect);
        }
        Destroy(this);
    }

    public bool apply(ShipT9 ship)
    {
        this.ship = ship;
        monster = ship.GetTargetMonster();

        // Uses Unity's bool conversion, so a missing or destroyed ship or monster goes straight to
        // CleanUp.
        if (ship && monster)
        {
            if (Vector3.Distance(ship.transform.position, monster.transform.position) <= 15)
            {
                ship.OnSkillEvent += OnSkillEvent;

                effect = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.SKILL, "speed_boost");
                this.Attach(effect);

                running = true;
                return true;
            }
            else
            {
                ship.MoveTo(monster.transform.position, ShipMovementTactic.ATTACK_MOVE);
            }
        }

        CleanUp();
        return false;
    }

    private void OnSkillEvent(SkillEventType type, object[] values)
    {
        switch (type)
        {
            case SkillEventType.Hit:
                HitOnTarget(values[0] as GameObject);
                break;
        }
    }

    private void HitOnTarget(GameObject other, bool force = false)
    {

        // running is cleared before the strike, so it fires only once even if the proximity check
        // and the Hit event both trigger.
        if (!running)
        {
            return;
        }

        // With force set, the tag test is skipped, so other may be null.
        if (force || (other.CompareTag("Monster")
            && monster == other.transform.parent.GetComponent<MonsterT9>()))
        {

            running = false;
            ship.OnSkillEvent -= OnSkillEvent;

            var effect = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.EFFECT, "self_ninjaslice");
            effect.transform.position = monster.GetHeadPosition();

            // Damage is 180% of GetAP. For example, AP 50 gives 90.
            monster.Hit((int)(ship.GetAP() * 1.8f), ship, EffectType.ATTACKED, true);
            ship.motor.Dash(ship.transform.position + ship.transform.forward * 10f);

            CleanUp();
        }
    }
}

/*
 * Applies damage or healing over time. After Init, it adds up frame time, and each time the period
 * passes it hits or heals the target according to type. It lowers count after each tick and
 * removes itself when count runs out or the target dies.
 */
using UnityEngine;
using System.Collections.Generic;

public class Dot : MonoBehaviour
{
    bool initialized;
    int damage;
    int count;
    float period;
    EffectType effectType;

    float deltaTime;

    static Dictionary<string, int> mq;
    string type;

    IUnitShootee target;
    IUnitShooter shooter;

    public void Init(IUnitShooter shooter, IUnitShootee target, string type, int damage, int count, float period, EffectType effectType = default(EffectType))
    {
        this.shooter = shooter;
        this.target = target;
        this.damage = damage;
        this.count = count;
        this.period = period;
        this.type = type;
        this.effectType = effectType;
        initialized = true;
    }

    void Update()
    {
        if (!initialized)
            return;
        if (target.IsDead() || count <= 0)
        {
            // Only this component is destroyed, not its game object, and the removal takes effect
            // after the current frame's update.
            UnityEngine.Object.Destroy(this);
        }
        deltaTime += Time.deltaTime;
        if (deltaTime >= period)
        {
            // Any type other than "deal" or "heal" still uses up a tick without any effect.
            switch (type)
            {
                case "deal":
                    target.Hit(damage, shooter, effectType, false);
                    break;
                case "heal":
                    target.Heal(damage, shooter, effectType, null);
                    break;
            }
            count -= 1;
            deltaTime = 0f;
        }
    }
}

/*
 * An area-damage skill. apply places a sphere VisualField five units in front of the ship and
 * spawns a ground effect and a raised effect at that spot. A dictionary of monsters inside the
 * field is kept up to date by the field's enter and exit events and by each monster's destroy
 * event. Update damages every tracked monster every 1.5 seconds until six seconds have passed,
 * then destroys the field, both effects and the component.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillMeteor : MonoBehaviour
{

    private ShipT9 ship;
    private Vector3 skillPosition;
    private VisualField vf;
    /// <summary>
    /// Keyed by the instance ID of the Monster-tagged object, which is a child of the MonsterT9.
    /// </summary>
    private Dictionary<int, MonsterT9> targets;
    private GameObject effect1;
    private GameObject effect2;

    private bool running;
    private float timer;
    private float deltaTime;
    private float period;

    void OnDestroy()
    {

        // Null checks are needed because CleanUp has usually destroyed these already before this
        // runs.
        if (effect1 != null)
        {
            Destroy(effect1);
        }

        if (effect2 != null) {
            Destroy(effect2);
        }
      

    }

    // Use this for initialization
    void Start()
    {
        // The target table is created here rather than in apply.
        targets = new Dictionary<int, MonsterT9>();
    }

    private void CleanUp()
    {
        Destroy(vf.gameObject);
        Destroy(effect1);
        Destroy(effect2);
        Destroy(this);
    }

    public bool apply(ShipT9 ship)
    {
        this.ship = ship;
        skillPosition = ship.transform.position + ship.transform.forward * 5f;

        vf = VisualField.Create("ShotArea", ColliderType.Sphere, 10f, 5f, false);
        vf.transform.position = skillPosition;
        vf.OnEnter += new VisualFieldDelegate(OnEnter);
        vf.OnExit += new VisualFieldDelegate(OnExit);

        timer = 6f;
        period = 1.5f;

        Fire();

        return true;
    }

    /// <summary>
    /// A destroyed monster is handled as if it had left the field, passing the MonsterT9's own
    /// gameObject.
    /// </summary>
    public void OnDestroyMonster(MonsterT9 mon)
    {
        OnExit(mon.gameObject);
    }

    private void OnExit(GameObject obj)
    {
        if (obj.CompareTag("Monster"))
        {
            if (targets.ContainsKey(obj.GetInstanceID()))
            {
                MonsterT9 mon = obj.transform.parent.GetComponent<MonsterT9>();
                mon.OnDestroyMonster -= new DestroyMonsterDelegate(OnDestroyMonster);
                targets.Remove(obj.GetInstanceID());
            }
        }
    }

    private void OnEnter(GameObject obj)
    {
        if (obj.CompareTag("Monster"))
        {
            MonsterT9 mon = obj.transform.parent.GetComponent<MonsterT9>();
            mon.OnDestroyMonster += new DestroyMonsterDelegate(OnDestroyMonster);

            // Re-entry overwrites the same key, so a monster appears at most once per instance ID.
            if (!targets.ContainsKey(obj.GetInstanceID()))
            {
                targets.Add(obj.GetInstanceID(), mon);
            }
            else
            {
                targets[obj.GetInstanceID()] = mon;
            }
        }
    }

    void Update()
    {
        if (running)
        {
            timer -= Time.deltaTime;

            if (timer <= 0f)
            {
                running = false;
                CleanUp();
                return;
            }

            // deltaTime is preset to period in Fire, so the first hit lands on the first running
            // frame. Hits then fall at about 0, 1.5, 3 and 4.5 seconds.
            deltaTime += Time.deltaTime;

            if (deltaTime >= period)
            {
                deltaTime = 0f;
                Hit();
            }
        }
    }

    private void Hit()
    {
        foreach (MonsterT9 mon in targets.Values)
        {
            // Each hit is 20% of the caster's GetAP. For example, AP 50 gives 10 damage to each
            // monster in the area.
            mon.Hit((int)(ship.GetAP() * 0.2f), ship, EffectType.ATTACKED, true);
        }
    }

    private void Fire()
    {
        Vector3 pos = skillPosition;

        effect1 = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.EFFECT, "shot_area_01");
        // Both effects share the field's X and Z. Only their height differs: 0.1 for the ground
        // effect and 7 for the one above.
        pos.y = 0.1f;
        effect1.transform.position = pos;

        effect2 = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.EFFECT, "shot_area_02");
        pos.y = 7f;
        effect2.transform.position = pos;

        deltaTime = period;

        running = true;
    }
}

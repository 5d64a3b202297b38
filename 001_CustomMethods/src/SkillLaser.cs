/*
 * A ship skill that fires a laser beam for five seconds. apply spawns the "Laser" and "LaserHit"
 * prefabs, hands the laser to this.Attach and connects a trigger collider to OnUnitEnter and
 * OnUnitExit. When a Monster-tagged collider enters, the ship is stopped, turned toward it and
 * frozen. While a monster is locked, Update turns the beam toward it, stretches the beam to its
 * distance and deals damage every half second. When the timer runs out the component destroys
 * itself, and OnDestroy plays a sound, unfreezes the ship and destroys both spawned objects.
 */
using UnityEngine;
using CustomMethods;

public class SkillLaser : MonoBehaviour
{
    private ShipT9 ship;
    private bool running;
    private float timer;
    private GameObject laser;
    private LineRenderer lineRenderer;
    private ParticleSystem trailParticle;
    private GameObject monster;
    private float monsterDistance;
    private GameObject laserHitEffect;

    private GameObject colliderObj;
    private CollisionDetector cd;
    private bool takeOverControl;
    private bool mouseDown;
    private float damageTimer;

    /// <summary>
    /// Beam length while no monster is locked. SetLength also uses it as the reference length for
    /// scaling the trail lifetime.
    /// </summary>
    private float DEFAULT_LENGTH = 20f;
    private float DEFAULT_TRAIL_LIFETIME = 3f;
    private float DAMAGE_PERIOD = 0.5f;
    /// <summary>
    /// Far-away parking spot for the hit effect. SetLength only moves the effect while a monster is
    /// set, so until then it stays out of view.
    /// </summary>
    private Vector3 laserHitEffectDefaultPos = new Vector3(-1000f, -1000f, -1000f);

    // Use this for initialization
    void Start()
    {

    }



    /// <summary>
    /// Needs monster to be non-null. It is only called from OnUnitEnter, right after monster is
    /// assigned.
    /// </summary>
    private void LockShip()
    {
        ship.motor.Stop();
        ship.motor.LookAt(monster.transform.position);
        ship.motor.Freeze(true);
    }

    private void UnlockShip()
    {
        ship.motor.Freeze(false);
    }

    private void OnUnitEnter(Collider other)
    {
        // Only Monster-tagged colliders lock the ship. A second monster entering replaces the
        // first one and locks the ship again.
        if (other.CompareTag("Monster"))
        {
            monster = other.gameObject;
            LockShip();
        }
    }

    private void OnUnitExit(Collider other)
    {
        // Only the currently locked monster releases the beam. The length then snaps back to
        // DEFAULT_LENGTH.
        if (monster == other.gameObject)
        {
            monster = null;
            SetLength(DEFAULT_LENGTH);
        }
    }

    private void SetLength(float length)
    {
        lineRenderer.SetPosition(0, new Vector3(0f, 0f, length));
        // Trail lifetime grows in step with beam length. For example, length 10 gives 3 * (10 /
        // 20) = 1.5 seconds, and the default length 20 gives 3 seconds.
        trailParticle.startLifetime = DEFAULT_TRAIL_LIFETIME * (length / DEFAULT_LENGTH);

        if (monster != null)
        {
            laserHitEffect.transform.localPosition = new Vector3(0f, 0f, length);
        }
    }

    private void LookAt()
    {
        Vector3 targetDir = monster.transform.position - transform.position;
        // Rotates only around the Y axis, by at most 360 * 3.333 ≈ 1200 degrees per second, so a
        // full turn takes about 0.3 seconds.
        transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.Euler(0, Util.Angle(Vector3.forward, targetDir, Vector3.up), 0), 360 * Time.deltaTime * 3.3333333f);
    }

    // Update is called once per frame
    void Update()
    {

        if (running)
        {
            timer -= Time.deltaTime;
            damageTimer -= Time.deltaTime;

            if (monster != null)
            {
                LookAt();
                SetLength(Vector3.Distance(transform.position, monster.transform.position));

                // damageTimer starts at 0 and keeps dropping while nothing is locked, so the first
                // hit lands on the first frame a monster is tracked. After that, hits come every
                // 0.5 seconds.
                if (damageTimer <= 0)
                {
                    // The MonsterT9 lives on the parent of the tagged collider object. Damage is
                    // 20% of APTotal, so APTotal 100 gives 20 per hit, at most about ten hits over
                    // the five seconds.
                    monster.transform.parent.gameObject.GetComponent<MonsterT9>().Hit((int)(ship.prop.APTotal * 0.2f), ship, EffectType.ATTACKED, true);
                    SoundManager.PlaySfx("12_17");
                    damageTimer = DAMAGE_PERIOD;
                }
            }
        }

        // Destroying the component is what triggers OnDestroy, which does the real teardown.
        if (timer <= 0)
        {
            CleanUp();
        }
    }

    /// <summary>
    /// This also runs when apply rejects the cast, and when SkillManager destroys a running laser
    /// to recast it, so the ship is unfrozen in every case.
    /// </summary>
    void OnDestroy()
    {
        SoundManager.PlaySfx("12_16");
        UnlockShip();
        Destroy(laserHitEffect);
        Destroy(laser);
    }


    private void CleanUp()
    {
        Destroy(this);
    }


    public bool apply(ShipT9 ship)
    {
        this.ship = ship;

        // Refuses when the target monster is 20 or more units away. With no target monster at all,
        // the beam still fires at its default length.
        if (ship.GetTargetMonster() != null &&  Vector3.Distance(ship.transform.position, ship.GetTargetMonster().gameObject.transform.position) >= 20)
        {
            Destroy(this);
            return false;
        }

        laser = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.EFFECT, "Laser");
        laser.transform.rotation = ship.transform.rotation;
        colliderObj = laser.transform.FindChild("Collider").gameObject;
        colliderObj.layer = LayerMask.NameToLayer("NonCollision");

        cd = colliderObj.AddComponent<CollisionDetector>();
        cd.OnEnterTrigger += new TriggerDelegate(OnUnitEnter);
        cd.OnExitTrigger += new TriggerDelegate(OnUnitExit);

        lineRenderer = laser.transform.FindChild("Line").GetComponent<LineRenderer>();
        trailParticle = laser.transform.FindChild("Trail").GetComponent<ParticleSystem>();

        laserHitEffect = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.EFFECT, "LaserHit");
        // The effect is parented to the line first and then given a world position, which parks it
        // at the far-away default spot.
        laserHitEffect.transform.parent = lineRenderer.transform;
        laserHitEffect.transform.localPosition = Vector3.zero;
        laserHitEffect.transform.position = laserHitEffectDefaultPos;

        // Offset of one unit up and one unit forward, passed to this.Attach along with the laser.
        this.Attach(laser, new Vector3(0f, 1f, 1f));

        SetLength(DEFAULT_LENGTH);

        running = true;
        // Total beam lifetime in seconds, counted down in Update.
        timer = 5f;

        // 12_15
        // 레이저 시작
        SoundManager.PlaySfx("12_15");

        return true;
    }
}

/*
 * Drives one ship of a four-slot fleet in a Unity battle: each frame it advances the reload timer
 * and skill gauge, picks a monster target from the enemies its trigger fields have seen, steers
 * through a BoatControl motor, and fires or casts skills when ready. Create builds the game object
 * and runs Init, whose ordered setup registers the ship by slot in the static Fleet and
 * FleetObjects arrays; slot 0 is the leader. Those static arrays, together with battleStates and
 * the formation distances, are shared by every ship, so the leader's FleetMoveTo and
 * SetBattleState order the followers directly. Hit and Heal change prop.HP, and once Update sees
 * HP at or below zero, Die empties the slot and leaves a DeadCross marker in its place.
 */
using System.Collections;
using System.Collections.Generic;
using CustomMethods;
using UnityEngine;

public class ShipT9 : MonoBehaviour, IUnitShootee, IUnitShooter
{
    /// <summary>
    /// Written by every MoveTo call; AttackAI reads it to decide whether an engaged ship halts once
    /// the target is in range or keeps closing in.
    /// </summary>
    public ShipMovementTactic movementTactic;
    public static ShipT9 leader;
    public static ShipT9 supporter;
    public BoatControl motor;
    /// <summary>
    /// Stays -2 until Init assigns the slot 0–3. It indexes Fleet, FleetObjects, battleStates,
    /// DeadCrosses and feedSkillWeight, and IsLeader is false while it is -2.
    /// </summary>
    public int shipIndex = -2;
    public ShipProperty prop;
    /// <summary>
    /// Set last in Init; Update and LateUpdate return early until then, so no per-frame logic runs
    /// on a half-built ship.
    /// </summary>
    private bool initialized = false;
    /// <summary>
    /// Seconds since the last shot. Attack resets it to 0, and UpdateGauges divides it by
    /// ReloadTotal to get the reload fraction.
    /// </summary>
    private float totalDeltaTime;
    private bool dying = false;
    private bool pause;
    /// <summary>
    /// Set when an object tagged Obstacle enters the ship's own range and cleared only when that
    /// same object leaves.
    /// </summary>
    public bool stuck;
    public GameObject stuckObj;
    private VisualField visibleRange;
    private VisualField attackRange;
    private VisualField shipRange;
    private VisualField fleetRange;
    private GaugeT9 hpGauge;
    /// <summary>
    /// Used as a set of candidate targets, keyed by the monster's range object with the value
    /// always true; entering the visible or attack field adds a key and leaving either field
    /// removes it.
    /// </summary>
    private Hashtable insightEnemies;
    // 최종 타겟 (컨텐츠간 합의된 타겟)
    private GameObject targetInRange;
    /// <summary>
    /// The MonsterT9 on the parent of targetInRange; both are set and cleared together.
    /// </summary>
    private MonsterT9 targetMonster;
    private GameObject renderObject;
    private ShipDecorator decorator;
    /// <summary>
    /// Absorbs incoming damage before HP does; see CalcShieldedDamage.
    /// </summary>
    private int shieldHP;
    private IUnitShooter lastShooter;
    /// <summary>
    /// One entry per fleet slot, shared by all ships, so the leader can see which followers are
    /// idle.
    /// </summary>
    public static ShipBattleState[] battleStates = new ShipBattleState[4];

    public static ShipT9[] Fleet = new ShipT9[4];
    public static GameObject[] FleetObjects = new GameObject[4];
    public static DeadCross[] DeadCrosses = new DeadCross[4];
    /// <summary>
    /// Static formation settings shared by the whole fleet; SetFleetAttackFormation overwrites both
    /// distances.
    /// </summary>
    public static bool FleetAttackFormation = false;
    public static float FleetFormationBackDistance = 5.5f;
    public static float FleetFormationLeftDistance = 5f;
    private SwingShip swing;
    public static Motor head = null;
    public float reloadValue;
    private Vector3 destPosition;
    private float applyHealCheckTime = 0;
    /// <summary>
    /// Per-slot bonus to the follower's skill roll in ApplySkillByFellow: it grows by 50 on each
    /// call and drops back to 0 once a roll gets past the thresholds.
    /// </summary>
    private int[] feedSkillWeight = new int[4] { 0, 0, 0, 0 };
    /// <summary>
    /// Both events start with an empty delegate so they can be raised without a null check when
    /// nothing is subscribed.
    /// </summary>
    public event StatusChangedDelegate OnStatusChanged = delegate { };
    public event SkillDelegate OnSkillEvent = delegate { };

    /// <summary>
    /// Freezes the motor and hides the HP gauge; Update returns at once while pause is set.
    /// </summary>
    public void SetPause(bool tf)
    {
        pause = tf;
        motor.Freeze(tf);
        if (hpGauge != null)
        {
            hpGauge.Hide(tf);
        }
    }

    /// <summary>
    /// Instantiates the "S000" ship prefab and adds a DeadCross to it; Die places it where the ship
    /// sank, and GatherFollower moves it in place of the missing ship.
    /// </summary>
    public static DeadCross CreateDeadCross()
    {
        GameObject obj = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.SHIP, "S000");
        return obj.AddComponent<DeadCross>();
    }

    /// <summary>
    ///	함선을 생성합니다.
    /// </summary>
    /// <param name="index">int 인덱스.	(0-3)</param>
    /// <param name="prop">함선 정보.</param>
    /// <param name="initPos">초기 위치.</param>
    public static ShipT9 Create(int index, ShipProperty prop, Vector3 initPos)
    {
        GameObject obj = prop.CreateGameObject();
        // On an active object AddComponent runs Awake at once, so insightEnemies already exists
        // when Init attaches the trigger fields.
        ShipT9 ship = obj.AddComponent<ShipT9>();
        ship.Init(index, prop, initPos);

        return ship;
    }

    /// <summary>
    /// Records the state for this slot. When the leader has a target, every living follower that is
    /// IDLE is sent toward that target with ATTACK_MOVE. UpdateTarget calls this every frame, so
    /// idle followers get the order again each frame.
    /// </summary>
    public void SetBattleState(ShipBattleState state)
    {
        battleStates[shipIndex] = state;

        if (IsLeader() && GetTarget() != null)
        {
            for (int i = 1; i < 4; i++)
            {
                if (Fleet[i] != null && !Fleet[i].IsDead() && battleStates[i] == ShipBattleState.IDLE)
                {
                    Fleet[i].MoveTo(GetTarget().transform.position, ShipMovementTactic.ATTACK_MOVE);
                }
            }
        }
    }

    private float stateTime;
    GameObject stateEffect;
    private ShooteeStateType curState = ShooteeStateType.NONE;

    public void SetState(ShooteeStateType type, float time = 0)
    {
    }

    /// <summary>
    /// Resets the state timer; STUN and SLEEP also destroy their visual effect.
    /// </summary>
    void ClearState(ShooteeStateType type)
    {
        stateTime = 0;
        switch (type)
        {
            case ShooteeStateType.NONE:
                break;
            case ShooteeStateType.STUN:
                Destroy(stateEffect);
                break;
            case ShooteeStateType.SLEEP:
                Destroy(stateEffect);
                break;
        }
    }

    /// <summary>
    /// Order matters: the slot and shipIndex are set before InitMotor, InitGauges and
    /// InitVisualFields, which branch on IsLeader. InitDecorator runs early to provide
    /// renderObject, and initialized is set last.
    /// </summary>
    private void Init(int index, ShipProperty prop, Vector3 initialPos)
    {
        if (index == 0)
        {
            leader = this;
        }

        Fleet[index] = this;
        FleetObjects[index] = this.gameObject;

        transform.position = initialPos;
        this.prop = prop;
        shipIndex = index;

        // For example, ModelID "A", ID 7 and slot 2 give the name "A_7_2".
        name = prop.ModelID + "_" + prop.ID + "_" + shipIndex;
        tag = "Ship";
        gameObject.layer = LayerMask.NameToLayer("NonCollision");
        PlayAnimation("stand", WrapMode.Loop);
        InitDecorator();
        InitMotor();
        InitProperties();
        InitCollider();
        InitVisualFields();
        InitGauges();
        InitEffect();
        InitSwing();
        // UpdateGauges replaces this on the next frame with a fraction from 0 to 1.
        reloadValue = prop.ReloadTotal;
        initialized = true;
    }
    private void InitSwing()
    {
        swing = gameObject.AddComponent<SwingShip>();
        swing.SetMotor(motor);
    }

    private void InitDecorator()
    {
        decorator = gameObject.GetComponent<ShipDecorator>();
        renderObject = decorator.GetRenderObject();
    }

    public bool IsDead()
    {
        return prop.HP <= 0;
    }

    public int GetAP()
    {
        return prop.APTotal;
    }

    /// <summary>
    /// Attack formation uses a 5 left and 5 back spacing; move formation uses 3 left and 6.5 back.
    /// The ship then re-issues a move to its stored destination with the matching tactic; after a
    /// Stop that destination is the current position.
    /// </summary>
    public void SetFleetAttackFormation(bool tf)
    {
        FleetAttackFormation = tf;

        if (tf)
        {
            FleetFormationLeftDistance = 5f;
            FleetFormationBackDistance = 5f;
        }
        else
        {
            FleetFormationLeftDistance = 3f;
            FleetFormationBackDistance = 6.5f;
        }

        if (FleetAttackFormation)
        {
            MoveTo(destPosition, ShipMovementTactic.ATTACK_MOVE);
        }
        else
        {
            MoveTo(destPosition, ShipMovementTactic.MOVE);
        }
    }

    /// <summary>
    /// Switches between "move" and "stand" only when no clip is playing, so a one-shot "shot" clip
    /// plays to its end first.
    /// </summary>
    private void PlayAnimation()
    {
        if (!animation.isPlaying)
        {
            animation.wrapMode = WrapMode.Loop;
            if (motor.IsMoving())
            {
                PlayAnimation("move", WrapMode.Loop);
            }
            else
            {
                PlayAnimation("stand", WrapMode.Loop);
            }
        }
    }


    /// <summary>
    /// Does nothing if the animation has no clip of that name.
    /// </summary>
    private void PlayAnimation(string clipName, WrapMode mode = WrapMode.Loop)
    {
        if ((bool)animation.GetClip(clipName))
        {
            animation.wrapMode = mode;
            animation.Play(clipName);
        }
    }

    private void InitCollider()
    {
        // A small capsule around the hull, raised one unit; its enter and exit events drive the
        // stuck flags and collision skill events.
        shipRange = VisualField.Create("ShipRange", ColliderType.Capsule, 1f, 1f, true);

        shipRange.SetTag("Ship");
        this.Attach(shipRange, Vector3.up);
        shipRange.OnEnter += OnShipRangeEnter;
        shipRange.OnStay += OnShipRangeStay;
        shipRange.OnExit += OnShipRangeExit;
    }

    private void InitProperties()
    {
        prop.HP = prop.MaxHP;
    }

    /// <summary>
    /// Stop at the end sets destPosition to the spawn position, so a later formation change does
    /// not send the ship anywhere else.
    /// </summary>
    private void InitMotor()
    {
        motor = gameObject.AddComponent<BoatControl>();
        motor.SetShip(this);
        motor.SetShipProperty(prop);
        if (IsLeader())
        {
            motor.SetLeader(true, this);
        }
        Stop();
    }

    private void InitGauges()
    {
        if (IsLeader())
        {
            hpGauge = GaugeT9.CreateHeroHP();
        }
        else
        {
            hpGauge = GaugeT9.CreateShipHP();
        }

        hpGauge.SetOffset(new Vector3(-59, -25, 0));

        // 게이지 좌표 잡기
        hpGauge.SetTarget(this.gameObject);
    }

    private void InitVisualFields()
    {
        // Field height is scaled from the model's y scale times 10; the radius comes from the
        // ship's properties.
        attackRange = VisualField.Create("AttackRange", ColliderType.Capsule, this.gameObject.transform.localScale.y * 10f, prop.AttackRange, false);
        attackRange.OnEnter += OnAttackRangeEnter;
        attackRange.OnExit += OnAttackRangeExit;

        this.Attach(attackRange);

        visibleRange = VisualField.Create("VisibleRange", ColliderType.Capsule, this.gameObject.transform.localScale.y * 10f, prop.VisibleRange, false);
        visibleRange.OnEnter += OnVisibleRangeEnter;
        visibleRange.OnExit += OnVisibleRangeExit;
        this.Attach(visibleRange);

        // Only the leader gets a fleet field, 10 units wide, used to notice followers drifting
        // away.
        if (IsLeader())
        {
            fleetRange = VisualField.Create("FleetRange", ColliderType.Capsule, this.gameObject.transform.localScale.y * 10f, 10f, false);
            fleetRange.OnEnter += OnFleetRangeEnter;
            fleetRange.OnExit += OnFleetRangeExit;
            this.Attach(fleetRange);
        }
    }

    private void OnFleetRangeEnter(GameObject obj)
    {

    }

    /// <summary>
    /// When a ship leaves the leader's fleet field, the leader pulls that follower back into
    /// formation around its own position. The ship's component is looked up on the collider's
    /// parent.
    /// </summary>
    private void OnFleetRangeExit(GameObject obj)
    {
        if (obj.CompareTag("Ship"))
        {
            GatherFollower(obj.transform.parent.GetComponent<ShipT9>().shipIndex, transform.position);
        }
    }

    /// <summary>
    /// For example, with ReloadTotal 2 and 1.5 seconds elapsed the value is 0.75; from 2 seconds on
    /// it is held at 1 and the ship is ready to fire. The HP bar is refreshed only on every fifth
    /// frame.
    /// </summary>
    private void UpdateGauges()
    {
        reloadValue = Mathf.Min(1f, totalDeltaTime / prop.ReloadTotal);
        if (reloadValue >= 1f)
        {
            prop.ReadyToFire = true;
        }

        if (Time.frameCount % 5 == 0)
        {
            if (hpGauge)
                hpGauge.SetValue((float)prop.HP / (float)prop.MaxHP);
        }
    }

    private void Awake()
    {
        insightEnemies = new Hashtable();
    }

    public void Charged(MonsterT9 monster)
    {

    }

    public void ApplyTimedEffect(string type, float value, float time)
    {
        prop.AddTimedEffect(type, value, time);
    }

    IEnumerator AfterCharged()
    {
        yield return new WaitForSeconds(0.5f);
    }

    void Start()
    {
    }

    private bool IsLeader()
    {
        return shipIndex == 0;
    }

    private bool IsSupporter()
    {
        return shipIndex == 3;
    }

    private void SetMovementTactic(ShipMovementTactic tactic)
    {
        movementTactic = tactic;
    }

    public bool ApplySkill(int index)
    {
        // Skill slot 0 maps to Skill1ID and any other value to Skill2ID; the whole Fleet is passed
        // along so the skill can act on other ships.
        return SkillManager.ApplySkill(Fleet, shipIndex, (index == 0) ? prop.Skill1ID : prop.Skill2ID);
    }

    /// <summary>
    /// Null or dead monsters count as out of range; otherwise it compares the straight 3D distance
    /// with AttackRange.
    /// </summary>
    private bool IsInAttackRange(MonsterT9 monster)
    {
        if (monster == null || monster.IsDead())
        {
            return false;
        }
        return Vector3.Distance(transform.position, monster.transform.position) <= prop.AttackRange;
    }

    /// <summary>
    /// The ship stops before acting. A follower may cast a skill instead of firing; a shot without
    /// a given cannon creates a "Basic" cannon aimed at the target. Either way the reload starts
    /// over because ReadyToFire is cleared and the timer is reset.
    /// </summary>
    public void Attack(IUnitShootee target, int damage, Cannon cannon = null)
    {
        if (target != null && !target.IsDead())
        {
            Stop();
            bool isSkilled = false;
            // 자캐릭터 스킬카드날림 로직
            if (!IsLeader())
            {
                isSkilled = ApplySkillByFellow();
            }

            if (!isSkilled)
            {
                PlayAnimation("shot", WrapMode.Once);
                if (cannon == null)
                {
                    cannon = Cannon.Create("Basic");
                    cannon.SetDestination((target as MonoBehaviour).gameObject);
                    cannon.SetTarget("Monster", target);
                    cannon.SetShootEffect("ShotSmoke");
                    SoundManager.PlaySfx("12_3", transform);
                }

                cannon.ShootT9(this, damage);
            }

            prop.ReadyToFire = false;
            totalDeltaTime = 0;
        }
    }

    /// <summary>
    /// Followers only, and only every 0.5 seconds of accumulated frame time. The scan goes by slot,
    /// and the first living ship that falls into a band decides: under 30% HP always casts, under
    /// 60% casts on a 60% roll, and under 75% casts on a 50% roll but only if this ship's skill
    /// gauge is above 65%. A cast spends the skill's price from the gauge.
    /// </summary>
    private bool ApplyHealSkillByFellow()
    {
        if (shipIndex <= 0) return false;

        if (applyHealCheckTime < 0.5f)
        {
            applyHealCheckTime += Time.deltaTime;
            return false;
        }
        else
        {
            applyHealCheckTime = 0;
        }

        int fellowIdx = -1;
        bool needOpenSkill = false;

        // 체력이 절반 이하인 아군이 있으면
        for (int i = 0; i < 4; i++)
        {
            if (Fleet[i] == null || Fleet[i].IsDead()) continue;

            if (Fleet[i].prop.HPRate < 0.3f)
            {
                needOpenSkill = true;
                break;
            }
            else if (Fleet[i].prop.HPRate < 0.6f)
            {
                if (UnityEngine.Random.Range(0, 10000) < 6000)
                {
                    needOpenSkill = true;
                }

                break;
            }
            else if (Fleet[i].prop.HPRate < 0.75f && prop.SkillGaugePercent > 0.65)
            {
                if (UnityEngine.Random.Range(0, 10000) < 5000)
                {
                    needOpenSkill = true;
                }

                break;
            }
        }

        if (needOpenSkill == false) return false;

        // Returns the slot of a usable heal skill, or a negative value when there is none.
        fellowIdx = prop.CanUseHealSkill();

        if (fellowIdx >= 0 && ApplySkill(fellowIdx))
        {
            int skillPrice = GameData.GetSkillPrice(fellowIdx == 0 ? prop.Skill1ID : prop.Skill2ID);
            SetSkillGauge(GetSkillGauge() - skillPrice);
            {
                string log1 = string.Format("ApplySkill ShipIdx({0}) SkillIdx({1}) SkillID({2}) SkillGauge({3},{4})",
                    shipIndex, fellowIdx, fellowIdx == 0 ? prop.Skill1ID : prop.Skill2ID, GetSkillGauge(), skillPrice);
                Debug.Log(log1);
            }
            return true;
        }

        return false;
    }

    /// <summary>
    /// The roll runs from 0 to 9999 against a bonus that rises by 50 per call. With a bonus of 50,
    /// a gauge under 30% needs a roll of 2050 or less, one under 70% needs 4050 or less, and any
    /// other needs 6050 or less. Once the roll passes, the bonus resets even if no skill is then
    /// cast.
    /// </summary>
    private bool ApplySkillByFellow()
    {
        if (shipIndex <= 0) return false;

        feedSkillWeight[shipIndex] += 50;
        var weight = UnityEngine.Random.Range(0, 10000);

        if (weight > 2000 + feedSkillWeight[shipIndex] && prop.SkillGaugePercent < 0.3) return false;
        if (weight > 4000 + feedSkillWeight[shipIndex] && prop.SkillGaugePercent < 0.7) return false;
        if (weight > 6000 + feedSkillWeight[shipIndex]) return false;

        var fellowIdx = -1;
        feedSkillWeight[shipIndex] = 0;

        // 스킬 발동 
        fellowIdx = weight % 2;

        if (prop.CanUseHealSkill() == fellowIdx)
            fellowIdx = (fellowIdx == 0) ? 1 : 0;

        int skillPrice = GameData.GetSkillPrice(fellowIdx == 0 ? prop.Skill1ID : prop.Skill2ID);

        if (GetSkillGauge() < skillPrice)
        {
            fellowIdx = (fellowIdx == 0) ? 1 : 0;
            skillPrice = GameData.GetSkillPrice(fellowIdx == 0 ? prop.Skill1ID : prop.Skill2ID);

            if (GetSkillGauge() < skillPrice)
            {
                return false;
            }
        }

        if (fellowIdx >= 0 && ApplySkill(fellowIdx))
        {

            SetSkillGauge(GetSkillGauge() - skillPrice);
            {
                string log1 = string.Format("ApplySkill ShipIdx({0}) SkillIdx({1}) SkillID({2}) SkillGauge({3},{4})",
                    shipIndex, fellowIdx, fellowIdx == 0 ? prop.Skill1ID : prop.Skill2ID, GetSkillGauge(), skillPrice);
                Debug.Log(log1);
            }
            return true;
        }

        return false;
    }

    private void InitEffect()
    {
        GameObject obj = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.EFFECT, "ShipWaterWave");
        this.Attach(obj, new Vector3(0, 0.1f, 0));
    }

    public void SetShieldHP(int hp)
    {
        shieldHP = hp;
    }

    public int GetShieldHP()
    {
        return shieldHP;
    }

    /// <summary>
    /// For example, a 30 shield against 50 damage lets 20 through and empties the shield; an 80
    /// shield against 50 damage lets nothing through and keeps 30.
    /// </summary>
    private int CalcShieldedDamage(int damage)
    {
        if (shieldHP > 0)
        {
            int shielded = Mathf.Clamp(shieldHP, 0, damage);
            damage -= shielded;
            shieldHP -= shielded;
        }

        return damage;
    }

    public IUnitShooter LastShooter()
    {
        return lastShooter;
    }

    /// <summary>
    /// Each call adds a separate Dot component, so several effects can run on the ship at the same
    /// time.
    /// </summary>
    public void Dot(int ap, IUnitShooter shooter, string type, int count, float period, EffectType effectType = EffectType.ATTACKED)
    {
        var dot = gameObject.AddComponent<Dot>();
        dot.Init(shooter: shooter, target: this, type: type, damage: ap, count: count, period: period, effectType: effectType);
    }

    /// <summary>
    /// Does nothing on a dead ship. With a shooter the amount goes through GameData.CalcHeal using
    /// the shooter's critical; without one the raw value is applied.
    /// </summary>
    public void Heal(int ap, IUnitShooter shooter, EffectType type = EffectType.CURE, string secondEffect = null)
    {
        if (IsDead()) return;

        int eventualAP = ap;

        if (shooter != null)
        {
            eventualAP = GameData.CalcHeal(ap, shooter.GetCritical());
        }
        if (eventualAP > 0)
        {
            prop.HP += eventualAP;
            EffectManager.ApplyEffect(renderObject, type);
            BillboardText.Play("+" + eventualAP, BillboardText.TextType.HEAL, transform.position);

            if (secondEffect != null)
            {
                GameObject obj = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.EFFECT, secondEffect);
                this.Attach(obj);
            }
        }
    }

    public GameObject GetRenderObject()
    {
        return renderObject;
    }

    public Vector3 GetShotPosition()
    {
        return new Vector3(0, 2, 0);
    }

    public float GetCritical()
    {
        return this.prop.CriticalTotal;
    }

    public string GetElement()
    {
        return this.prop.Element;
    }

    /// <summary>
    /// Order: a dead ship ignores the hit, then the camera shakes, then revive state blocks all
    /// damage (the shake has already happened). After that the ship records the shooter and becomes
    /// ENGAGED. The skill event receives the damage before the shield takes its share.
    /// </summary>
    public void Hit(int ap, IUnitShooter shooter, EffectType type = EffectType.ATTACKED, bool shakeCam = true)
    {
        if (IsDead())
            return;

        if (shakeCam == true)
            ChaseCamera.chaseCam.Shake();

        // 그로키상태일때는 캐릭터가 데미지를 안입음
        if (BattleT9Controller.isReviveState)
            return;

        lastShooter = shooter;
        SetBattleState(ShipBattleState.ENGAGED);

        int eventualAP = GameData.CalcDamage(
            ap,
            prop.DPTotal,
            shooter.GetCritical(),
            shooter.GetElement(),
            GetElement());

        OnSkillEvent(SkillEventType.Hit, eventualAP);
        eventualAP = CalcShieldedDamage(eventualAP);

        if (eventualAP > 0)
        {
            prop.HP -= eventualAP;
            EffectManager.ApplyEffect(renderObject, type);
            BillboardText.Play("-" + eventualAP, BillboardText.TextType.DAMAGE, transform.position);
        }
    }

    /// <summary>
    /// Uses the projectile range relation v = sqrt(d·g / sin 2a) for the given launch angle and
    /// scales the result by 3.
    /// </summary>
    private Vector3 BallisticVel(Transform target, float angle)
    {
        var dir = target.position - transform.position;  // get target direction
        var h = dir.y;  // get height difference
        dir.y = 0f;  // retain only the horizontal direction
        var dist = dir.magnitude;  // get horizontal distance
        var a = angle * Mathf.Deg2Rad;  // convert angle to radians
        dir.y = dist * Mathf.Tan(a);  // set dir to the elevation angle
        dist += h / Mathf.Tan(a);  // correct for small height differences

        // calculate the velocity magnitude
        var vel = Mathf.Sqrt(dist * Physics.gravity.magnitude / Mathf.Sin(2f * a));

        return vel * 3f * dir.normalized;
    }
    private void LateUpdate()
    {
        if (!initialized) return;


    }

    private void UpdateSkillGauge()
    {
        // For example, a refill of 10 per second at 60 frames per second adds about 0.17 each
        // frame until the gauge is capped at MaxSkillGauge.
        prop.SkillGauge += prop.SkillGaugeRefillInSec * Time.deltaTime;
        if (prop.SkillGauge > prop.MaxSkillGauge)
            prop.SkillGauge = prop.MaxSkillGauge;
    }

    public void SetSkillGauge(float value)
    {
        prop.SkillGauge = value;
    }

    public float GetSkillGauge()
    {
        return prop.SkillGauge;
    }

    public float GetMaxSkillGauge()
    {
        return prop.MaxSkillGauge;
    }

    public float GetSkillGaugeValue()
    {
        return prop.SkillGauge / prop.MaxSkillGauge;
    }

    /// <summary>
    /// The dying flag keeps this from running twice during the 0.2-second delay before the object
    /// is destroyed. Clearing the Fleet slot makes the fleet loops skip this ship, and the
    /// DeadCross takes its place in GatherFollower.
    /// </summary>
    void Die()
    {
        if (dying) return;
        SoundManager.PlaySfx("12_23", transform);
        dying = true;
        motor.Freeze(true);

        OnStatusChanged("dead", shipIndex);
        DeadCrosses[shipIndex] = CreateDeadCross();
        DeadCrosses[shipIndex].transform.position = this.transform.position;
        Fleet[shipIndex] = null;
        FleetObjects[shipIndex] = null;

        GameObject dieEffect = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.EFFECT, "ship_death");
        dieEffect.transform.position = this.transform.position;

        Destroy(gameObject, 0.2f);
    }

    /// <summary>
    /// Order: pause, initialization, then death; a dead ship runs Die and skips the rest. Otherwise
    /// the reload timer advances first, and then UpdateGauges, UpdateTarget, LookAtTarget and
    /// AttackAI run on this frame's values.
    /// </summary>
    private void Update()
    {
        if (pause) return;

        if (!initialized) return;

        if (IsDead())
        {
            Die();
            return;
        }

        totalDeltaTime += Time.deltaTime;

        PlayAnimation();
        UpdateSkillGauge();

        UpdateGauges();
        UpdateTarget();
        LookAtTarget();
        AttackAI();


    }

    /// <summary>
    /// When a target already exists, a monster the player selected replaces it, and a dead target
    /// is dropped from the set. Without a target, the first non-null key of insightEnemies is
    /// taken; Hashtable order is unspecified. The keys are copied first so entries can be removed
    /// inside the loop. The result sets IDLE or ENGAGED.
    /// </summary>
    private void UpdateTarget()
    {
        if (targetInRange != null)
        {
            if (BattleT9Controller.selectedMonsterObject != null
                && targetInRange != BattleT9Controller.selectedMonsterObject)
            {
                targetInRange = BattleT9Controller.selectedMonsterObject;
                targetMonster = targetInRange.transform.parent.GetComponent<MonsterT9>();
            }

            // 타겟이 죽었으면 타겟에서 제외
            if (targetMonster.IsDead())
            {
                if (insightEnemies.ContainsKey(targetInRange))
                {
                    insightEnemies.Remove(targetInRange);
                }
                targetInRange = null;
                targetMonster = null;
            }

        }

        if (targetInRange == null)
        {
            ArrayList tempInsight = new ArrayList(insightEnemies.Keys);
            foreach (GameObject each in tempInsight)
            {
                // 죽은 타겟은 리스트에서 삭제
                if (each == null)
                {
                    insightEnemies.Remove(each);
                    continue;
                }

                targetInRange = each;
                targetMonster = each.transform.parent.GetComponent<MonsterT9>();
                break;
            }
        }

        if (targetInRange == null)
        {
            SetBattleState(ShipBattleState.IDLE);
        }
        else
        {
            SetBattleState(ShipBattleState.ENGAGED);
        }
    }

    private void LookAtTarget()
    {
        // 움직이는 중이 아닐 때 타겟 바라보기
        if (targetMonster != null && !targetMonster.IsDead() && !motor.IsMoving())
        {
            LookAt(targetMonster.transform.position);
        }
    }

    /// <summary>
    /// IDLE ships in attack formation advance on the target. ENGAGED ships on ATTACK_MOVE stop once
    /// in range or keep chasing; ENGAGED followers on MOVE in attack formation only stop when in
    /// range. Every frame the heal check then runs, and the ship fires if it is ready, standing
    /// still and in range.
    /// </summary>
    private void AttackAI()
    {
        if (targetMonster != null && !targetMonster.IsDead())
        {
            if (battleStates[shipIndex] == ShipBattleState.IDLE)
            {
                // 타겟 앞에 도착할 함선들인지 체크
                if (FleetAttackFormation)
                {
                    MoveTo(targetMonster.transform.position, ShipMovementTactic.ATTACK_MOVE);
                }
            }
            else if (battleStates[shipIndex] == ShipBattleState.ENGAGED)
            {
                if (movementTactic == ShipMovementTactic.ATTACK_MOVE)
                {
                    // 타이밍 체크. 전투 중단상태가 되었을 때 사정거리 안에 들어와있으면 멈춤
                    if (IsInAttackRange(targetMonster))
                    {
                        Stop();
                        LookAt(targetMonster.transform.position);
                    }
                    else
                    {
                        MoveTo(targetMonster.transform.position, ShipMovementTactic.ATTACK_MOVE);
                    }
                }
                else if (movementTactic == ShipMovementTactic.MOVE)
                {
                    if (IsLeader() == false && FleetAttackFormation)
                    {
                        if (IsInAttackRange(targetMonster))
                        {
                            Stop();
                            LookAt(targetMonster.transform.position);
                        }
                    }
                }
            }
        }

        ApplyHealSkillByFellow();

        if (prop.ReadyToFire && !motor.IsMoving() && IsInAttackRange(targetMonster))
        {
            Attack(targetMonster, GetAP());
        }
    }

    private void LookAt(Vector3 position)
    {
        motor.LookAt(position);
    }

    /// <summary>
    /// Setting destPosition to the current position makes a later re-issued move a no-op.
    /// </summary>
    private void Stop()
    {
        destPosition = transform.position;
        motor.Stop();
    }

    /// <summary>
    /// The tactic is stored even when the move is skipped. An engaged ship attack-moving toward a
    /// target already in range keeps its position instead of moving.
    /// </summary>
    public void MoveTo(Vector3 destPosition, ShipMovementTactic tactic)
    {

        SetMovementTactic(tactic);

        if (battleStates[shipIndex] == ShipBattleState.ENGAGED && tactic == ShipMovementTactic.ATTACK_MOVE && targetMonster != null && IsInAttackRange(targetMonster))
        {
            return;
        }

        this.destPosition = destPosition;
        if (tactic == ShipMovementTactic.PURSUIT)
        {
            motor.Move(this.destPosition);
        }
        else
        {
            motor.Move(this.destPosition);
        }
    }

    /// <summary>
    /// The back offset points away from the direction of travel, and the left offset is cross(back,
    /// down). For example, a leader at the origin heading to (0,0,10) with back 6.5 and left 3
    /// gives back (0,0,-6.5) and left (-3,0,0), so slot 1 goes to (-3,0,3.5), slot 2 to (3,0,3.5)
    /// and slot 3 to (0,0,3.5). When the destination equals the leader's position, the leader's
    /// forward is used. A dead slot moves its DeadCross instead.
    /// </summary>
    void GatherFollower(int index, Vector3 destPosition, ShipMovementTactic tactic = ShipMovementTactic.MOVE)
    {
        var backDirection = destPosition - this.transform.position;
        if (backDirection == Vector3.zero)
        {
            backDirection = this.transform.forward;
        }
        backDirection = backDirection.normalized * -1f * FleetFormationBackDistance;
        var leftDirection = Vector3.Cross(backDirection, Vector3.down);
        leftDirection = leftDirection.normalized * FleetFormationLeftDistance;

        if (index == 1)
        {
            if (Fleet[index] != null)
            {
                Fleet[index].MoveTo(destPosition + backDirection + leftDirection * 1f, tactic);
            }
            else
            {
                DeadCrosses[index].motor.Move(destPosition + backDirection + leftDirection * 1f);
            }
        }
        else if (index == 2)
        {
            if (Fleet[index] != null)
            {
                Fleet[index].MoveTo(destPosition + backDirection + leftDirection * -1f, tactic);
            }
            else
            {
                DeadCrosses[index].motor.Move(destPosition + backDirection + leftDirection * -1f);
            }
        }
        else if (index == 3)
        {
            if (Fleet[index] != null)
            {
                // Slot 3 always moves with ATTACK_MOVE, whatever tactic was passed in.
                Fleet[index].MoveTo(destPosition + backDirection, ShipMovementTactic.ATTACK_MOVE);
            }
            else if (DeadCrosses[index] != null)
            {
                DeadCrosses[index].motor.Move(destPosition + backDirection + leftDirection * -0.5f);
            }
        }
    }

    /// <summary>
    /// Leader only: the leader moves to the point and each follower slot is placed in formation
    /// around it.
    /// </summary>
    public void FleetMoveTo(Vector3 destPosition, ShipMovementTactic tactic = ShipMovementTactic.MOVE)
    {
        if (!IsLeader())
        {
            return;
        }

        MoveTo(destPosition, tactic);

        GatherFollower(1, destPosition, tactic);
        GatherFollower(2, destPosition, tactic);
        GatherFollower(3, destPosition, tactic);

    }

    /// <summary>
    /// Leader only; the target is 5 units from the leader, rotated by angle degrees about the up
    /// axis from world forward, so 90 gives an offset of (5,0,0). Followers are not gathered here.
    /// </summary>
    public void FleetMoveTo(float angle, ShipMovementTactic tactic = ShipMovementTactic.MOVE)
    {
        if (!IsLeader())
        {
            return;
        }

        var dest = transform.position + Quaternion.AngleAxis(angle, Vector3.up) * Vector3.forward * 5f;
        MoveTo(dest, tactic);
    }

    /// <summary>
    /// The HP gauge is a separate object, so it is destroyed along with the ship.
    /// </summary>
    void OnDestroy()
    {
        if (hpGauge)
        {
            Destroy(hpGauge.gameObject);
        }
    }

    /// <summary>
    /// Only objects tagged Monster count; the target is recomputed at once instead of waiting for
    /// the next frame.
    /// </summary>
    void OnVisibleRangeEnter(GameObject obj)
    {
        if (obj.CompareTag("Monster"))
        {
            if (insightEnemies.ContainsKey(obj))
            {
                insightEnemies[obj] = true;
            }
            else
            {
                insightEnemies.Add(obj, true);
            }
            UpdateTarget();
        }
    }

    void OnVisibleRangeExit(GameObject obj)
    {
        if (obj.CompareTag("Monster"))
        {
            if (insightEnemies.ContainsKey(obj))
            {
                insightEnemies.Remove(obj);
            }
            UpdateTarget();
        }
    }

    /// <summary>
    /// Every object that touches the hull raises a CollisionEnter skill event, not just obstacles.
    /// </summary>
    void OnShipRangeEnter(GameObject obj)
    {
        OnSkillEvent(SkillEventType.CollisionEnter, obj);
        if (obj.CompareTag("Obstacle"))
        {
            stuckObj = obj;
            stuck = true;
        }
    }
    void OnShipRangeStay(GameObject other)
    {
        if (other.CompareTag("Obstacle"))
        {
        }
    }

    /// <summary>
    /// stuckObj itself is kept; only the flag is cleared, and only when the same obstacle leaves.
    /// </summary>
    void OnShipRangeExit(GameObject obj)
    {
        if (obj.CompareTag("Obstacle"))
        {
            if (stuckObj == obj)
            {
                stuck = false;
            }
        }
    }

    /// <summary>
    /// Leaving the attack field removes the monster from the candidate set even if it is still
    /// inside the visible field.
    /// </summary>
    void OnAttackRangeExit(GameObject obj)
    {
        if (obj.CompareTag("Monster"))
        {
            if (insightEnemies.ContainsKey(obj))
            {
                insightEnemies.Remove(obj);
            }
            UpdateTarget();
        }
    }

    void OnAttackRangeEnter(GameObject obj)
    {
        if (obj.CompareTag("Monster"))
        {
            if (insightEnemies.ContainsKey(obj))
            {
                insightEnemies[obj] = true;
            }
            else
            {
                insightEnemies.Add(obj, true);
            }

            UpdateTarget();

        }
    }

    public GameObject GetTarget()
    {
        return targetInRange;
    }

    public MonsterT9 GetTargetMonster()
    {
        return targetMonster;
    }

    /// <summary>
    /// targetInRange is set to the monster's "MonsterRange" child, which matches the parent lookup
    /// UpdateTarget uses to find the MonsterT9.
    /// </summary>
    public void SetTargetMonster(MonsterT9 target)
    {
        targetMonster = target;
        targetInRange = target.transform.Find("MonsterRange").gameObject;
    }
}

/*
 * Drives one enemy sea monster: Create builds its game object from a MonsterProperty and adjusts
 * difficulty by stage level, then Init sets up rendering hooks, movement, triggers, effects, the
 * HP gauge and starting HP. The sight and attack field callbacks fill insightEnemies with ship
 * objects. Each Update picks a target from that table. Only while engaged or on screen, unpaused,
 * initialized and alive does it then advance reload, animation, status and skill timers, and
 * either cast the next skill or move toward the target. Other units act on it through Hit, Heal,
 * Dot and SetState, and once HP reaches zero Update calls Die to pay rewards, raise events and
 * schedule destruction.
 */
using UnityEngine;
using System.Collections;

public class MonsterT9 : MonoBehaviour, IUnitShootee, IUnitShooter
{
	public event StatusChangedDelegate OnStatusChanged;
	public event DestroyMonsterDelegate OnDestroyMonster;

	/// <summary>
	/// The difficulty bonus is written into prop before the component is added and initialized, so
	/// Init and everything it sets up see it; "hard" gives 0.3, "hero" gives 0.5, and any other
	/// level leaves ExtDifficult as it was.
	/// </summary>
	public static MonsterT9 Create(MonsterProperty prop)
	{
		GameObject go = prop.CreateGameObject();
        switch (GameData.GetStageLevel(Player.GetPlayer().GetLastStageID()))
        {
            case "hard":
                prop.ExtDifficult = 0.3f;
                break;
            case "hero":
                prop.ExtDifficult = 0.5f;
                break;
        }
		MonsterT9 monster = go.AddComponent<MonsterT9>();
		monster.Init(prop);
		
		return monster;
	}

	/// <summary>
	/// Shared, mutable data for this unit: HP, the Ext* bonuses and ReadyToFire are all rewritten
	/// at runtime by this class.
	/// </summary>
	public MonsterProperty prop;
	
	private VisualField visibleRange;
	private VisualField attackRange;
	private VisualField monsterRange;
	public BoatControl motor;
	private GameObject target;
	private ShipT9 targetShip;
	private bool targetLookAt = true;
	private bool chasingSkill = false;
	
	private GameObject renderObject;
	private MonsterDecorator decorator;
	private GaugeT9 hpGauge;
	
	/// <summary>
	/// Keys are ship GameObjects seen by either trigger field, and values are always true, so the
	/// table acts as a set; Awake creates it so it exists before Init and the first Update.
	/// </summary>
	private Hashtable insightEnemies;
	private bool dying = false;
	private bool initialized = false;
	private bool visible = false;
	private bool engaged = false;
	/// <summary>
	/// Seconds accumulated toward the next shot; UpdateGauges compares it with Reload - ExtReload
	/// and sets ReadyToFire when it is reached.
	/// </summary>
	private float reloadValue = 0f;

	private GameObject head;
	private IUnitShooter lastShooter;
	
	private ISkill skill;
	/// <summary>
	/// Position in the property's skill list; Attack advances it and wraps to 0 at SKillCount.
	/// </summary>
	private int skillIndex;
	/// <summary>
	/// Seconds left in a non-passive skill; while skilling is true, reload does not advance and
	/// idle animations are suppressed.
	/// </summary>
	private float skillTimer = 0f;
	public event SkillDelegate OnSkillEvent = delegate {};
	private bool skilling = false;
	private bool pause = false;
	private VisibilityChecker vChecker;

	private bool isChangedColor = false;
	/// <summary>
	/// Boss phase: 0 means none, 1 means HP has fallen below 60%, and 2 means below 40%, so each
	/// phase transition runs only once.
	/// </summary>
	private int changeColorState = 0;

	public bool isBoss = false;
	
	private GameObject stateEffect;
	/// <summary>
	/// Seconds left for STUN or SLEEP; 0 means the state has no timeout and lasts until replaced,
	/// or until a hit ends SLEEP.
	/// </summary>
	private float stateTime = 0;

	private ShooteeStateType curState = ShooteeStateType.NONE;

	public bool GetPause()
	{
		return pause;
	}
	
	/// <summary>
	/// Besides freezing the motor and hiding the gauge, pause makes Update return early, so reload,
	/// status and skill timers all stop.
	/// </summary>
	public void SetPause(bool tf)
	{
		pause = tf;
		if (motor) motor.Freeze(tf);
		if (hpGauge != null) hpGauge.Hide(tf);
	}
	
	/// <summary>
	/// The order of the Init steps matters: InitDecorator must come first because the visibility
	/// checker, collider and effect steps read renderObject, and the initialized flag gates Update
	/// until every step has finished.
	/// </summary>
	public void Init(MonsterProperty prop)
	{
		this.prop = prop;
		gameObject.tag = "Monster";
		gameObject.name = prop.ModelID + "_" + prop.ID;
		animation.wrapMode = WrapMode.Loop;
		animation.Play("stand");
		
		InitDecorator();
		InitMotor();
		InitVisibilityChecker();
		InitCollider();
		InitEffect();
		InitVisualFields();
		InitGauges();
		InitProperties();
		
		initialized = true;

		if (prop.Type == "boss")
		{
			isBoss = true;
		}
	}
	
	private void InitDecorator()
	{
		decorator = gameObject.GetComponent<MonsterDecorator>();
		renderObject = decorator.GetRenderObject();
	}
	
	private void InitVisibilityChecker()
	{
		// Without a render object no checker exists, so visible stays false and the monster acts
		// only after a ship engages it.
		if (renderObject)
		{
			vChecker = renderObject.AddComponent<VisibilityChecker>();
			vChecker.OnChange += OnVisible;
		}
	}
	
	private void OnVisible(bool tf)
	{
		visible = tf;
	}
	
	private void InitProperties()
	{
		prop.HP = prop.MaxHP;
	}
	
	private void InitMotor()
	{
		motor = gameObject.AddComponent<BoatControl>();
		motor.SetMonsterProperty(prop);
		motor.Stop();
	}
	
	private void InitGauges()
	{
		hpGauge = GaugeT9.CreateBossHP();
		hpGauge.SetOffset(new Vector3(-59, -25, 0));
		hpGauge.SetTarget(gameObject);
	}
	
	private void InitCollider()
	{
		// The collider trigger is set up only when the render object has a skinned mesh; otherwise
		// there is no stop on ship contact and no collision events reach skills.
		SkinnedMeshRenderer smr = renderObject.GetComponentInChildren<SkinnedMeshRenderer>();
		if (smr != null)
		{
			// Expects a child object named "collider" to host the MonsterRange field.
			GameObject go = transform.Find("collider").gameObject;
			monsterRange = VisualField.Load("MonsterRange", go, true);
			monsterRange.SetTag("Monster");
			monsterRange.SetLayer("Default");
			monsterRange.OnEnter += OnMonsterRangeEnter;
			monsterRange.OnExit += OnMonsterRangeExit;
		}
	}
	
	private void OnMonsterRangeEnter(GameObject other)
	{
		if (dying) return;
		
		if (other.CompareTag("Ship"))
		{
			motor.Stop();
		}
		// Skills subscribed to OnSkillEvent receive the touching object as the only argument.
		OnSkillEvent.Invoke(SkillEventType.CollisionEnter, new object[] { other });
	}
	
	private void OnMonsterRangeExit(GameObject other)
	{
		OnSkillEvent.Invoke(SkillEventType.CollistionExit, new object[] { other });
	}

	/// <summary>
	/// Base AP plus the boss-phase bonus; for example, AP 50 in phase 1 gets ExtAP = round(50 *
	/// 0.2) = 10, giving 60.
	/// </summary>
	public int GetAP()
	{
		return prop.AP + prop.ExtAP;
	}
	
	public bool IsDying()
	{
		return dying;
	}
	
	public bool IsDead()
	{
		return prop.HP <= 0;
	}

	private void InitVisualFields()
	{
		// Both fields are capsule triggers sized from prop; the attack field feeds targeting
		// through insightEnemies, and the sight field sets engaged.
		attackRange = VisualField.Create("AttackRange", ColliderType.Capsule, 7f, prop.AttackRange, false);
		attackRange.OnEnter += OnAttackRangeEnter;
		attackRange.OnExit += OnAttackRangeExit;
		CustomMethods.CustomMethods.Attach(this, attackRange);

		visibleRange = VisualField.Create("VisibleRange", ColliderType.Capsule, 7f, prop.VisibleRange, false);
		visibleRange.OnEnter += OnVisibleRangeEnter;
		visibleRange.OnExit += OnVisibleRangeExit;
		CustomMethods.CustomMethods.Attach(this, visibleRange);
	}

	public float GetCritical() {
		return prop.Critical;
	}

	public string GetElement() {
		return prop.Element;
	}

	public void Heal(int ap, IUnitShooter shooter, EffectType type = EffectType.CURE, string secondEffect = null)
	{
		if(IsDead()) {
			return;
		}
		
		// Uses the healer's critical value; when the computed amount is zero or less, nothing
		// changes and no effect is shown.
		int actualAP = GameData.CalcHeal(ap, shooter.GetCritical());
		if (actualAP > 0)
		{
			prop.HP += actualAP;
			
			EffectManager.ApplyEffect(renderObject, type, 0);
			
			BillboardText.Play("+" + actualAP, BillboardText.TextType.HEAL, transform.position, 1f, 0.6f);
			if (secondEffect != null) {
				GameObject effect = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.EFFECT, secondEffect);
				CustomMethods.CustomMethods.Attach(this, effect);
			}
		}
	}

	/// <summary>
	/// Returns an offset that does not include transform.position: seahorse models use 3 units
	/// along facing at height 1.2, and every other model uses a fixed backward offset.
	/// </summary>
	public Vector3 GetShotPosition()
	{
		if (prop.ModelID.StartsWith("seahorse"))
		{
			Vector3 pos = transform.forward * 3;
			pos.y = 1.2f;
			return pos;
		}
		return new Vector3(0, 1.2f, -2.5f);
	}

	public void Hit(int ap, IUnitShooter shooter, EffectType type= EffectType.ATTACKED, bool shakeCam = true)
	{
		// Check critical
		bool isCritHit = false;
		// Damage is computed against DP plus the boss bonus and the two elements, and isCritHit is
		// filled by reference for the camera shake and critical effect below.
		int actualAP = GameData.CalcDamage(ap, prop.DP + prop.ExtDP, shooter.GetCritical(), shooter.GetElement(), GetElement(), ref isCritHit);

		if (!IsDead()) {
			lastShooter = shooter;
			prop.HP -= actualAP;
			
			// Create effects
			EffectManager.ApplyEffect(renderObject, type, 0f);
			
			// Display hit point
			if (actualAP > 0)
			{
				// Scatters the number by up to 1.5 units sideways and 0–1.5 units upward so
				// repeated hits do not overlap.
				Vector3 offset = transform.position + Vector3.left * Random.Range(-1.5f, 1.5f) + Vector3.up * Random.Range(0f, 1.5f);
				if (isCritHit)
				{
					if (ChaseCamera.chaseCam != null) ChaseCamera.chaseCam.Shake();
					CriticalEffect.Play(offset, 1f, 0.6f);
				}
				BillboardText.Play("-" + actualAP, BillboardText.TextType.DAMAGE, offset, 1f, 0.6f);
			}

			// A hit wakes a sleeping monster, while a stun stays in place until its timer ends.
			if (curState == ShooteeStateType.SLEEP)
			{
				ResetState();
			}
			
		}
	}

	public IUnitShooter LastShooter() {
		return lastShooter;
	}

	public void Dot(int damage, IUnitShooter shooter, string type, int count, float period, EffectType effectType = EffectType.ATTACKED)
	{
		// Every call adds its own Dot component, so several over-time effects can run at once.
		Dot hot = gameObject.AddComponent<Dot>();
		hot.Init(shooter, this, type, damage, count, period, effectType);
	}
	
	private void InitEffect()
	{
		GameObject go = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.EFFECT, "ShipWaterWave");
		ParticleSystem ps = go.transform.GetComponent<ParticleSystem>();
		// The wake particle size scales with render width; for example, a width of 4 makes the
		// start size four times the prefab's.
		ps.startSize *= renderObject.renderer.bounds.size.x;
		CustomMethods.CustomMethods.Attach(this, go, new Vector3(0, 0.1f, 0));
	}

	public Vector3 GetHeadPosition()
	{
		// Looks up a child named "head" once and caches it; if none exists, an empty "head" object
		// is created and attached, so later calls reuse it.
		if (head == null)
		{
			Transform headTransform = transform.Find("head");
			head = headTransform != null ? headTransform.gameObject : null;
			if (head == null)
			{
				head = new GameObject("head");
				CustomMethods.CustomMethods.Attach(this, head);
			}
		}
		return head.transform.position;
	}

	public Vector3 GetHeadLocalPosition()
	{
		if (head == null)
		{
			Transform headTransform = transform.Find("head");
			head = headTransform != null ? headTransform.gameObject : null;
			if (head == null)
			{
				head = new GameObject("head");
				CustomMethods.CustomMethods.Attach(this, head);
			}
		}
		return head.transform.localPosition;
	}
	
	public void SetState(ShooteeStateType type, float time = 0)
	{
		// The old state must be cleared before stateTime is assigned, because ClearState zeroes
		// stateTime and would otherwise wipe the new duration.
		ClearState(curState);

		stateTime = time;
		switch (type)
		{
			case ShooteeStateType.NONE:
				motor.Freeze(false);
				break;
			case ShooteeStateType.STUN:
				motor.Freeze(true);
				// A "normal" monster gets the small concussion effect and every other type gets
				// the other one; the effect sits at the head's local position.
				if (prop.Type == "normal")
				{
					stateEffect = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.EFFECT, "shot_concussion_s");
				}
				else
				{
					stateEffect = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.EFFECT, "shot_concussion_r");
				}
				CustomMethods.CustomMethods.Attach(this, stateEffect, GetHeadLocalPosition());
				break;
			case ShooteeStateType.SLEEP:
				motor.Freeze(true);
				if (prop.Type == "normal")
				{
					stateEffect = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.EFFECT, "shot_sleep");
				}
				else
				{
					stateEffect = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.EFFECT, "shot_sleep");
				}
				CustomMethods.CustomMethods.Attach(this, stateEffect, GetHeadLocalPosition());
				break;
		}
		curState = type;
	}
	
	private void ClearState(ShooteeStateType type)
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
	
	private void Awake()
	{
		insightEnemies = new Hashtable();
	}
	
	private void Start()
	{
	}

	private void ResetState()
	{
		stateTime = 0;
		SetState(ShooteeStateType.NONE, 0);
	}

	private void ChangeColor()
	{
		// Toggles the second material of every skinned mesh that has at least two, switching
		// between the flash colour and black; UpdateState repeats the toggle through
		// InvokeRepeating.
		SkinnedMeshRenderer[] mesh = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
		if (mesh.Length <= 0) return;

		foreach (SkinnedMeshRenderer smr in mesh)
		{
			if(smr.materials.Length < 2) continue;

			if (isChangedColor)
			{
				smr.materials[1].color = Color.black;
			}
			else
			{
				smr.materials[1].color = new Color(255, 0, 0, 200);
			}
		}
		isChangedColor = !isChangedColor;
	}

	private void UpdateState()
	{
		// Counts the status timer down and returns to NONE when it expires; a state set with time
		// 0 never enters this branch.
		if (stateTime > 0)
		{
			stateTime -= Time.deltaTime;
			if (stateTime <= 0)
			{
				stateTime = 0;
				SetState(ShooteeStateType.NONE, 0);
			}
		}

		if (isBoss)
		{
			// Ext values are replaced, not added. With Reload 5, phase 1 sets ExtReload to 2 (a 3
			// s reload) and raises speed by 50%, while phase 2 sets ExtReload to 3 (a 2 s reload)
			// and doubles speed. If one hit drops HP from 70% to 30%, this frame enters phase 1
			// only and the next frame enters phase 2, because of the else-if.
			if (prop.HPRate < 0.6f && changeColorState == 0)
			{
				CancelInvoke("ChangeColor");
				InvokeRepeating("ChangeColor", 1, 0.5f);
				changeColorState = 1;

				prop.ExtReload = prop.Reload * 0.4f;
				prop.ExtSpeed = prop.Speed * 0.5f;
				prop.ExtAP = Mathf.RoundToInt(prop.AP * 0.2f);
				prop.ExtDP = Mathf.RoundToInt(prop.DP * 0.2f);

				string str1 = string.Format("{0} changed stat : reload({1},{2}),speed({3},{4}),ap({5},{6}),dp({7},{8})",
											"1",
											prop.Reload,
											prop.Reload - prop.ExtReload,
											prop.Speed,
											prop.Speed + prop.ExtSpeed,
											prop.AP,
											prop.AP + prop.ExtAP,
											prop.DP,
											prop.DP + prop.ExtDP);

				print(str1);

				// Each phase transition also casts the "heal" skill.
				ApplySkill("heal");
			}
			else if (prop.HPRate < 0.4f && changeColorState == 1)
			{
				CancelInvoke("ChangeColor");
				InvokeRepeating("ChangeColor", 1, 0.2f);
				changeColorState = 2;

				prop.ExtReload = prop.Reload * (float)0.6;
				prop.ExtSpeed = prop.Speed * 1f;
				prop.ExtAP = Mathf.RoundToInt(prop.AP * (float)0.4);
				prop.ExtDP = Mathf.RoundToInt(prop.DP * (float)0.4);

				string str0 = string.Format("{0} changed stat : reload({1},{2}),speed({3},{4}),ap({5},{6}),dp({7},{8})",
											"2",
											prop.Reload,
											prop.Reload - prop.ExtReload,
											prop.Speed,
											prop.Speed + prop.ExtSpeed,
											prop.AP,
											prop.AP + prop.ExtAP,
											prop.DP,
											prop.DP + prop.ExtDP);

				print(str0);

				ApplySkill("heal");
			}
		}
	}
	
	private void Attack(IUnitShootee target)
	{
		// Casts only when ready, not already skilling and the target is alive; with SKillCount 3,
		// casts follow skillIndex 0, 1, 2, 0.
		bool readyToFire = prop.ReadyToFire;

		if (target.IsDead()) return;
		if (readyToFire)
		{
			if (skilling) return;	
			
			ApplySkill(prop.SkillID(skillIndex));
			skillIndex++;
			if(skillIndex >= prop.SKillCount) skillIndex = 0;

			prop.ReadyToFire = false;
			
			
		}
		else
		{
			return;
		}
	}
	
	private void ApplySkill(string skillID)
	{
		// Every ID goes through SkillManager; a null skill plays nothing and leaves the motor
		// alone.
		switch (skillID)
		{
			default:
				skill = SkillManager.ApplySkill(this, skillID);
				if (skill != null)
				{
					PlayAnimation(skill.GetAnimationName(), WrapMode.Once);
					if (skill.StopAtSkillStart()) motor.Stop();
					if (skill.FreezeAtSkillStart()) motor.Freeze(true);
					if (skill.IsPassive() == false)
					{
						// Only non-passive skills block reload and idle animation, for
						// GetSkillDuration seconds.
						skilling = true;
						skillTimer = skill.GetSkillDuration();
					}
					if (skill.IsChasing() == true) chasingSkill = true;
				}
				break;
		}
	}
	
	private void SetTarget(GameObject obj)
	{
		target = obj;
		targetShip = obj.transform.parent.GetComponent<ShipT9>();
	}
	
	private void Shot(IUnitShootee target, int damage, Cannon cannon = null)
	{
		if (target != null && target.IsDead() == false)
		{
			motor.Stop();
			if (targetLookAt) motor.LookAt(((MonoBehaviour)target).transform.position);
			PlayAnimation("shot", WrapMode.Once);
			
			if (cannon == null)
			{
				cannon = Cannon.Create("Basic");
				cannon.SetDestination(((MonoBehaviour)target).gameObject, false, 0.03f);
				cannon.SetTarget("Ship", target);
				cannon.SetShootEffect("ShotSmoke");
				SoundManager.PlaySfx("12_3", transform);
			}
			cannon.ShootT9(this, damage, 0.15f);
		}
	}
	
	private void OnDestroy()
	{
	}
	
	private void PlayAnimation(string clipName, WrapMode mode = WrapMode.Loop)
	{
		if (animation.GetClip(clipName))
		{
			animation.wrapMode = mode;
			animation.Play(clipName);
		}
	}
	
	private void PlayAnimation()
	{
		// Never interrupts a running skill or a one-shot clip still playing; otherwise it shows
		// stand while stunned or asleep, move while moving, and stand when idle.
		if (skilling) return;
		if (animation.isPlaying && (animation.wrapMode == WrapMode.Once)) return;
		if (curState != ShooteeStateType.NONE)
		{
			animation.wrapMode = WrapMode.Loop;
			PlayAnimation("stand");
			return;
		}

		if (motor.IsMoving())
		{
			animation.wrapMode = WrapMode.Loop;
			PlayAnimation("move");
		}
		else
		{
			animation.wrapMode = WrapMode.Loop;
			PlayAnimation("stand");
		}
	}
	
	private void UpdateSkillTimer()
	{
		// Once the timer runs out, the skill ends: reload restarts from zero and the motor
		// unfreezes. For example, 0.01 s left with a 0.016 s frame goes negative, and the else
		// branch finishes the skill on the following frame.
		if (skillTimer > 0)
		{
			skillTimer -= Time.deltaTime;
		}
		else
		{
			skillTimer = 0;
			if (skilling)
			{
				skilling = false;
				reloadValue = 0;
				motor.Freeze(false);
			}
		}
	}
	
	private void UpdateTarget()
	{
		// Drops a dead target and removes it from the table so it is not picked again.
		if (target != null && targetShip.IsDead())
		{
			if (insightEnemies.ContainsKey(target))
			{
				insightEnemies.Remove(target);
			}
			target = null;
			targetShip = null;
		}
		
		if (target == null)
		{
			// Iterates over a copy of the keys so entries can be removed inside the loop;
			// destroyed objects compare equal to null and are dropped. The first live key is
			// chosen, in Hashtable order and not by distance.
			ArrayList iet = new ArrayList(insightEnemies.Keys);
			foreach (GameObject go in iet)
			{
				if (go == null)
				{
					insightEnemies.Remove(go);
				}
				if (go != null)
				{
					target = go;
					targetShip = go.transform.parent.GetComponent<ShipT9>();
					break;
				}
			}
		}
	}
	
	private void Update()
	{
		// Targeting runs before the guards, so it stays current even while the monster is paused
		// or off screen.
		UpdateTarget();
		
		if (!engaged && !visible) return;
		if (pause) return;
		if (!initialized) return;
		if (IsDying()) return;
		if (IsDead())
		{
			Die();
			return;
		}
		
		UpdateGauges();
		PlayAnimation();
		UpdateState();
		UpdateSkillTimer();
		
		if (target != null)
		{
			if (motor.IsMoving() == false)
			{
				if (targetLookAt) motor.LookAt(target.transform.position);
			}
			// Attacks only when ready, free of status effects and in range; otherwise it moves
			// when out of range or during a chasing skill, and Move itself refuses while a status
			// is active.
			if (prop.ReadyToFire == true && curState == ShooteeStateType.NONE && IsInAttackRange(targetShip) == true)
			{
				Attack(targetShip);
				prop.ReadyToFire = false;
			}
			else if (IsInAttackRange(targetShip) == false || chasingSkill == true)
			{
				Move(target.transform.position);
			}
		}
	}

	private bool IsInAttackRange(ShipT9 ship)
	{
		if (ship == null || ship.IsDead()) return false;
		// Straight-line distance; with AttackRange 10, a ship 9.5 units away counts as in range.
		return Vector3.Distance(transform.position, ship.transform.position) <= prop.AttackRange;
	}

	public void AutoTargetLookAt(bool tf)
	{
		targetLookAt = tf;
		motor.StopLookAt(!tf);
	}

	private void Move(Vector3 position)
	{
		if (curState == ShooteeStateType.NONE)
		{
			motor.Move(position);
		}
	}
	
	public void Die()
	{
		// The dying flag makes Die run once; OnDestroyMonster fires before it is set, while the
		// monster still reads as alive through IsDying.
		if (dying) return;

		CancelInvoke("ChangeColor");
		changeColorState = 0;

		if (OnDestroyMonster != null)
		{
			OnDestroyMonster(this);
		}

		// ChangeColor toggles, so calling it once more while flashed sets the material back to
		// black.
		if (isChangedColor) ChangeColor();
		
		dying = true;
		prop.HP = 0;
		target = null;
		if (motor) motor.Freeze(true);
		hpGauge.SetValue(0);
		hpGauge.Destroy(0.1f);
		
		int gp = prop.RewardGP;
		int xp = prop.RewardXP;
		int shipXp = prop.RewardShipXP;

		// Stays -1 when the last hit did not come from a ShipT9.
		long shooterID = -1;
		if (lastShooter is ShipT9)
		{
			shooterID = (lastShooter as ShipT9).prop.ID;
		}
		
		Player.GetPlayer().currentBattle.DefeatMonster(xp, gp, shooterID, shipXp, 1);
		
		if (xp > 0)
		{
			BillboardText.Play("+" + xp, BillboardText.TextType.XP, transform.position, 4f, 2);
		}
		
		float destroyTime = 0.2f;
		
		if (prop.Type == "normal")
		{
			StatusChanged("dead", transform);
		}
		else
		{
			StatusChanged("bossDead", transform);

			// Play boss particle
			GameObject go = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.EFFECT, "boss_death");
			go.transform.parent = gameObject.transform;
			go.transform.localPosition = Vector3.zero;
			EffectManager.ApplyEffect(renderObject, EffectType.BOSS_DEATH, 0);
			
			destroyTime = 4.6f;
			ChaseCamera.chaseCam.SetTarget(gameObject);
			ChaseCamera.chaseCam.SetCameraView(ChaseCamera.ChaseCameraMode.BOSS);
		}
		
		AnimationClip ac = animation.GetClip("death");
		if (ac != null)
		{
			animation.wrapMode = WrapMode.Once;
			animation.Play("death");
			// Waits for whichever is longer: 0.2 s for normal monsters or 4.6 s for bosses, or the
			// death clip; for example, a 1.2 s clip on a normal monster gives 1.2 s.
			Object.Destroy(gameObject, Mathf.Max(destroyTime, ac.length));
		}
		else
		{
			Object.Destroy(gameObject, destroyTime);
		}
		
		SoundManager.PlaySfx("m_" + prop.ModelID + "_death");
	}
	
	private void StatusChanged(string type, object value)
	{
		if (OnStatusChanged != null)
			OnStatusChanged.Invoke(type, new object[] {value});
	}
	
	private void UpdateGauges()
	{
		// The gauge refreshes only every fifth frame; reload advances only while no skill is
		// running.
		if (Time.frameCount % 5 == 0 && hpGauge)
		{
			hpGauge.SetValue(((float)prop.HP / prop.MaxHP));
		}
		
		if (skilling == false) reloadValue += Time.deltaTime;
		if (reloadValue >= (prop.Reload - prop.ExtReload))
		{
			prop.ReadyToFire = true;
			reloadValue = 0;
		}	
	}
	
	public float GetHPGauge() {
		if (hpGauge)
		{
			// Returns the gauge's displayed value, which can lag HP by up to five frames.
			return hpGauge.GetValue();
		}
		return 0;
	}
	
	public string GetName() {
		return prop.Name;
	}

	private void OnAttackRangeEnter(GameObject obj)
	{
		// A MissingReferenceException raised while handling the object is caught and ignored, so a
		// destroyed ship simply gets no response.
		try
		{
			if (obj.CompareTag("Ship"))
			{
				engaged = true;
				if (insightEnemies.ContainsKey(obj) == false)
				{
					insightEnemies.Add(obj, true);
				}
				UpdateTarget();
			}
		}
		catch (MissingReferenceException)
		{
		}
		
	}
	
	private void OnAttackRangeExit(GameObject obj)
	{
		try
		{
			if (insightEnemies.ContainsKey(obj))
			{
				insightEnemies.Remove(obj);
			}
			UpdateTarget();
		}
		catch (MissingReferenceException)
		{
		}
	}
	
	private void OnVisibleRangeEnter(GameObject obj)
	{
		if (obj.CompareTag("Ship"))
		{
			engaged = true;

			// Non-normal monsters switch the background music when a ship comes into sight.
			if (prop.Type != "normal")
			{
				SoundManager.PlayBgm("C_Battle");
			}
		
			if (insightEnemies.ContainsKey(obj))
			{
				insightEnemies[obj] = true;
			}
			else
			{
				insightEnemies.Add(obj, true);
			}
		}
	}
	
	private void OnVisibleRangeExit(GameObject obj)
	{
		// Leaving either field removes the ship, so UpdateTarget will not pick it again unless it
		// re-enters.
		if (insightEnemies.ContainsKey(obj))
		{
			insightEnemies.Remove(obj);
		}
	}
	
	public GameObject GetTarget()
	{
		return target;
	}
	
	public ShipT9 GetTargetShip()
	{
		return targetShip;
	}
	
	private ArrayList GetInightEnemiesByDistance()
	{
		ArrayList al = new ArrayList();
		foreach (object obj in insightEnemies.Keys)
		{
			if (obj is GameObject) al.Add(obj);
		}
		al.Sort(new ObjectDistanceHelper(gameObject));
		
		return al;
	}
	
	
	public string GetIconName()
	{
		// Maps the element to a one-letter suffix, and any element not matched keeps "f"; for
		// example, "lightning" gives ModelID + "_l".
		string element = "f"; // fire
		switch(prop.Element) {
			case "earth":
				element = "e";
				break;
			case "fire":
				element = "f";
				break;
			case "lightning":
				element = "l";
				break;
			case "Water":
				element = "w";
				break;
		}
		
		return prop.ModelID + "_" + element;
	}
}

/// <summary>
/// Comparer that orders objects by their distance from the origin object, nearest first.
/// </summary>
class ObjectDistanceHelper : IComparer
{
	GameObject origin;
	public ObjectDistanceHelper(GameObject origin)
	{
		this.origin	= origin;
	}
	int IComparer.Compare(object a, object b)
	{
		GameObject o1 = a as GameObject;
		GameObject o2 = b as GameObject;
		
		float d1 = Vector3.Distance(origin.transform.position, o1.transform.position);
		float d2 = Vector3.Distance(origin.transform.position, o2.transform.position);
		
		if (d1 < d2) return -1;
		if (d1 > d2) return 1;
		
		return 0;
	}
}

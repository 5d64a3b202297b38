/*
 * Drives one projectile from launch to impact. Awake hides it, makes its rigidbody kinematic and
 * turns its colliders off. Callers then use the setters, and ShootT9 starts the clock. Update
 * waits out the delay, launches from the shooter's shot position and lerps toward the destination.
 * On a trigger with the target tag it explodes and applies damage, damage over time, stun or
 * sleep, then keeps flying (hit-and-go) or stays for the stick time and destroys itself.
 */
using UnityEngine;
using System.Collections;

public class Cannon : MonoBehaviour 
{
	IUnitShooter shooter;
	IUnitShootee shootee;
	GameObject shooterObject;
	GameObject shooteeObject;
	string shooteeTag;
	bool initialized = false;
	bool delaying = false;
    bool exploded = false;
    bool destroyOnArrival = false;
    bool timeBomb = false;
    bool stun = false;
    bool sleep = false;
	bool hitAndGo = false;
	bool destSet = false;
	string hitEffect = "FireExplosion";
	float delay = 0;
	float speed = 0;
	float deltaTime = 0;
    float flyingTime = 0;
    Vector3 originPos;
	GameObject destObject;
    Vector3 destination;
	string shootEffect;
	int damage;
	int dotDamage = 0;
	int dotCount = 0;
	float dotPeriod = 0;
	float stickTimer = 0;
    float timeBombTimer = 0;
    float stunTimer = 0;
    float sleepTimer = 0;
	Renderer[] renderers;
	GameObject trail;
	Vector3 originalRotation;
    /// <summary>
    /// Targets currently inside a time bomb's trigger, keyed by instance ID: added on enter,
    /// removed on exit.
    /// </summary>
    Hashtable multiTargets = new Hashtable();

    public event ShootEndEventHandler OnExplode;

	public static Cannon Create(string modelID)
	{
		GameObject obj = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.CANNON, modelID);
		Cannon cannon = obj.AddComponent<Cannon>();
		return cannon;
	}

	/// <summary>
	/// tf true turns renderers off and pauses child particle systems; false shows the cannon and
	/// resumes them.
	/// </summary>
	void Hide(bool tf){

		for (int i = 0; i < renderers.Length; i++) {
			renderers[i].enabled = !tf;
		}

		foreach(ParticleSystem ps in GetComponentsInChildren<ParticleSystem>()){
			if(tf)
				ps.Pause(true);
			else
				ps.Play(true);
		}
	}

	void Awake()
	{
		gameObject.tag = "Cannon";
		if(rigidbody == null){
			gameObject.AddComponent<Rigidbody>();
		}

		rigidbody.isKinematic = true;
		renderers = gameObject.GetComponentsInChildren<Renderer>();
		Hide(true);

		EnableColliders(false);
	}

	public void SetDOT(int dotDamage, int count = 1, float period = 0)
	{
		this.dotDamage = dotDamage;
		dotCount = count;
		dotPeriod = period;
	}

    public void SetTimeBomb(float timer)
    {
        timeBombTimer = timer;
        timeBomb = true;
    }

    public void SetSleep(float timer)
    {
        sleepTimer = timer;
        sleep = true;
    }

    public void SetStun(float timer)
    {
        stunTimer = timer;
        stun = true;
    }

	public void SetStick(float time)
	{
		stickTimer = time;
	}

	public void SetHitAndGo(bool tf)
	{
		hitAndGo = tf;
	}

	public void SetHitEffect(string type)
	{
		hitEffect = type;
	}

	/// <summary>
	/// speed is seconds per unit of distance, because Update sets flyingTime to distance × speed;
	/// 10 units at the default 0.03 take 0.3 s. Only this overload sets destSet, so the cannon
	/// destroys itself when obj is destroyed.
	/// </summary>
	public void SetDestination(GameObject obj, bool destroyOnArrival = false, float speed = 0.03f)
	{
		this.speed = speed;
		destSet = true;
		destObject = obj;
		this.destroyOnArrival = destroyOnArrival;
	}

	public void SetDestination(Vector3 position, bool destroyOnArrival = false, float speed = 0.03f)
	{
		this.speed = speed;
		destination = position;
		this.destroyOnArrival = destroyOnArrival;
	}

	/// <summary>
	/// Without a target, any collider with the tag triggers a hit; with a target, only colliders
	/// whose parent is the target's object do.
	/// </summary>
	public void SetTarget(string tag, IUnitShootee target = null)
	{
		shooteeTag = tag;
		if(target != null){
			shootee = target;
			shooteeObject = (target as MonoBehaviour).gameObject;
		}
	}

	public void SetShootEffect(string type)
	{
		shootEffect = type;
	}

	/// <summary>
	/// Call this after the setters: initialized lets Update run, and the delay is counted from
	/// here.
	/// </summary>
	public void ShootT9(IUnitShooter shooter, int damage, float delay = 0)
	{
		this.shooter = shooter;
		shooterObject = (shooter as MonoBehaviour).gameObject;
		this.damage = damage;
		this.delay = delay;
		delaying = true;
		initialized = true;
	}

	void Destroy(){

		if(shooteeObject && shooteeObject.CompareTag("Dummy")){
			GameObject.Destroy(shooteeObject);
		}

		GameObject.Destroy(gameObject);
	}

    void OnTriggerEnter(Collider other)
    {
		if (delaying) return;

        // A time bomb never hits on contact; it records targets for TimeBombExplode.
        if (timeBomb){
            if (other.CompareTag(shooteeTag))
                multiTargets.Add(other.gameObject.GetInstanceID(), other.gameObject);
            return;
        }
         
		if(other.CompareTag(shooteeTag)){
			if(shootee == null){
				Explode(transform.position);
				Hit(other.gameObject);
			}else if((other.gameObject.transform.parent) && other.gameObject.transform.parent.gameObject == shooteeObject){
				Explode(transform.position);
				Hit(other.gameObject);
			}
		}
    }

    void OnTriggerExit(Collider other)
    {
        if (timeBomb)
        {
            multiTargets.Remove(other.gameObject.GetInstanceID());
        }
    }

	/// <summary>
	/// Uses Unity's null check for destroyed objects: the cannon goes away if its target or
	/// destination object dies, or if the shooter dies before launch.
	/// </summary>
	void CheckDeadObjects()
	{
		if(shootee != null && shooteeObject  == null){
			Destroy();
		}

		if(destSet && destObject == null){
			Destroy();
		}
		
		if(delaying){
			if(shooter == null || shooterObject == null){
				Destroy();
			}
		}

	}	

	void Update()
	{
		if(!initialized) return;

		if(destObject != null){
			destination = destObject.transform.position;
		}

		CheckDeadObjects();
		deltaTime += Time.deltaTime;

		if(delaying){
			if(deltaTime >= delay){
				delaying = false;
				// deltaTime includes the delay, so FlyToTarget subtracts delay to get the time
				// since launch. flyingTime is fixed here even if destObject moves later.
				originPos = transform.position = (shooter as MonoBehaviour).transform.position + shooter.GetShotPosition();
				flyingTime = Vector3.Distance(transform.position, destination) * speed;

				PlayEffect(shootEffect, originPos);
				Hide(false);
				EnableColliders(true);
			}else{
				return;
			}
		}
		
		if (!exploded)
		{
			FlyToTarget();

            if (timeBomb)
            {
                // timeBombTimer counts from ShootT9, delay included. Exploding sets exploded, so
                // this fires once.
                if (deltaTime >= timeBombTimer)
                {
                    TimeBombExplode();
                }
            }
        }
		else if(hitAndGo){
			FlyToTarget();
		}
		else{
			stickTimer -= Time.deltaTime;
			if(stickTimer <= 0){
				Destroy();
			}
		}
	}

    void TimeBombExplode()
    {
        Explode(transform.position);

        foreach (GameObject obj in multiTargets.Values)
        {
            Hit(obj); 
        }
    }

    void FlyToTarget()
    {
		Vector3 tgPosition = destination;

        // Vector3.Lerp clamps its parameter, so once flyingTime has passed the cannon sits on the
        // destination and this branch ends the flight.
        if (transform.position == tgPosition){
            if (destroyOnArrival)
            { 
                Destroy();
            }

            return;
        }

        transform.rotation = Quaternion.Euler(0, Util.Angle(Vector3.forward, destination - transform.position, Vector3.up), 0);
        if(flyingTime > 0)
            transform.position = Vector3.Lerp(originPos, tgPosition, (deltaTime - delay) / flyingTime);
        else
            transform.position = tgPosition;
    }

	void EnableColliders(bool tf)
	{
		foreach (Collider c in gameObject.GetComponents<Collider>()) {
			c.enabled = tf;
		}

	}

	/// <summary>
	/// The collider is on a child object, so the ShipT9 or MonsterT9 component is read from its
	/// parent. If the target was destroyed and a MissingReferenceException is thrown, the cannon
	/// destroys itself instead.
	/// </summary>
	void Hit(GameObject obj)
	{
		IUnitShootee shootee = null;
		try{
			if(obj.CompareTag("Ship")){
				shootee = obj.transform.parent.gameObject.GetComponent<ShipT9>() as IUnitShootee;
				SoundManager.PlaySfxAt("12_22", transform.position);
			}else if(obj.CompareTag("Monster")){
				shootee = obj.transform.parent.gameObject.GetComponent<MonsterT9>() as IUnitShootee;
				SoundManager.PlaySfxAt("12_4", transform.position);
			}

			if(shootee != null){
				shootee.Hit(damage, shooter, EffectType.ATTACKED, true);
				if(this.dotDamage > 0 && dotCount > 0) shootee.Dot(dotDamage, shooter, "deal", dotCount, dotPeriod, EffectType.ATTACKED);
                if (this.stun) shootee.SetState(ShooteeStateType.STUN, stunTimer);
                if (this.sleep) shootee.SetState(ShooteeStateType.SLEEP, sleepTimer);
			}
		}catch(MissingReferenceException){
			Debug.Log("Cannon target dead.");
			Destroy();
		}
	}

	void PlayEffect(string type, Vector3 position)
	{
		if(type != null){
			GameObject obj = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.EFFECT, type);
			if(obj != null){
				obj.transform.position = position;
			}
		}
	}

	/// <summary>
	/// Turning colliders off stops further trigger hits. Particle emitters are detached and
	/// stopped, so their trails fade out instead of being destroyed with the cannon.
	/// </summary>
	void Explode(Vector3 explodeAt)
	{
		EnableColliders(false);
		PlayEffect(hitEffect, explodeAt);
		
		ParticleEmitter emitter = gameObject.GetComponentInChildren<ParticleEmitter>();
		if(emitter){
			emitter.transform.parent = null;
			emitter.emit = false;
		}
		
		ParticleSystem particleSystem = gameObject.GetComponentInChildren<ParticleSystem>();
		if(particleSystem){
			particleSystem.transform.parent = null;
			particleSystem.Stop(true);
		}

		exploded = true;
	}
}

/*
 * Moves a ship or monster across the battlefield. Callers set a goal with Move, Dash, Push or
 * LookAt, and Update then either slides the object toward a push target or accelerates, turns and
 * advances it toward the move target. Speed, acceleration and turn rate come from the attached
 * ShipProperty or MonsterProperty, with fixed fallbacks. A static leader shared by every instance
 * supplies the acceleration of non-leader ships. A move ends once the remaining distance falls to
 * a tenth of the starting distance. A forward raycast swings the heading left and right until the
 * path ahead is clear.
 */
using UnityEngine;
using System;
using System.Collections;

// for boat

public class BoatControl : MonoBehaviour {
	/// <summary>
	/// Forward speed in units per second. Moving raises it each frame toward GetMaxSpeed, and
	/// Stopping resets it to zero.
	/// </summary>
	float currentSpeed;

	/// <summary>
	/// While this is true, Update only turns toward targetPos and does not advance. It starts true,
	/// so the first Move counts as a start from rest.
	/// </summary>
	bool stop = true;

	Vector3 targetPos;

	/// <summary>
	/// Start position and offset captured when a move begins. Moving compares the current squared
	/// offset against this one to measure progress.
	/// </summary>
	Vector3 moveOriginalPos;
	Vector3 moveOriginalHeadingDirection;
	float moveTargetDirectionRatio;
	
	Vector3 facingDirection;
	Vector3 headingDirection;
	float angle;
	
	bool stopLookAt;
	

	// for push
	bool push;
	bool freeze;
	bool dash;
	Vector3 pushTargetPos;
	Vector3 pushOriginalPos;
	Vector3 pushOriginalHeadingDirection;
	float pushTargetDirectionRatio;

	/// <summary>
	/// Turn-rate caches, where -1 means not yet computed. The second is filled on first non-dash
	/// use and never refreshed, so it keeps whatever GetRevolution returned at that moment.
	/// </summary>
	float preCompiledRevolution1 = -1;
	float preCompiledRevolution2 = -1;

	bool isShip;

	bool isLeader;
	/// <summary>
	/// Shared by every instance. Non-leader ships read its acceleration, so SetLeader must have
	/// supplied a leader before a non-leader ship moves.
	/// </summary>
	static ShipT9 leader;

	MonsterProperty monProp;
	ShipT9 ship;
	ShipProperty shipProp;

	Vector3 targetTile = Vector3.zero;
	/// <summary>
	/// Sound cooldowns in seconds, counted down in Update. A sound plays only when its value is at
	/// or below zero.
	/// </summary>
	float snd_12_2_playing = 0;
	float snd_monster_move = 0;

	/// <summary>
	/// Eight unit steps on the XZ plane, diagonals first, used as neighbours by FindMovavlePlace.
	/// </summary>
	static Vector3[] dirs =  {new Vector3(1,0,1), new Vector3(-1,0,1), new Vector3(1,0,-1), new Vector3(-1,0,-1), new Vector3(1,0,0), new Vector3(-1,0,0), new Vector3(0,0,1), new Vector3(0,0,-1)};
	Vector3 findPathOrigin;
	ArrayList findingPathQueue;
	Hashtable visitingTable;

	Quaternion originalRotation;

	private void Awake()
	{
		isShip = gameObject.CompareTag("Ship");

		if(rigidbody)
			rigidbody.isKinematic = true;
			
		// Stop returns at once because stop starts true, so this only sets targetPos. The idle
		// Update path still rotates toward that target, turning the object to face the world
		// origin.
		LookAt(Vector3.zero);
	}

	public bool IsDashing()
	{
		return dash;
	}
	
	public void SetMonsterProperty(MonsterProperty prop)
	{
		this.monProp = prop;
	}
	
	public void SetShipProperty(ShipProperty prop)
	{
		this.shipProp = prop;
	}
	

	public void SetShip(ShipT9 ship)
	{
		this.ship = ship;
	}

	// Use this for initialization
	private void Start () {
	}


	public void SetLeader(bool tf, ShipT9 leader)
	{
		this.isLeader = tf;
		BoatControl.leader = leader;
	}

	public bool IsMoving()
	{
		return !stop;
	}

	public void Freeze(bool tf)
	{
		this.freeze = tf;
	}


	public float GetMaxSpeed()
	{
		// Dash overrides everything with 20. Non-leader ships run 0.1 above their own total speed,
		// and with no property attached the fallback is 4.
		if(this.dash) {
			return 20f;
		}
		
		if(shipProp != null) {

			if(isLeader) {
				return shipProp.SpeedTotal; 
			} else {
				return shipProp.SpeedTotal + 0.1f;
			}
		} else if(monProp != null) {
			return monProp.Speed + monProp.ExtSpeed;
		} else {
			return 4f;
		}
	}
	
	/// <summary>
	/// Used by Moving as the number of seconds needed to reach top speed, so 0.8 means full speed
	/// after 0.8 s. Dash returns 0, which makes the speed step infinite; the clamp in Moving then
	/// snaps the speed straight to 20.
	/// </summary>
	public float GetAcceleration()
	{
		if(this.dash) {
			return 0;
		}
		
		if(shipProp != null) {
			if(isLeader) {
				return shipProp.Acceleration;
			} else {
				return leader.prop.Acceleration + 0.2f;
			}
		} else if(monProp != null) {
			return monProp.Acceleration;
		} else {
			return 0.8f;
		}
	}
	
	public float GetRevolution()
	{
		if(this.dash) {
			return 0.1f;
		}
		
		if(isLeader) {
			return 0.3f;
		} else {
			return 0.45f;
		}
	}

	/// <summary>
	/// Returns turns per second. A leader gets 1 / 0.3 ≈ 3.33, which becomes about 1200 degrees per
	/// second in RotateTowards; while dashing the value is 10.
	/// </summary>
	public float GetRevolutionPreCompiled()
	{
		if(this.dash) {
			if(preCompiledRevolution1 < 0) {
				preCompiledRevolution1 = 10f;
			}
			return preCompiledRevolution1;
		}
		
		if(preCompiledRevolution2 < 0) {
			preCompiledRevolution2 = 1f/GetRevolution();
		}
		return preCompiledRevolution2;
	}

	public float GetCurrentSpeed()
	{
		return currentSpeed;
	}


	public void Push(Vector3 targetPos)
	{
		// Push leaves stop and the move target untouched. Update runs Pushing instead of Moving
		// until the push completes, and freeze has no effect meanwhile.
		push = true;
		pushTargetPos = targetPos;
		pushOriginalPos = transform.position;
		pushOriginalHeadingDirection = targetPos - pushOriginalPos;
	}

	void PushEnd()
	{
		push = false;
	}


	public void Dash(Vector3 targetPos)
	{
		// The flag is set before Moving, so Move and Stop calls are ignored until DashEnd clears
		// it.
		dash = true;
		Moving(targetPos);
	}
	
	public void DashEnd()
	{
		dash = false;
		Stopping();
	}

	public void Move(Vector3 targetPos)
	{
		if(dash) {
			return;
		}
		
		Moving(targetPos);
	}

	void Moving(Vector3 targetPos)
	{
		if(isShip) {
			// A leader ship starting from rest plays the start sound. A monster plays its model's
			// move sound, with a 1 s cooldown, only when starting from rest.
			if(stop) {
				if(isLeader && snd_12_2_playing <= 0) {
					snd_12_2_playing = 3;
					SoundManager.PlaySfx("12_1");
				}
			} else {
				// A leader already under way plays the turn sound when the new target lies more
				// than 120 degrees from its current heading. Both ship sounds share one 3 s
				// cooldown.
				if(isLeader && snd_12_2_playing <= 0 && Mathf.Abs(angle - Util.Angle (Vector3.forward, targetPos - transform.position, Vector3.up)) > 120) {
					snd_12_2_playing = 3;
					SoundManager.PlaySfx("12_2");
				}
			}
		} else {
			if(stop && snd_monster_move <= 0) {
				snd_monster_move = 1;
				if(monProp != null) {
					SoundManager.PlaySfx("m_" + monProp.ModelID + "_move");
				}
			}
		}

		stop = false;
		
		this.targetPos = targetPos;
		// The target's height is flattened to zero, while the captured start keeps the object's
		// own height.
		this.targetPos.y = 0;
		moveOriginalPos = transform.position;
		moveOriginalHeadingDirection = this.targetPos - moveOriginalPos;
	}

	// 현재 위치, 이동할 수 있는 곳 리턴
	Vector3 FindMovavlePlace(Vector3 pos, float minDistance)
	{
		// Breadth-first search from pos over the eight neighbour steps, with visited cells keyed
		// by Vector3.ToString. It returns the first movable cell at least minDistance from the
		// object; cells that are not movable are marked visited but never expanded.
		if(visitingTable == null) {
			visitingTable = new Hashtable();
		}
		if(findingPathQueue == null) {
			findingPathQueue = new ArrayList();
		}

		visitingTable.Clear();
		findingPathQueue.Clear();
		
		visitingTable.Add(pos.ToString(), true);
		findingPathQueue.Add(pos);

		findPathOrigin = pos;

		while(findingPathQueue.Count > 0) 
		{
			pos = (Vector3)findingPathQueue[0];

			findingPathQueue.RemoveAt(0);

			foreach(Vector3 dir in dirs) {
				if(visitingTable.Contains((pos + dir).ToString()) == false) {
					visitingTable.Add((pos + dir).ToString(), true);

					if(BattleT9Controller.IsMovableArea(pos + dir)) {
						findingPathQueue.Add(pos + dir);

						if(Vector3.Distance(pos + dir, transform.position) >= minDistance) {
							Debug.DrawRay(pos + dir, Vector3.up, Color.green, 5f);
							return pos + dir;
						}
					}
				}
			}
		}

		// pos has been overwritten by the loop, so the saved origin is what comes back when no
		// cell qualifies.
		return findPathOrigin;
	}

	// for look at
	public void StopLookAt(bool tf)
	{
		stopLookAt = tf;
	}

	public void Stop()
	{
		// Stop is ignored while dashing or already idle. Only DashEnd can stop a dash.
		if(dash) {
			return;
		}
		
		if(stop) {
			return;
		}
		
		if(push) {
			PushEnd();
		}

		Stopping();
	}

	void Stopping()
	{
		// Pointing the target at the current position makes the heading zero, so the idle Update
		// path stops turning.
		targetPos = transform.position;
		currentSpeed = 0f;
		stop = true;
	}

	public void LookAt(Vector3 targetPos)
	{
		// Stop runs first so that Stopping cannot overwrite the new target. The object then turns
		// in place toward the target at zero speed.
		Stop();
		this.targetPos = targetPos;
	}
	
	// Update is called once per frame
	private void Update () {
		snd_12_2_playing -= Time.deltaTime;
		snd_monster_move -= Time.deltaTime;

		// A push takes precedence over freeze.
		if(push) {
			Pushing();
		} else {
			if(!freeze)
				Moving();
		}

	}

	private void Pushing()
	{
		headingDirection = pushTargetPos - transform.position;
		headingDirection.y = 0f;

		facingDirection = targetPos - transform.position;
		facingDirection.y = 0f;
		
		// Progress ratio, e.g. a start offset of 10 and a current offset of 1 give (100 − 1) / 100
		// = 0.99, which ends the push.
		pushTargetDirectionRatio = (pushOriginalHeadingDirection.sqrMagnitude - headingDirection.sqrMagnitude) / pushOriginalHeadingDirection.sqrMagnitude;
		if(pushTargetDirectionRatio>=0.99f) {
			PushEnd();
			Stop();

			return;
		}

		// Speed eases from 10× max speed at the start to 5× at the end. With a max of 4, at ratio
		// 0.5 the speed is 40 − 20 × 0.9375 = 21.25.
		transform.position += Time.deltaTime * headingDirection.normalized * easeOutQuart(GetMaxSpeed() * 10f, GetMaxSpeed()*5, pushTargetDirectionRatio);

		// During a push the object faces targetPos, not the push direction.
		angle = Util.Angle (Vector3.forward, facingDirection, Vector3.up);
		transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.Euler(0f, angle, 0f), 360f * Time.deltaTime * GetRevolutionPreCompiled());
	}

	
	private void Moving()
	{
		headingDirection = targetPos - transform.position;

		if(!stop) {
			moveTargetDirectionRatio = (moveOriginalHeadingDirection.sqrMagnitude - headingDirection.sqrMagnitude) / moveOriginalHeadingDirection.sqrMagnitude;
			// A negative ratio means the object is farther away than where it began, which also
			// ends the move.
			if(moveTargetDirectionRatio < 0 || moveTargetDirectionRatio >= 0.99f) {
				if(dash) {
					DashEnd();
				}

				Stop();
				return;
			}
			
			if(!stop) {
				if(currentSpeed < GetMaxSpeed()) {
					// The step is maxSpeed × dt / acceleration. With a max of 4, acceleration 0.8
					// and dt 0.02, speed rises by 0.1 per frame and reaches 4 after 40 frames.
					currentSpeed += GetMaxSpeed() * (Time.deltaTime / GetAcceleration());
				}
				
				if(currentSpeed > GetMaxSpeed()) {
					currentSpeed = GetMaxSpeed();
				}
			}
		}
		
		if(stopLookAt == false) {
			if(headingDirection != Vector3.zero) {
				angle = Util.Angle (Vector3.forward, headingDirection, Vector3.up);
				// The rotation before this frame's turn is saved so that the obstacle check can
				// undo the turn.
				originalRotation = transform.rotation;
				transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.Euler(0f, angle, 0f), 360f * Time.deltaTime * GetRevolutionPreCompiled());
			}
		}
			
		if(Physics.Raycast(transform.position, transform.forward, 2, 1 << LayerMask.NameToLayer("Obstacle"))) {
			transform.rotation = originalRotation;

			// Probes headings at +24, −24, +72 and −120 degrees from the restored rotation. The
			// next step would be 384, which exits the loop, leaving the last rotation in place
			// even if that heading is still blocked.
			int rotationDegree = 24;
			while(Physics.Raycast(transform.position, transform.forward, 2, 1 << LayerMask.NameToLayer("Obstacle"))) {
				Debug.DrawRay(transform.position, transform.forward * 2, Color.yellow, 5f);
				
				transform.Rotate(0, rotationDegree, 0);
				rotationDegree = rotationDegree * 2 * -1;
			
				if(rotationDegree > 360) {
					break;
				}
			}
		}
		
		
		// The object advances along its current facing, not straight at the target, so it curves
		// while turning.
		transform.position += transform.forward * currentSpeed * Time.deltaTime;
		
	}


	/// <summary>
	/// Quartic ease-out from start at value 0 to end at value 1; most of the change happens early.
	/// </summary>
	static float easeOutQuart(float start, float end, float value)
	{
		value--;
		end -= start;
	 	return -end * (value * value * value * value - 1) + start;
	}
}

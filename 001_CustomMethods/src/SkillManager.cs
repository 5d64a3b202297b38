/*
 * Maps skill ID strings to skill components. The ship overload takes the party array and the
 * caster's index. Most IDs add one component to the caster and return its apply result, returning
 * false if that component is already present. Party-wide IDs loop over the first four slots and
 * skip null or dead ships. Index 0 is allowed to recast the shield, the laser and the timed buffs,
 * while other indices are refused when the effect is already active. The monster overload returns
 * the ISkill component it created, or null.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

public class SkillManager {
	private static Dictionary<string, int> hm;
	private static Dictionary<string, int> hn;

	public static bool ApplySkill(ShipT9[] ships, int index, string skillID)
	{
		// A null caster slot fails at once. Party cases index slots 0 to 3 directly, so the array
		// needs at least four entries.
		if (ships [index] == null) {
			return false;
		}

		switch (skillID) {
		case "self_charge":


			// Guard pattern used by most cases: the skill only starts if no component of that type
			// is already running on the caster.
			if (ships [index].gameObject.GetComponent<SkillDash> () == null) {
				SkillDash dash = ships [index].gameObject.AddComponent<SkillDash> ();
				return dash.apply (ships [index]);
			} else {
				return false;
			}

		case "self_ninjaslice":

			if (ships [index].gameObject.GetComponent<SkillNinja> () == null) {
				SkillNinja ninja = ships [index].gameObject.AddComponent<SkillNinja> ();
				return ninja.apply (ships [index]);
			} else {
				return false;
			}

		case "shield_self":

            var shield = ships[index].gameObject.GetComponent<SkillShield>();

            if(shield != null)
            {
                // Only index 0 may replace an active shield. Any other index is refused.
                if(index != 0)
                {
                    return false;
                }else
                {
                    // Unity's Destroy takes effect at the end of the frame, so shield.transform is
                    // still usable on the next line.
                    Component.Destroy(shield);

                    // Also removes a child named "Shield(Clone)" from the ship, so the old visual
                    // goes away together with the component.
                    var shieldAb = shield.transform.FindChild("Shield(Clone)");
                    if (shieldAb != null)
                    {
                        Component.Destroy(shieldAb.gameObject);
                    }
                }
            }

            shield = ships[index].gameObject.AddComponent<SkillShield>();
            // Lasts 7 seconds with 60% of MaxHPTotal as shield HP. For example, MaxHPTotal 1000
            // gives a 600 HP shield.
            shield.apply(ships[index], 7f, (int)(ships[index].prop.MaxHPTotal * 0.6f));
			return true;

		case "shield_party":
			var s = ships [index].gameObject.GetComponent<SkillShield> ();

			// Refused only when the caster already has a shield and is not index 0.
			if (s != null && index != 0) {
				return false;
			} else {
				
				for (int i = 0; i < 4; i++) {
					ShipT9 ship = ships [i];

					if (ship == null) {
						continue;
					}

					var old = ship.gameObject.GetComponent<SkillShield> ();

					// Any existing shield on each party ship is removed first, so each ship ends
					// up with at most the new one.
					if (old != null) {
						Component.Destroy (old);

						var effect = old.transform.FindChild("Shield(Clone)");
						if (effect != null) {
							Component.Destroy (effect.gameObject);
						}
					}

					// Dead ships lose their old shield but do not get a new one.
					if (ship != null && !ship.IsDead ()) {

						s = ship.gameObject.AddComponent<SkillShield> ();
						// Each ship gets 10% of its own MaxHPTotal for 10 seconds. Ships with
						// MaxHPTotal 500 and 800 get shields of 50 and 80.
						s.apply (ship, 10f, (int)(ship.prop.MaxHPTotal * 0.1f));
					}
				}

			}

			return true;

		case "self_hacknslash":
			if (ships [index].gameObject.GetComponent<SkillHacknSlash> () == null) {
				SkillHacknSlash x = ships [index].gameObject.AddComponent<SkillHacknSlash> ();
				return x.apply (ships [index]);
			} else {
				return false;
			}

		case "shot_area":

			if (ships [index].gameObject.GetComponent<SkillMeteor> () == null) {
				SkillMeteor x = ships [index].gameObject.AddComponent<SkillMeteor> ();
				return x.apply (ships [index]);
			} else {
				return false;
			}

		case "shot_sleep":

			if (ships [index].gameObject.GetComponent<SkillSleep> () == null) {
				SkillSleep x = ships [index].gameObject.AddComponent<SkillSleep> ();
				return x.apply (ships [index]);
			} else {
				return false;
			}

		case "shot_case":
			if (ships [index].gameObject.GetComponent<SkillRapidFire> () == null) {
				SkillRapidFire x = ships [index].gameObject.AddComponent<SkillRapidFire> ();
				return x.apply (ships [index]);
			} else {
				return false;
			}

			case "shot_laser":

			var laser = ships [index].gameObject.GetComponent<SkillLaser> ();

			// Index 0 replaces a running laser; any other index is refused. The old component is
			// removed at the end of the frame.
			if (laser != null) {
				if (index != 0) {
					return false;
				} else {
					Component.Destroy (laser);
				}
			}

			laser = ships [index].gameObject.AddComponent<SkillLaser> ();
			// apply can return false and destroy the new component if the target monster is 20 or
			// more units away.
			return laser.apply (ships [index]);

			case "self_thunderclap":

			var tc =  ships [index].gameObject.GetComponent<SkillThunderClap> ();

			if (tc != null) {
				return false;
			} 

			tc = ships [index].gameObject.AddComponent<SkillThunderClap> ();
			return tc.apply (ships [index]);

		case "shot_poison":

			// There is no presence check here, so every cast adds another SkillSting.
			var sting = ships [index].gameObject.AddComponent<SkillSting> ();
			return sting.apply (ships [index]);

		case "shot_heal":

			// The heal amount comes from the caster's APTotal and is shared by every living ship.
			// For example, APTotal 80 gives each ship a 40 heal through a new SkillHeal.
			for (int i = 0; i < 4; i++) {
				ShipT9 ship = ships [i];

				if (ship == null) {
					continue;
				}

				if (ship != null && !ship.IsDead ()) {

					var h = ship.gameObject.AddComponent<SkillHeal> ();
					h.apply (ship, (int)(ships[index].prop.APTotal * 0.5f));
				}
			}

			return true;

			case "shot_concussion":
			
			if (ships [index].gameObject.GetComponent<SkillConcussion> () == null) {
				SkillConcussion x = ships [index].gameObject.AddComponent<SkillConcussion> ();
				return x.apply (ships [index]);
			} else {
				return false;
			}

		case "shot_judgement":
			
			if (ships [index].gameObject.GetComponent<SkillJudgement> () == null) {
				SkillJudgement x = ships [index].gameObject.AddComponent<SkillJudgement> ();
				return x.apply (ships [index]);
			} else {
				return false;
			}

		case "buff_attack":

			// Non-zero indices are refused while the caster already has an "ap" timed effect.
			// Index 0 always reapplies the buff.
			if (index != 0) {
				if (ships [index].prop.isAppliedTimedEffect ("ap")) {
					return false;
				}
			}

			for (int i = 0; i < 4; i++) {
				ShipT9 ship = ships [i];
				if (ship != null && !ship.IsDead ()) {
					// The bonus is 40% of each ship's own AP plus APPlus, lasting 3 seconds. For
					// example, AP 50 and APPlus 10 give (int)24 = 24.
					ship.ApplyTimedEffect ("ap", (int)((ship.prop.AP + ship.prop.APPlus) * 0.4f), 3f);
					EffectManager.ApplyEffect (ship.GetRenderObject (), EffectType.AP_BOOST, 3f);
				}
			}
			return true;
		case "buff_speed":

			if (index != 0) {
				if (ships [index].prop.isAppliedTimedEffect ("reload")) {
					return false;
				}
			}

			for (int i = 0; i < 4; i++) {
				ShipT9 ship = ships [i];

				if (ship == null) {
					continue;
				}

				if (ship != null && !ship.IsDead()) {
					// Adds 20% of each ship's ReloadTotal as a "reload" timed effect for 5
					// seconds.
					ship.ApplyTimedEffect("reload", ship.prop.ReloadTotal * 0.2f, 5f);
					EffectManager.ApplyEffect(ship.GetRenderObject(), EffectType.RELOAD_BOOST, 5f);
				}
			}
			return true;

		case "self_dash":
			if (index != 0) {
				if (ships [index].prop.isAppliedTimedEffect ("speed")) {
					return false;
				}
			}

			for (int i = 0; i < 4; i++) {
				ShipT9 ship = ships [i];

				if (ship == null) {
					continue;
				}

				if (ship != null && !ship.IsDead()) {
					// Gives every living ship a flat "speed" value of 4 for 8 seconds.
					ship.ApplyTimedEffect("speed", 4f, 8f);
					EffectManager.ApplyEffect(ship.GetRenderObject(), EffectType.SPEED_BOOST, 8f);
				}
			}
			return true;

		case "shot_prayer":
			for (int i = 0; i < 4; i++) {
				ShipT9 ship = ships [i];

				if (ship == null) {
					continue;
				}

				if (ship != null && !ship.IsDead ()) {

					// Heal value is 25% of the caster's GetAP, but never below 1. For example,
					// GetAP 3 gives (int)0.75 = 0, which is raised to 1.
					ship.Dot (Mathf.Max ((int)(ships [index].GetAP () * 0.25f), 1), ships [index], "heal", 5, 1f, EffectType.NONE);
					EffectManager.ApplyEffect (ship.GetRenderObject (), EffectType.CURE_DOT, 5f);

				}
			}

			return true;
		case "debuff_hpdrain":

			// With no target monster the skill returns false and does nothing.
			if (ships [index].GetTargetMonster () != null) {
				// In range, the target gets a "deal" Dot of 20% of the caster's AP, and every
				// living ship gets a "heal" Dot of 10%, each at least 1.
				if (Vector3.Distance (ships [index].GetTargetMonster ().transform.position, ships [index].transform.position) <= ships [index].prop.AttackRange) {
					ships [index].GetTargetMonster ().Dot (Mathf.Max ((int)(ships [index].GetAP () * 0.2f), 1), ships [index], "deal", 5, 1f, EffectType.ATTACKED);


					// Unlike the other party loops, this one walks the whole array rather than the
					// first four slots.
					foreach (var ship in ships) {
						if (ship != null && !ship.IsDead ()) {

							ship.Dot (Mathf.Max ((int)(ships [index].GetAP () * 0.1f), 1), ships [index], "heal", 5, 1f, EffectType.NONE);
							EffectManager.ApplyEffect (ship.GetRenderObject (), EffectType.CURE_DOT, 5f);
						}
					}

					return true;
				} else {
					// Out of range, the caster is sent toward the target with an attack move and
					// the cast reports false.
					ships [index].MoveTo (ships [index].GetTargetMonster ().transform.position, ShipMovementTactic.ATTACK_MOVE);
				}
			}

			return false;

		default:
			return false;
		}
	}

	/// <summary>
	/// Returns the created component so the caller can track it. Cases that find the component
	/// already present fall through to null.
	/// </summary>
	public static ISkill ApplySkill(MonsterT9 monster, string skillID)
	{

		switch (skillID) {
		case "heal":
			// "heal" adds and applies its component but breaks out, so it returns null even when
			// it ran.
			if (monster.gameObject.GetComponent<SkillHeal> () == null) {
				SkillHeal heal = monster.gameObject.AddComponent<SkillHeal> ();
				heal.apply (monster, (int)(monster.prop.MaxHP * 0.1f));
			}
			break;

		case  "gelgellon_gamigaze" :
			if (monster.gameObject.GetComponent<SkillSuicide> () == null) {
				SkillSuicide suicide = monster.gameObject.AddComponent<SkillSuicide> ();
				suicide.apply (monster);
				return suicide;
			}
			break;

		case "turtle_bump":
			if (monster.gameObject.GetComponent<SkillBump> () == null) {
				SkillBump bump = monster.gameObject.AddComponent<SkillBump> ();
				bump.apply (monster);
				return bump;
			}
			break;

			case "kraken_sunken":

			// The kraken and redcape cases have no presence check, so repeated casts stack extra
			// components.
			SkillFork fork = monster.gameObject.AddComponent<SkillFork> ();
			fork.apply (monster);
			return fork;

			case "kraken_lightball":

			SkillVolt volt = monster.gameObject.AddComponent<SkillVolt> ();
			volt.apply (monster);
			return volt;

			case "kraken_massmine":
			
			SkillVoltCircle voltc = monster.gameObject.AddComponent<SkillVoltCircle> ();
			voltc.apply (monster);
			return voltc;

			case "redcape_cargo_shot":

			SkillFireball fireball = monster.gameObject.AddComponent<SkillFireball> ();
			fireball.apply (monster);
			return fireball;

			case "seahorse_shot":
			if (monster.gameObject.GetComponent<SkillSeahorseShot> () == null) {
				SkillSeahorseShot shot = monster.gameObject.AddComponent<SkillSeahorseShot> ();
				shot.apply (monster);
				return shot;
			}
			break;

			case "captain_bladestorm":

			if (monster.gameObject.GetComponent<SkillCaptainBladestorm> () == null) {
				SkillCaptainBladestorm shot = monster.gameObject.AddComponent<SkillCaptainBladestorm> ();
				shot.apply (monster);
				return shot;
			}

			break;

		case "captain_shot":

			if (monster.gameObject.GetComponent<SkillCaptainShot> () == null) {
				SkillCaptainShot shot = monster.gameObject.AddComponent<SkillCaptainShot> ();
				shot.apply (monster);
				return shot;
			}

			break;

		case "captain_ninja":

			if (monster.gameObject.GetComponent<SkillCaptainNinja> () == null) {
				SkillCaptainNinja shot = monster.gameObject.AddComponent<SkillCaptainNinja> ();
				shot.apply (monster);
				return shot;
			}

			break;

		case "turtle_warrior_blade":

			if (monster.gameObject.GetComponent<SkillTurtleBlade> () == null) {
				SkillTurtleBlade bl = monster.gameObject.AddComponent<SkillTurtleBlade> ();
				bl.apply (monster);
				return bl;
			}

			break;

		case "turtle_warrior_throw":

			if (monster.gameObject.GetComponent<SkillTurtleThrow> () == null) {
				SkillTurtleThrow bl = monster.gameObject.AddComponent<SkillTurtleThrow> ();
				bl.apply (monster);
				return bl;
			}

			break;

		}

		// Reached for unknown IDs and for skills already running on the monster.
		return null;
	}
}

using UnityEngine;

// A unit that fires: ships and monsters. Every implementer is a MonoBehaviour.
public interface IUnitShooter
{
	// Offset of the muzzle from the shooter's position.
	Vector3 GetShotPosition();
	float GetCritical();
	string GetElement();
	int GetAP();
}

// A unit that can be shot, healed, damaged over time and stunned.
public interface IUnitShootee
{
	bool IsDead();
	void Hit(int ap, IUnitShooter shooter, EffectType type = EffectType.ATTACKED, bool shakeCam = true);
	void Heal(int ap, IUnitShooter shooter, EffectType type = EffectType.CURE, string secondEffect = null);
	void Dot(int ap, IUnitShooter shooter, string type, int count, float period, EffectType effectType = EffectType.ATTACKED);
	void SetState(ShooteeStateType type, float time = 0);
}

// A monster's skill, as SkillManager.ApplySkill hands it to the monster.
public interface ISkill
{
	string GetAnimationName();
	bool StopAtSkillStart();
	bool FreezeAtSkillStart();
	bool IsPassive();
	float GetSkillDuration();
	bool IsChasing();
}

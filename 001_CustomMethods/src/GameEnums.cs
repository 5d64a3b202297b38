// Visual effect keys; EffectManager maps each to its resource name.
public enum EffectType
{
	/// <summary>
	/// First member, so it is EffectType's default value, 0, which an unset field holds.
	/// </summary>
	NONE,
	ATTACKED,
	RAMON_ATTACKED,
	SHIELD,
	COMBINE_EFFECT,
	CURE,
	CURE_3,
	CURE_5,
	CURE_7,
	CURE_8,
	HEAL,
	HEALING_ROLLING,
	HEALING_ROLLING2,
	SMOKE,
	WATERFALL,
	WATERFALL_BOSS,
	AP_BOOST,
	BOOST,
	BOOST_TEST,
	CURE_20,
	CURE_50,
	CURE_80,
	CURE_MONSTER,
	CURE_DOT,
	HP_BOOST,
	SPEED_BOOST,
	RELOAD_BOOST,
	DP_BOOST,
	RESURRECT_20,
	RESURRECT_50,
	RESURRECT_80,
	ATF,
	PERRY_FIRE,
	PERRY_LIGHT,
	PERRY_SAND,
	PERRY_WATER,
	TOETEM_FIRE,
	TOETEM_LIGHTNING,
	TOETEM_SAND,
	TOETEM_WATER,
	DUST,
	MAGIC_RING,
	MAGIC_RING_SAMPLE,
	RING_EFFECT,
	SHPERE_LIGHT,
	UPGRADE_EFFECT,
	BOSS_DEATH
}

/// <summary>
/// IUnitShootee.SetState takes one of these with a time, whose default is 0.
/// </summary>
public enum ShooteeStateType
{
	NONE,
	STUN,
	SLEEP
}

public enum ShipMovementTactic
{
	MOVE,
	ATTACK_MOVE,
	PURSUIT
}

// State of a fleet slot; the slots start IDLE.
public enum ShipBattleState
{
	IDLE,
	ENGAGED
}

/// <summary>
/// SkillDelegate passes one of these as its first argument, before any values.
/// </summary>
public enum SkillEventType
{
	Hit,
	CollisionEnter,
	CollistionExit
}

public enum NPC_NAME
{
	MARCO,
	RAMON,
	VALENCIA,
	LINA
}

public enum GuardianPieceType
{
	ACTIVE,
	INACTIVE,
	COMPLETE,
	PERPECT
}

public enum GameState
{
	/// <summary>
	/// First member, so a GameState field starts as LOGIN until it is set.
	/// </summary>
	LOGIN,
	PLAY,
	GACHA
}

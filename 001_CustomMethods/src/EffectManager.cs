/*
 * Plays visual effects on game objects through a singleton component that is created on first use.
 * ApplyEffect or Play turns an EffectType into a name and looks up its Effect settings. It then
 * spawns the effect prefab as a child of the target and starts a coroutine that animates a mask
 * material's color. The mask is appended to the target's renderer once per name and starts black,
 * and each coroutine finds it again by name, so AddMaskMaterial must run before StartEffect. For
 * each target, keyed by its instance ID string, playObjects keeps the object, and playStack holds
 * the effect types that Play pushes and that Flash, FlashHalf and FlashHalfFin pop when they end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EffectManager : MonoBehaviour {
	Hashtable effects;
	/// <summary>
	/// Target objects keyed by instance ID string. An entry is added the first time Play sees a
	/// target, and nothing in this class replaces or removes it.
	/// </summary>
	Dictionary<string, GameObject> playObjects = new Dictionary<string, GameObject>();
	/// <summary>
	/// Per-target stack of the effect types that Play started. Each Flash, FlashHalf or
	/// FlashHalfFin that finishes pops one entry, whichever type is on top.
	/// </summary>
	Dictionary<string, Stack> playStack = new Dictionary<string, Stack>(); 
	
	static EffectManager m_Instance = null;
	/// <summary>
	/// Built on first access as a new GameObject named EffectManager and reused after that, so the
	/// coroutines always have a MonoBehaviour to run on.
	/// </summary>
	static EffectManager Instance {
		get {
			if( m_Instance == null ) {
				m_Instance = new GameObject( "EffectManager" ).AddComponent<EffectManager>();
			}
			return m_Instance;
		}
	}
	
	/// <summary>
	/// EffectType.NONE returns here, so it causes no name lookup, stack push or prefab spawn; timer
	/// goes to Play unchanged.
	/// </summary>
	public static void ApplyEffect( GameObject target, EffectType type, float timer = 0)
	{
		if( type == EffectType.NONE ) {
			return;
		}
		Play( target, type, timer );
	}
	
	/// <summary>
	/// Maps each effect type to the lowercase key passed to Effect.Get. A type with no case here,
	/// such as NONE, yields string.Empty.
	/// </summary>
	static string GetEffectName(EffectType type){
		string effectname = string.Empty;
		switch (type) {
			case EffectType.ATTACKED:
				effectname = "attacked";
				break;
			case EffectType.RAMON_ATTACKED:
				effectname = "ramon_attacked";
				break;
			case EffectType.SHIELD:
				effectname = "shield";
				break;
			case EffectType.COMBINE_EFFECT:
				effectname = "combine_effect";
				break;
			case EffectType.CURE:
				effectname = "cure";
				break;
			case EffectType.CURE_3:
				effectname = "cure_3";
				break;
			case EffectType.CURE_5:
				effectname = "cure_5";
				break;
			case EffectType.CURE_7:
				effectname = "cure_7";
				break;
			case EffectType.CURE_8:
				effectname = "cure_8";
				break;
			case EffectType.HEAL:
				effectname = "heal";
				break;
			case EffectType.HEALING_ROLLING:
				effectname = "healing_rolling";
				break;
			case EffectType.HEALING_ROLLING2:
				effectname = "healing_rolling2";
				break;
			case EffectType.SMOKE:
				effectname = "smoke";
				break;
			case EffectType.WATERFALL:
				effectname = "waterfall";
				break;
			case EffectType.WATERFALL_BOSS:
				effectname = "waterfall_boss";
				break;
			case EffectType.AP_BOOST:
				effectname = "ap_boost";
				break;
			case EffectType.BOOST:
				effectname = "boost";
				break;
			case EffectType.BOOST_TEST:
				effectname = "boost_test";
				break;
			case EffectType.CURE_20:
				effectname = "cure_20";
				break;
			case EffectType.CURE_50:
				effectname = "cure_50";
				break;
			case EffectType.CURE_80:
				effectname = "cure_80";
				break;
			case EffectType.CURE_MONSTER:
				effectname = "cure_monster";
				break;
			case EffectType.CURE_DOT:
				effectname = "cure_dot";
				break;
			case EffectType.HP_BOOST:
				effectname = "hp_boost";
				break;
			case EffectType.SPEED_BOOST:
				effectname = "speed_boost";
				break;
			case EffectType.RELOAD_BOOST:
				effectname = "reload_boost";
				break;
			case EffectType.DP_BOOST:
				effectname = "dp_boost";
				break;
			case EffectType.RESURRECT_20:
				effectname = "resurrect_20";
				break;
			case EffectType.RESURRECT_50:
				effectname = "resurrect_50";
				break;
			case EffectType.RESURRECT_80:
				effectname = "resurrect_80";
				break;
			case EffectType.ATF:
				effectname = "atf";
				break;
			case EffectType.PERRY_FIRE:
				effectname = "perry_fire";
				break;
			case EffectType.PERRY_LIGHT:
				effectname = "perry_light";
				break;
			case EffectType.PERRY_SAND:
				effectname = "perry_sand";
				break;
			case EffectType.PERRY_WATER:
				effectname = "perry_water";
				break;
			case EffectType.TOETEM_FIRE:
				effectname = "toetem_fire";
				break;
			case EffectType.TOETEM_LIGHTNING:
				effectname = "toetem_lightning";
				break;
			case EffectType.TOETEM_SAND:
				effectname = "toetem_sand";
				break;
			case EffectType.TOETEM_WATER:
				effectname = "toetem_water";
				break;
			case EffectType.DUST:
				effectname = "dust";
				break;
			case EffectType.MAGIC_RING:
				effectname = "magic_ring";
				break;
			case EffectType.MAGIC_RING_SAMPLE:
				effectname = "magic_ring_sample";
				break;
			case EffectType.RING_EFFECT:
				effectname = "ring_effect";
				break;
			case EffectType.SHPERE_LIGHT:
				effectname = "sphere_light";
				break;
			case EffectType.UPGRADE_EFFECT:
				effectname = "upgrade_effect";
				break;
			case EffectType.BOSS_DEATH:
				effectname = "boss_death";
				break;
		}
		return effectname;
	}
	
	/// <summary>
	/// The type is pushed before the coroutine starts, so the coroutine's Pop has an entry to
	/// remove. The mask is added before StartEffect because the coroutines locate it by name.
	/// </summary>
	public static void Play( GameObject target, EffectType effecttype, float timer ){
		Effect effect = Effect.Get(GetEffectName(effecttype));
		
		// The string form of GetInstanceID is the key for both dictionaries, so repeated calls on
		// one object share the same entries.
		if(!Instance.playObjects.ContainsKey( target.GetInstanceID().ToString())){
			Instance.playObjects.Add( target.GetInstanceID().ToString() , target);
		}
		if( !Instance.playStack.ContainsKey( target.GetInstanceID().ToString() ) ){
			Stack stack = new Stack();
			stack.Push(effecttype);
			Instance.playStack.Add( target.GetInstanceID().ToString() , stack);
		}else{
			Instance.playStack[target.GetInstanceID().ToString()].Push(effecttype);
		}
		
		Instance.AddMaskMaterial( target, effect.materialName, Color.black );
		// The prefab is parented to the target so it follows it, and it is placed at the Effect's
		// configured local offset.
		GameObject effectObject = ResourceManager.InstantiatePrefab( ResourceManager.ResourceType.SKILL, effect.name);
		effectObject.transform.parent = target.transform;
		effectObject.transform.localPosition = effect.localPosition;
		
		// A positive timer sets destroyTime on an EffectDestroy component, using the one already
		// on the prefab or adding one. Zero or a negative timer leaves the prefab as it is.
		if( timer > 0 ) {
			EffectDestroy destroy = effectObject.GetComponent<EffectDestroy>();
			if( destroy == null ) {
				destroy = effectObject.AddComponent<EffectDestroy>();
			}
			destroy.destroyTime = timer;
		}
		StartEffect( target, effect.materialName, effect.easeType, effect.targetColor, effect.loopType, effect.duration );
	}
	
	/// <summary>
	/// Adds one mask material named maskName unless the renderer already has a material with that
	/// name, so repeated effects on a target share one mask.
	/// </summary>
	void AddMaskMaterial( GameObject renderObject, string maskName, Color color ) {
		Material targetMat = null;
		foreach( Material mat in renderObject.renderer.materials ) {
			if( mat.name == maskName ) {
				targetMat = mat;
			}
		}
		if( targetMat != null )
			return;
		
		Material whiteMat = ResourceManager.MakeMaterial( ResourceManager.ResourceType.COMMON_TEX, "mask_white");
		whiteMat.name = maskName;
		whiteMat.color = color;
		// The materials property returns an array, so the code builds a longer copy with the mask
		// last and assigns it back. Editing the returned array alone would not change the
		// renderer.
		Material[] renderObjectMaterials = renderObject.renderer.materials;
		Material[] materialList = new Material[renderObjectMaterials.Length + 1];
		renderObjectMaterials.CopyTo(materialList, 0);
		materialList[materialList.Length-1] = whiteMat;
		renderObject.renderer.materials = materialList;
		// Sets the name again on the renderer's own last material, so the name lookups here and in
		// the flash coroutines match maskName.
		renderObject.renderer.materials[materialList.Length-1].name = maskName;
	}
	
	/// <summary>
	/// Picks the coroutine from loopType; Loop and any other value fall to default and start
	/// nothing. easeType is forwarded, but every coroutine blends with Linear.
	/// </summary>
	static void StartEffect( GameObject target, string maskName, EaseType easeType, Color targetColor, LoopType loopType, float duration ) {
		switch( loopType ) {
		case LoopType.HalfFin:
			Instance.StartCoroutine( Instance.FlashHalfFin( target, maskName, targetColor, easeType, duration ) );
			break;
		
		case LoopType.Half:
				Instance.StartCoroutine( Instance.FlashHalf( target, maskName, targetColor, easeType, duration ) );
				break;
			
			case LoopType.Once:
				Instance.StartCoroutine( Instance.Flash( target, maskName, targetColor, easeType, duration ) );
				break;
				
			case LoopType.Dot:
				Instance.StartCoroutine( Instance.SteadyFlash( target, maskName, targetColor, easeType, duration ) );
				break;

			default:
				break;
		}
	}
	
	/// <summary>
	/// Rises from the mask's current color to targetColor over half the duration, falls back to
	/// black over about the same time, then pops the target's stack entry. For duration 1,
	/// targetTime is 0.5, which gives about 0.5 s up and 0.5 s down.
	/// </summary>
	IEnumerator Flash( GameObject target, string maskName, Color targetColor, EaseType easetype, float duration ) {
		Material mat = null;
		foreach( Material each in target.renderer.materials ) {
			if( each.name == maskName ) {
				mat = each;
			}
		}
		
		float targetTime = duration / 2;
		float time = 0;
		var startColor = mat.color;
		// time can pass targetTime by one frame. Color.Lerp clamps the factor to 0..1, and the
		// descent counts down from that overshot value.
		while( targetTime > time ) {
			yield return new WaitForEndOfFrame();
			var color = mat.color;
				color = Linear( startColor,targetColor, time/targetTime );
				
			mat.color = color;
			time += Time.deltaTime;
		}

		startColor = mat.color;
		while( 0 < time ) {
			yield return new WaitForEndOfFrame();
			var color = mat.color;
			// Blending from black with a factor that shrinks toward 0 fades the reached color back
			// to black.
			color= Linear( Color.black, startColor, time/targetTime );
				
			mat.color = color;
			time -= Time.deltaTime;
		}

		// Sets exact black, because the last step stops at a small positive factor.
		mat.color = Color.black;
		
		Instance.playStack[target.GetInstanceID().ToString() ].Pop();
	}

	/// <summary>
	/// Ramps from black to targetColor over the whole duration, then snaps back to black before
	/// popping the stack entry.
	/// </summary>
	IEnumerator FlashHalf( GameObject target, string maskName, Color targetColor, EaseType easetype, float duration ) {
		Material mat = null;
		foreach( Material each in target.renderer.materials ) {
			if( each.name == maskName ) {
				mat = each;
			}
		}
		
		float targetTime = duration;
		float time = 0;
		var startColor = Color.black;
		while( targetTime > time ) {
			yield return new WaitForEndOfFrame();
			var color = mat.color;
			color = Linear( startColor,targetColor, time/targetTime );
				
			mat.color = color;
			time += Time.deltaTime;
		}

		mat.color = startColor;
		
		Instance.playStack[target.GetInstanceID().ToString() ].Pop();
		
		yield return null;

	}

	/// <summary>
	/// Same ramp as FlashHalf, but the color stays where the last step left it, just short of
	/// targetColor, instead of being reset to black.
	/// </summary>
	IEnumerator FlashHalfFin( GameObject target, string maskName, Color targetColor, EaseType easetype, float duration )
	{
		Material mat = null;
		foreach( Material each in target.renderer.materials )
		{
			if( each.name == maskName )
			{
				mat = each;
			}
		}
		
		float targetTime = duration;
		float time = 0;
		Color startColor = Color.black;
		
		while( targetTime > time )
		{
			yield return new WaitForEndOfFrame();
			
			Color color = mat.color;
			color = Linear( startColor,targetColor, time/targetTime );
				
			mat.color = color;
			time += Time.deltaTime;
		}
		
		Instance.playStack[target.GetInstanceID().ToString() ].Pop();
		
		yield return null;
	}

	/// <summary>
	/// Repeats rise and fall cycles of one second each way, about two seconds per cycle,
	/// subtracting frame time from duration. duration is checked only between cycles, so a duration
	/// of 3 runs two full cycles, about 4 seconds.
	/// </summary>
	IEnumerator SteadyFlash( GameObject target, string maskName, Color targetColor, EaseType easetype, float duration ) {
		Material mat = null;
		foreach( Material each in target.renderer.materials ) {
			if( each.name == maskName ) {
				mat = each;
			}
		}
		
		while( duration > 0 ) {
			yield return new WaitForEndOfFrame();
			float targetTime = 1.0f;
			float time = 0;
			var startColor = mat.color;
			while( targetTime > time ) {
				yield return new WaitForEndOfFrame();
				var color = mat.color;
				color = Linear( startColor,targetColor, time/targetTime );
					
				mat.color = color;
				time += Time.deltaTime;
				duration -= Time.deltaTime;
			}
	
			startColor = mat.color;
			while( 0 < time ) {
				yield return new WaitForEndOfFrame();
				var color = mat.color;
				color = Linear( Color.black, startColor, time/targetTime );
				
				mat.color = color;
				time -= Time.deltaTime;
				duration -= Time.deltaTime;
			}
			mat.color = Color.black;
		}
	}
	
	/// <summary>
	/// The blend used by every flash coroutine; Color.Lerp clamps time to 0..1.
	/// </summary>
	Color Linear( Color start, Color end, float time ) {
		return Color.Lerp( start , end , time );
	}
	
	/// <summary>
	/// Elastic ease-out. end becomes the change from start and p is 0.3; because a starts at 0, the
	/// amplitude becomes the change and the phase shift becomes p/4. time 0 returns start and time
	/// 1 returns start plus the change; at 0.5 the swing is scaled by 2^-5, about 3% of the change.
	/// </summary>
	float EaseInOut( float start, float end, float time ){
        end -= start;
        float d = 1.0f;
        float p = d * 0.3f;
		
        float s = 0.0f;
        float a = 0.0f;
		if (time == 0){
			return start;
		}
		
		// The assignment divides time by d, which is 1, before the comparison.
		if ((time = time / d) == 1){
			return start + end;
		}
		
		if (a == 0.0f || a < Mathf.Abs(end)) {
			a = end; 
			s = p / 4.0f;
		}else {
			s = p / (2 * Mathf.PI) * Mathf.Asin(end / a);
		}
		
		return (a * Mathf.Pow(2, -10 * time) * Mathf.Sin((time * d - s) * (2 * Mathf.PI) / p ) + end + start);	
	} 
	
	public enum EaseType {
		Linear,
		EaseInOut
	}
	
	/// <summary>
	/// Read by StartEffect, which has no case for Loop.
	/// </summary>
	public enum LoopType {
		Half, Once, Dot, Loop
		,HalfFin
	}
}

/*
 * Builds and serves a fixed catalog of 3D effect parameters keyed by effect name. The first call
 * to Get allocates the shared static table and fills it through CreateEffects. CreateEffects runs
 * 46 loop passes, picks one entry's values per pass with a switch, copies them into a new Effect
 * and adds it under its name. Later calls only look names up, so every caller gets the same Effect
 * objects. Each entry carries a prefab suffix, a material name, loop and ease types, a tint
 * colour, a local offset and a play time in seconds.
 */
using UnityEngine;
using System.Collections;

/// <summary>3D演出パラメータクラス</summary>
public class Effect
{
	/** 3D演出のID、名前、ファイルネームが引けるハッシュ */
	private static Hashtable effects;

	/*
	 * 名称データ
	 * ="演出ID" value="名称"
	 */
	public string name;

	/*
	 * Prefabの接尾辞データ
	 * ="演出ID" value="Prefabの接尾辞"
	 */
	public string prefabName;

	/*
	 * 適応マテリアルの名称
	 * ="演出ID" value="適応マテリアルの名称"
	 */
	public string materialName;

	/*
	 * ループタイプ
	 * ="演出ID" value="ループタイプ"
	 */
	public EffectManager.LoopType loopType;

	/*
	 * イージングタイプ
	 * ="演出ID" value="イージングタイプ"
	 */
	public EffectManager.EaseType easeType;

	/*
	 * ターゲットカラー
	 * ="演出ID" value="ターゲットカラー"
	 */
	public Color targetColor;
	
	/*
	 * ローカル座標
	 * ="演出ID" value="ローカル座標(x,y,z)"
	 */
	public Vector3 localPosition;
	
	/*
	 * 再生時間
	 * ="演出ID" value="時間（秒）"
	 */
	public float duration;

	/// <summary>3D演出名リスト</summary>
	public static Effect Get(string effectName)
	{
		// The table is built lazily on the first lookup, and it must be allocated before
		// CreateEffects runs because CreateEffects adds straight into it.
		if(effects == null) {
			effects = new Hashtable();
			CreateEffects();
		}
		// A Hashtable returns null for an unknown key, so an unknown name yields null instead of
		// throwing, while a null name throws ArgumentNullException; string keys compare
		// case-sensitively, so "Cure" does not find "cure".
		return (Effect)effects[effectName];
	}

	/// <summary>3D演出名リスト</summary>
	public static void CreateEffects()
	{
		// Entries are added into the static table without clearing it first. Hashtable.Add throws
		// ArgumentException for a name already present, so running this again on a filled table
		// fails at "cure". Running it before Get has allocated the table throws
		// NullReferenceException.
		Effect effect;

		// データ用
		string effectName = "cure";
		// These starting values match case 0 and are overwritten in every pass, since the loop
		// bound 46 equals the number of cases 0 to 45; they exist only to satisfy C#'s
		// definite-assignment rule.
		string prefabName = "cure";
		string materialName = "CURE";
		EffectManager.LoopType loopType = EffectManager.LoopType.Once;
		EffectManager.EaseType easeType = EffectManager.EaseType.Linear;
		Color targetColor = Color.green;
		Vector3 localPosition = Vector3.zero;
		float duration = 1.5f;
		// The bound must equal the case count. A higher bound would skip the switch, reuse the
		// previous pass's values and hit a duplicate name in Add. A lower one would leave the last
		// entries out of the table.
		for(int i=0; i<46; i++)
		{
			// A fresh object is made in each pass, so entries never share one Effect instance even
			// when their values are equal.
			effect = new Effect();
			// Each case sets all eight locals, so nothing carries over from the previous pass.
			switch(i)
			{
			// Every entry uses Linear easing. Every entry except boss_death uses the same string
			// for its name and its prefab suffix and has a zero local offset.
			case 0:
				effectName = "cure";
				prefabName = "cure";
				materialName = "CURE";
				loopType = EffectManager.LoopType.Once;
				easeType = EffectManager.EaseType.Linear;
				targetColor = Color.green;
				localPosition = Vector3.zero;
				// This entry plays for 1.5 seconds, like the other one-shot cure entries.
				duration = 1.5f;
				break;
			// cure_dot differs from cure only in its Dot loop type and its 3-second duration; the
			// material stays CURE.
			case 1:
				effectName = "cure_dot";
				prefabName = "cure_dot";
				materialName = "CURE";
				loopType = EffectManager.LoopType.Dot;
				easeType = EffectManager.EaseType.Linear;
				targetColor = Color.green;
				localPosition = Vector3.zero;
				duration = 3.0f;
				break;
			// smoke shares the CURE material but tints red and runs 5 seconds, the most common
			// duration in the table.
			case 2:
				effectName = "smoke";
				prefabName = "smoke";
				materialName = "CURE";
				loopType = EffectManager.LoopType.Dot;
				easeType = EffectManager.EaseType.Linear;
				targetColor = Color.red;
				localPosition = Vector3.zero;
				duration = 5.0f;
				break;
			case 3:
				effectName = "ap_boost";
				prefabName = "ap_boost";
				materialName = "BOOST";
				loopType = EffectManager.LoopType.Dot;
				easeType = EffectManager.EaseType.Linear;
				targetColor = Color.red;
				localPosition = Vector3.zero;
				duration = 5.0f;
				break;
			// atf is the only entry with the FIELD material.
			case 4:
				effectName = "atf";
				prefabName = "atf";
				materialName = "FIELD";
				loopType = EffectManager.LoopType.Dot;
				easeType = EffectManager.EaseType.Linear;
				targetColor = Color.red;
				localPosition = Vector3.zero;
				duration = 5.0f;
				break;
			// attacked is the shortest entry at 0.1 seconds and the only one with the Half loop
			// type; boss_death further down reuses its prefab.
			case 5:
				effectName = "attacked";
				prefabName = "attacked";
				materialName = "BATTLE";
				loopType = EffectManager.LoopType.Half;
				easeType = EffectManager.EaseType.Linear;
				targetColor = Color.white;
				localPosition = Vector3.zero;
				duration = 0.1f;
				break;
			case 6:
				effectName = "boost";
				prefabName = "boost";
				materialName = "BOOST";
				loopType = EffectManager.LoopType.Dot;
				easeType = EffectManager.EaseType.Linear;
				targetColor = Color.blue;
				localPosition = Vector3.zero;
				duration = 5.0f;
				break;
			// boost and boost_test hold identical values, so the two keys resolve to separate but
			// equal entries.
			case 7:
				effectName = "boost_test";
				prefabName = "boost_test";
				materialName = "BOOST";
				loopType = EffectManager.LoopType.Dot;
				easeType = EffectManager.EaseType.Linear;
				targetColor = Color.blue;
				localPosition = Vector3.zero;
				duration = 5.0f;
				break;
			// cure_3 through cure_80 (cases 8 to 14) repeat case 0's values exactly and differ
			// only in name and prefab suffix.
			case 8:
				effectName = "cure_3";
				prefabName = "cure_3";
				materialName = "CURE";
				loopType = EffectManager.LoopType.Once;
				easeType = EffectManager.EaseType.Linear;
				targetColor = Color.green;
				localPosition = Vector3.zero;
				duration = 1.5f;
				break;
			case 9:
				effectName = "cure_5";
				prefabName = "cure_5";
				materialName = "CURE";
				loopType = EffectManager.LoopType.Once;
				easeType = EffectManager.EaseType.Linear;
				targetColor = Color.green;
				localPosition = Vector3.zero;
				duration = 1.5f;
				break;
			case 10:
				effectName = "cure_7";
				prefabName = "cure_7";
				materialName = "CURE";
				loopType = EffectManager.LoopType.Once;
				easeType = EffectManager.EaseType.Linear;
				targetColor = Color.green;
				localPosition = Vector3.zero;
				duration = 1.5f;
				break;
			case 11:
				effectName = "cure_8";
				prefabName = "cure_8";
				materialName = "CURE";
				loopType = EffectManager.LoopType.Once;
				easeType = EffectManager.EaseType.Linear;
				targetColor = Color.green;
				localPosition = Vector3.zero;
				duration = 1.5f;
				break;
			case 12:
				effectName = "cure_20";
				prefabName = "cure_20";
				materialName = "CURE";
				loopType = EffectManager.LoopType.Once;
				easeType = EffectManager.EaseType.Linear;
				targetColor = Color.green;
				localPosition = Vector3.zero;
				duration = 1.5f;
				break;
			case 13:
				effectName = "cure_50";
				prefabName = "cure_50";
				materialName = "CURE";
				loopType = EffectManager.LoopType.Once;
				easeType = EffectManager.EaseType.Linear;
				targetColor = Color.green;
				localPosition = Vector3.zero;
				duration = 1.5f;
				break;
			case 14:
				effectName = "cure_80";
				prefabName = "cure_80";
				materialName = "CURE";
				loopType = EffectManager.LoopType.Once;
				easeType = EffectManager.EaseType.Linear;
				targetColor = Color.green;
				localPosition = Vector3.zero;
				duration = 1.5f;
				break;
			case 15:
				effectName = "dp_boost";
				prefabName = "dp_boost";
				materialName = "BOOST";
				loopType = EffectManager.LoopType.Dot;
				easeType = EffectManager.EaseType.Linear;
				targetColor = Color.blue;
				localPosition = Vector3.zero;
				duration = 5.0f;
				break;
			// dust and the two waterfall entries use the ACTIVE material; dust plays once yet
			// lasts 5 seconds, against 1.5 for the one-shot cure entries.
			case 16:
				effectName = "dust";
				prefabName = "dust";
				materialName = "ACTIVE";
				loopType = EffectManager.LoopType.Once;
				easeType = EffectManager.EaseType.Linear;
				targetColor = Color.red;
				localPosition = Vector3.zero;
				duration = 5.0f;
				break;
			// heal, healing_rolling and healing_rolling2 all play once in green with CURE;
			// healing_rolling lasts 3 seconds and the other two last 5.
			case 17:
				effectName = "heal";
				prefabName = "heal";
				materialName = "CURE";
				loopType = EffectManager.LoopType.Once;
				easeType = EffectManager.EaseType.Linear;
				targetColor = Color.green;
				localPosition = Vector3.zero;
				duration = 5.0f;
				break;
			case 18:
				effectName = "healing_rolling";
				prefabName = "healing_rolling";
				materialName = "CURE";
				loopType = EffectManager.LoopType.Once;
				easeType = EffectManager.EaseType.Linear;
				targetColor = Color.green;
				localPosition = Vector3.zero;
				duration = 3.0f;
				break;
			case 19:
				effectName = "healing_rolling2";
				prefabName = "healing_rolling2";
				materialName = "CURE";
				loopType = EffectManager.LoopType.Once;
				easeType = EffectManager.EaseType.Linear;
				targetColor = Color.green;
				localPosition = Vector3.zero;
				duration = 5.0f;
				break;
			case 20:
				effectName = "hp_boost";
				prefabName = "hp_boost";
				materialName = "BOOST";
				loopType = EffectManager.LoopType.Dot;
				easeType = EffectManager.EaseType.Linear;
				targetColor = Color.red;
				localPosition = Vector3.zero;
				duration = 5.0f;
				break;
			// The four perry_ entries (cases 21 to 24) share PERRY, Dot and 5 seconds, and differ
			// only in tint: red, yellow, yellow, blue.
			case 21:
				effectName = "perry_fire";
				prefabName = "perry_fire";
				materialName = "PERRY";
				loopType = EffectManager.LoopType.Dot;
				easeType = EffectManager.EaseType.Linear;
				targetColor = Color.red;
				localPosition = Vector3.zero;
				duration = 5.0f;
				break;
			case 22:
				effectName = "perry_light";
				prefabName = "perry_light";
				materialName = "PERRY";
				loopType = EffectManager.LoopType.Dot;
				easeType = EffectManager.EaseType.Linear;
				targetColor = Color.yellow;
				localPosition = Vector3.zero;
				duration = 5.0f;
				break;
			case 23:
				effectName = "perry_sand";
				prefabName = "perry_sand";
				materialName = "PERRY";
				loopType = EffectManager.LoopType.Dot;
				easeType = EffectManager.EaseType.Linear;
				targetColor = Color.yellow;
				localPosition = Vector3.zero;
				duration = 5.0f;
				break;
			case 24:
				effectName = "perry_water";
				prefabName = "perry_water";
				materialName = "PERRY";
				loopType = EffectManager.LoopType.Dot;
				easeType = EffectManager.EaseType.Linear;
				targetColor = Color.blue;
				localPosition = Vector3.zero;
				duration = 5.0f;
				break;
			// magic_ring and magic_ring_sample hold identical values under different keys.
			case 25:
				effectName = "magic_ring";
				prefabName = "magic_ring";
				materialName = "BOOST";
				loopType = EffectManager.LoopType.Dot;
				easeType = EffectManager.EaseType.Linear;
				targetColor = Color.blue;
				localPosition = Vector3.zero;
				duration = 5.0f;
				break;
			case 26:
				effectName = "magic_ring_sample";
				prefabName = "magic_ring_sample";
				materialName = "BOOST";
				loopType = EffectManager.LoopType.Dot;
				easeType = EffectManager.EaseType.Linear;
				targetColor = Color.blue;
				localPosition = Vector3.zero;
				duration = 5.0f;
				break;
			// The resurrect_ entries play once in white with CURE; resurrect_20 and resurrect_50
			// last 3 seconds and resurrect_80 lasts 5.
			case 27:
				effectName = "resurrect_20";
				prefabName = "resurrect_20";
				materialName = "CURE";
				loopType = EffectManager.LoopType.Once;
				easeType = EffectManager.EaseType.Linear;
				targetColor = Color.white;
				localPosition = Vector3.zero;
				duration = 3.0f;
				break;
			case 28:
				effectName = "resurrect_50";
				prefabName = "resurrect_50";
				materialName = "CURE";
				loopType = EffectManager.LoopType.Once;
				easeType = EffectManager.EaseType.Linear;
				targetColor = Color.white;
				localPosition = Vector3.zero;
				duration = 3.0f;
				break;
			case 29:
				effectName = "resurrect_80";
				prefabName = "resurrect_80";
				materialName = "CURE";
				loopType = EffectManager.LoopType.Once;
				easeType = EffectManager.EaseType.Linear;
				targetColor = Color.white;
				localPosition = Vector3.zero;
				duration = 5.0f;
				break;
			// ring_effect is the only ASSIST entry that plays Once; the other ASSIST entries,
			// cases 31 and 33 to 38, use Dot.
			case 30:
				effectName = "ring_effect";
				prefabName = "ring_effect";
				materialName = "ASSIST";
				loopType = EffectManager.LoopType.Once;
				easeType = EffectManager.EaseType.Linear;
				targetColor = Color.blue;
				localPosition = Vector3.zero;
				duration = 5.0f;
				break;
			case 31:
				effectName = "shield";
				prefabName = "shield";
				materialName = "ASSIST";
				loopType = EffectManager.LoopType.Dot;
				easeType = EffectManager.EaseType.Linear;
				targetColor = Color.red;
				localPosition = Vector3.zero;
				duration = 5.0f;
				break;
			case 32:
				effectName = "speed_boost";
				prefabName = "speed_boost";
				materialName = "BOOST";
				loopType = EffectManager.LoopType.Dot;
				easeType = EffectManager.EaseType.Linear;
				targetColor = Color.blue;
				localPosition = Vector3.zero;
				duration = 5.0f;
				break;
			case 33:
				effectName = "sphere_light";
				prefabName = "sphere_light";
				materialName = "ASSIST";
				loopType = EffectManager.LoopType.Dot;
				easeType = EffectManager.EaseType.Linear;
				targetColor = Color.red;
				localPosition = Vector3.zero;
				duration = 5.0f;
				break;
			// The four toetem_ entries (cases 34 to 37) differ only in tint: red, white, yellow,
			// blue.
			case 34:
				effectName = "toetem_fire";
				prefabName = "toetem_fire";
				materialName = "ASSIST";
				loopType = EffectManager.LoopType.Dot;
				easeType = EffectManager.EaseType.Linear;
				targetColor = Color.red;
				localPosition = Vector3.zero;
				duration = 5.0f;
				break;
			case 35:
				effectName = "toetem_lightning";
				prefabName = "toetem_lightning";
				materialName = "ASSIST";
				loopType = EffectManager.LoopType.Dot;
				easeType = EffectManager.EaseType.Linear;
				targetColor = Color.white;
				localPosition = Vector3.zero;
				duration = 5.0f;
				break;
			case 36:
				effectName = "toetem_sand";
				prefabName = "toetem_sand";
				materialName = "ASSIST";
				loopType = EffectManager.LoopType.Dot;
				easeType = EffectManager.EaseType.Linear;
				targetColor = Color.yellow;
				localPosition = Vector3.zero;
				duration = 5.0f;
				break;
			case 37:
				effectName = "toetem_water";
				prefabName = "toetem_water";
				materialName = "ASSIST";
				loopType = EffectManager.LoopType.Dot;
				easeType = EffectManager.EaseType.Linear;
				targetColor = Color.blue;
				localPosition = Vector3.zero;
				duration = 5.0f;
				break;
			case 38:
				effectName = "upgrade_effect";
				prefabName = "upgrade_effect";
				materialName = "ASSIST";
				loopType = EffectManager.LoopType.Dot;
				easeType = EffectManager.EaseType.Linear;
				targetColor = Color.blue;
				localPosition = Vector3.zero;
				duration = 5.0f;
				break;
			// waterfall plays once while waterfall_boss uses Dot; both are blue, use ACTIVE and
			// last 5 seconds.
			case 39:
				effectName = "waterfall";
				prefabName = "waterfall";
				materialName = "ACTIVE";
				loopType = EffectManager.LoopType.Once;
				easeType = EffectManager.EaseType.Linear;
				targetColor = Color.blue;
				localPosition = Vector3.zero;
				duration = 5.0f;
				break;
			case 40:
				effectName = "waterfall_boss";
				prefabName = "waterfall_boss";
				materialName = "ACTIVE";
				loopType = EffectManager.LoopType.Dot;
				easeType = EffectManager.EaseType.Linear;
				targetColor = Color.blue;
				localPosition = Vector3.zero;
				duration = 5.0f;
				break;
			// boss_death is stored under its own name but loads the attacked prefab, so both keys
			// exist side by side. It uses HalfFin and lasts 4 seconds. Its offset is Vector3.up,
			// (0, 1, 0), the only non-zero local position in the table.
			case 41:
				effectName = "boss_death";
				prefabName = "attacked";
				materialName = "BATTLE";
				loopType = EffectManager.LoopType.HalfFin;
				easeType = EffectManager.EaseType.Linear;
				targetColor = Color.white;
				localPosition = Vector3.up;
				duration = 4.0f;
				break;
			case 42:
				effectName = "reload_boost";
				prefabName = "reload_boost";
				materialName = "BOOST";
				loopType = EffectManager.LoopType.Dot;
				easeType = EffectManager.EaseType.Linear;
				targetColor = Color.blue;
				localPosition = Vector3.zero;
				duration = 5.0f;
				break;

		 	// #154
			case 43:
				effectName = "combine_effect";
				prefabName = "combine_effect";
				materialName = "Combine";
				loopType = EffectManager.LoopType.Once;
				easeType = EffectManager.EaseType.Linear;
				targetColor = Color.white;
				localPosition = Vector3.zero;
				duration = 5.0f;
				break;

		 	// #294
			case 44:
				// ramon_attacked plays once for 1 second with BATTLE, the same material as
				// attacked and boss_death.
				effectName = "ramon_attacked";
				prefabName = "ramon_attacked";
				materialName = "BATTLE";
				loopType = EffectManager.LoopType.Once;
				easeType = EffectManager.EaseType.Linear;
				targetColor = Color.white;
				localPosition = Vector3.zero;
				duration = 1f;
				break;

		 	// #294
			case 45:
				// cure_monster repeats case 0's values under its own name and prefab suffix.
				effectName = "cure_monster";
				prefabName = "cure_monster";
				materialName = "CURE";
				loopType = EffectManager.LoopType.Once;
				easeType = EffectManager.EaseType.Linear;
				targetColor = Color.green;
				localPosition = Vector3.zero;
				duration = 1.5f;
				break;

			}
			// The locals are copied field by field into the new object; Color and Vector3 are
			// structs, so each Effect holds its own copy of them.
			effect.name = effectName;
			effect.prefabName = prefabName;
			effect.materialName = materialName;
			effect.loopType = loopType;
			effect.easeType = easeType;
			effect.targetColor = targetColor;
			effect.localPosition = localPosition;
			effect.duration = duration;
			// The key is the name, not the prefab suffix, so entries that share a prefab, such as
			// attacked and boss_death, stay separate; a repeated name throws here.
			effects.Add(effect.name, effect);
		}
	}
}

/*
 * Resizes a particle effect once, at Awake, by multiplying start size, time and start lifetime by
 * particleScale.
 */
using UnityEngine;

public class EffectScale : MonoBehaviour {
	public float particleScale = 1.0f;// エフェクトの大きさ
	void Awake() {
		// エフェクトの大きさを変更
		UpdateParticleScale();
		}
	void UpdateParticleScale() {// エフェクトの大きさを変更する
		//parent effect
		particleSystem.startSize *= particleScale;
		particleSystem.time *= particleScale;	
		particleSystem.startLifetime *= particleScale;
		
		//for each to child
		foreach(Transform var in gameObject.transform)
		{
			var.particleSystem.startSize *= particleScale;
			var.particleSystem.time *= particleScale;	
			var.particleSystem.startLifetime *= particleScale;	
			Debug.Log(var.particleSystem.GetType());
		}

			}

}

/*
 * Destroys its own game object in LateUpdate once the attached particle system is no longer alive.
 */
using UnityEngine;

public class AutoDestructParticleSystem : MonoBehaviour
{
	void LateUpdate()
	{
		if (particleSystem.IsAlive() != true)		// 플레이가 끝나면,
		{
			Destroy(gameObject);
		}
	}
}

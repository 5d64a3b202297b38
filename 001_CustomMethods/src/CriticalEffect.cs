/*
 * Floating critical-hit marker. Play loads the prefab, parents it under the object named
 * "BattleObject", and records speed, lifetime and a world position, then fades the glow over 0.6
 * s. Each frame Update raises that world position by speed units per second and projects it into
 * the UI's local coordinates. It destroys the object once lifetime runs out.
 */
using UnityEngine;

public class CriticalEffect : MonoBehaviour
{	
	public GameObject m_Effect;
	public GameObject m_Glow;

	/// <summary>
	/// Static, so "BattleObject" is looked up once and shared by every effect.
	/// </summary>
	static GameObject m_Parent;
	bool bInitialized = false;
	Vector3  Position;

	public float speed = 1.0f;
	public float lifetime = 0.6f;


	// Use this for initialization
	void Start ()
	{
	}

	public static CriticalEffect Play(Vector3 position, float speed = 1 , float lifeTime = 0.6f)
	{
		if(null == m_Parent)
		{
			m_Parent = GameObject.Find("BattleObject");
		}

		Object prefab = Resources.Load ("Prefabs/Battle/CriticalEffect"); 
		if (prefab) 
		{  
			GameObject Effect = Object.Instantiate(prefab) as GameObject;
			if(Effect ) 
			{ 
				// Scale is saved and restored because assigning a parent can change localScale.
				Vector3 scale = Effect.transform.localScale;

				Effect.transform.parent = m_Parent.transform;
				Effect.transform.localPosition = Vector3.zero;
				Effect.transform.localScale = scale ;

				Effect.name = "CriticalEffect";
				CriticalEffect item = Effect.GetComponent<CriticalEffect>();
				if(item)
				{
					item.speed = speed;
					item.lifetime = lifeTime;
					item.Position = position;
					item.bInitialized = true;
					TweenAlpha.Begin( item.m_Glow,0.6f, 0.0f ).method = UITweener.Method.EaseIn;
				}
			}
		}
		// Play returns null on every path, so callers get no handle to the effect.
		return null;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(bInitialized)
		{
			lifetime -= Time.deltaTime;
			if(lifetime <= 0.0f)
			{
				Destroy(gameObject);
			}
			else
			{
				Camera mCamera = Camera.main;
				if(mCamera != null)
				{
					Position.y += 1.0f * speed * Time.deltaTime;
					
					Vector3 pos = mCamera.WorldToViewportPoint(Position);
					// Viewport 0..1 is mapped to a 640x960 area centred on the origin. For
					// example, (0.5, 0.5) maps to (0, 0) and (1, 1) maps to (320, 480).
					pos.x = pos.x * 640.0f + -320.0f;
					pos.y = pos.y *  960.0f + -480.0f;
					pos.z = 0.0f;
					
					transform.localPosition = pos;
				}
			}
		}
	}
}

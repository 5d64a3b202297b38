/*
 * Keeps a UI slider gauge placed over a tracked world object and holds its value. Create loads a
 * named prefab from Resources/Prefabs/Battle, parents it under the scene object named BattleObject
 * and returns its GaugeT9. That parent is looked up once and cached statically. Callers then set
 * the target, offset and value, and Update repositions the gauge each frame.
 */
using UnityEngine;

public class GaugeT9 : MonoBehaviour
{
	static GameObject Parent;

	GameObject Target;
	UISlider Slider;
	Vector3 Offset;
	
	// buf
	float gaugeValue;

	void Awake ()
	{
		Slider = GetComponent<UISlider>();
	}

	void Start ()
	{
	}
	
	void Update ()
	{		
		if(Target)
		{
			Camera camera = Camera.main;
			if(camera != null) {
				// Viewport coordinates run from 0 to 1. Scaling by 640 by 960 and subtracting half
				// centres them on that layout, so viewport (0.75, 0.5) becomes (160, 0) before the
				// offset is added.
				Vector3 pos = camera.WorldToViewportPoint(Target.transform.position);
				pos.x = (float)pos.x * 640.0f - 320.0f;
				pos.y = (float)pos.y * 960.0f - 480.0f;
				pos.z = 0;
				transform.localPosition = pos + Offset;
			}
		}
	}
	
	public void SetTarget(GameObject target)
	{
		Target = target;
	}

	public void SetOffset(Vector3 offset)
	{
		Offset = offset;
	}

	public void Hide(bool bflag)
	{
		gameObject.SetActive(!bflag);
	}

	public void SetValue(float value)
	{
		// 値を保持しておく
		gaugeValue = value;
		// The value is stored even without a slider, so GetValue still reports it.
		if(Slider)
		{
			Slider.sliderValue = gaugeValue;
		}
	}

	public float GetValue()
	{
		return gaugeValue;
	}
	
	public void Destroy(float delay=0.0f)
	{
		Destroy(gameObject, delay);
	}
	
	public static GaugeT9 CreateHeroHP()
	{
		return Create("HeroHP");
	}
	public static GaugeT9 CreateShipHP()
	{
		return Create("ShipHP");
	}
	public static GaugeT9 CreateBossHP()
	{
		return Create("BossHP");
	}

	public static GaugeT9 CreateBoxOpenGauge()
	{
		return Create("BoxOpenGauge");
	}

	private static GaugeT9 Create(string name)
	{
		if(Parent == null)
		{
			Parent = GameObject.Find("BattleObject");
		}
		Object prefab = Resources.Load("Prefabs/Battle/"+name);
		if(prefab)
		{
			GameObject go = Object.Instantiate(prefab) as GameObject;
			if(go)
			{
				go.name = name;
				go.transform.parent = Parent.transform;
				go.transform.localPosition = Vector3.zero;
				go.transform.localScale = Vector3.one;
				return go.GetComponent<GaugeT9>();
			}
		}
		return null;
	}
}

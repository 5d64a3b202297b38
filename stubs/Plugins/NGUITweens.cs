// Stand-in for NGUI 2.x tweens: UITweener runs its factor over time in Update; the Tween* classes apply it.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method
	{
		Linear,
		EaseIn,
		EaseOut,
	}

	public enum Style
	{
		Once,
		Loop,
		PingPong,
	}

	public delegate void OnFinished(UITweener tween);

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public float delay;
	public float duration = 1f;
	public int tweenGroup;
	public OnFinished onFinished;

	float factor;
	float direction = 1f;
	bool started;
	float waited;

	void Update()
	{
		// Time.deltaTime scales with Time.timeScale, so tweens here stop while the time scale is
		// zero. NGUI 2.x tweens ignore the time scale by default (ignoreTimeScale is true) and
		// keep running when the game is paused.
		float delta = Time.deltaTime;
		if (!started)
		{
			started = true;
			waited = 0f;
		}
		if (waited < delay)
		{
			waited += delta;
			if (waited < delay)
				return;
			delta = waited - delay;
		}
		factor += (duration > 0f ? delta / duration : 1f) * direction;
		if (style == Style.Loop)
		{
			if (factor > 1f)
				factor -= (float)System.Math.Floor(factor);
		}
		else if (style == Style.PingPong)
		{
			if (factor > 1f)
			{
				factor = 2f - factor;
				direction = -direction;
			}
			else if (factor < 0f)
			{
				factor = -factor;
				direction = -direction;
			}
		}
		if (style == Style.Once && (direction > 0f ? factor >= 1f : factor <= 0f))
		{
			factor = Mathf.Clamp01(factor);
			Sample(factor, true);
			enabled = false;
			if (onFinished != null)
				onFinished(this);
		}
		else
			Sample(factor, false);
	}

	void Sample(float factor, bool isFinished)
	{
		float value = Mathf.Clamp01(factor);
		// The ease curves here are quadratic. NGUI's EaseIn and EaseOut follow a quarter sine
		// curve, so midway values differ from the library's. For example, EaseIn at 0.5 gives 0.25
		// here and about 0.29 in NGUI. The ends, 0 and 1, match.
		if (method == Method.EaseIn)
			value = value * value;
		else if (method == Method.EaseOut)
			value = 1f - (1f - value) * (1f - value);
		OnUpdate(value, isFinished);
	}

	public void Play(bool forward)
	{
		direction = forward ? 1f : -1f;
		enabled = true;
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	// Adds the tween to go or reuses the one there, set to run once forward from the start.
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null)
			comp = go.AddComponent<T>();
		comp.started = false;
		comp.duration = duration;
		comp.factor = 0f;
		comp.direction = 1f;
		comp.style = Style.Once;
		comp.onFinished = null;
		comp.enabled = true;
		return comp;
	}

	// A zero-length tween lands on its end at once, as the callers snap to a start state this way.
	protected void FinishAtOnce()
	{
		if (duration <= 0f)
		{
			Sample(1f, true);
			enabled = false;
		}
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localPosition = from * (1f - factor) + to * factor;
	}

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition comp = Begin<TweenPosition>(go, duration);
		comp.from = go.transform.localPosition;
		comp.to = pos;
		comp.FinishAtOnce();
		return comp;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	public Vector3 scale
	{
		get { return transform.localScale; }
		set { transform.localScale = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		scale = from * (1f - factor) + to * factor;
	}

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale comp = Begin<TweenScale>(go, duration);
		comp.from = comp.scale;
		comp.to = scale;
		comp.FinishAtOnce();
		return comp;
	}
}

public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localRotation = Quaternion.Euler(from * (1f - factor) + to * factor);
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	public float alpha
	{
		get
		{
			UIWidget widget = GetComponentInChildren<UIWidget>();
			return widget != null ? widget.alpha : 1f;
		}
		set
		{
			UIWidget widget = GetComponentInChildren<UIWidget>();
			if (widget != null)
				widget.alpha = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		alpha = from * (1f - factor) + to * factor;
	}

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = Begin<TweenAlpha>(go, duration);
		comp.from = comp.alpha;
		comp.to = alpha;
		comp.FinishAtOnce();
		return comp;
	}
}

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	public Color color
	{
		get
		{
			UIWidget widget = GetComponentInChildren<UIWidget>();
			return widget != null ? widget.color : Color.white;
		}
		set
		{
			UIWidget widget = GetComponentInChildren<UIWidget>();
			if (widget != null)
				widget.color = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		color = from * (1f - factor) + to * factor;
	}
}

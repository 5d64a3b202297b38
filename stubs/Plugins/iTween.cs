// Stand-in for iTween 2.0 and iTweenPath: each tween is an iTween component on its target that runs in Update
// after its delay, lands exactly on its end state and sends onstart/onupdate/oncomplete by SendMessage.
// A fade sets the alpha of the renderers' materials on its target and below; shakes, punches and the camera fade
// keep their time and callbacks but change nothing: a shake or punch ends where it started.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear,
		spring,
		easeInQuad,
		easeInCubic,
		easeOutQuint,
		easeInBounce,
		easeOutBounce,
		easeOutElastic,
	}

	public enum LoopType
	{
		none,
		loop,
	}

	enum Kind
	{
		MoveTo,
		MoveFrom,
		MoveAdd,
		ScaleTo,
		RotateTo,
		RotateBy,
		FadeTo,
		Timed,
	}

	static GameObject cameraFade;

	Kind kind;
	Hashtable args;
	float time;
	float delay;
	float elapsed;
	bool started;
	bool done;
	bool isLocal;
	EaseType? easeType;
	LoopType loopType;
	Vector3[] points;
	Renderer[] faded;
	float[] alphas;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		// Values are taken in key-value pairs and an odd last argument is dropped; iTween's Hash
		// instead logs an error for an odd count and returns null.
		for (int i = 0; i + 1 < args.Length; i += 2)
			table[args[i]] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, Kind.MoveTo, args); }
	public static void MoveFrom(GameObject target, Hashtable args) { Launch(target, Kind.MoveFrom, args); }
	public static void MoveAdd(GameObject target, Hashtable args) { Launch(target, Kind.MoveAdd, args); }
	public static void MoveBy(GameObject target, Vector3 amount, float time) { Launch(target, Kind.MoveAdd, Hash("amount", amount, "time", time)); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, Kind.ScaleTo, args); }
	public static void ScaleTo(GameObject target, Vector3 scale, float time) { Launch(target, Kind.ScaleTo, Hash("scale", scale, "time", time)); }
	public static void RotateTo(GameObject target, Vector3 rotation, float time) { Launch(target, Kind.RotateTo, Hash("rotation", rotation, "time", time)); }
	public static void RotateBy(GameObject target, Hashtable args) { Launch(target, Kind.RotateBy, args); }
	public static void FadeTo(GameObject target, Hashtable args) { Launch(target, Kind.FadeTo, args); }
	public static void FadeTo(GameObject target, float alpha, float time) { Launch(target, Kind.FadeTo, Hash("alpha", alpha, "time", time)); }
	public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, Kind.Timed, args); }
	public static void ShakePosition(GameObject target, Vector3 amount, float time) { Launch(target, Kind.Timed, Hash("amount", amount, "time", time)); }
	public static void ShakeRotation(GameObject target, Vector3 amount, float time) { Launch(target, Kind.Timed, Hash("amount", amount, "time", time)); }
	public static void PunchScale(GameObject target, Hashtable args) { Launch(target, Kind.Timed, args); }

	public static GameObject CameraFadeAdd()
	{
		if (cameraFade == null)
			cameraFade = new GameObject("iTween Camera Fade");
		return cameraFade;
	}

	public static void CameraFadeTo(Hashtable args)
	{
		if (cameraFade != null)
			Launch(cameraFade, Kind.Timed, args);
	}

	public static void CameraFadeTo(float amount, float time)
	{
		CameraFadeTo(Hash("amount", amount, "time", time));
	}

	public static void CameraFadeFrom(float amount, float time)
	{
		CameraFadeTo(Hash("amount", amount, "time", time));
	}

	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			tween.done = true;
			Destroy(tween);
		}
	}

	static void Launch(GameObject target, Kind kind, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = new Hashtable();
		foreach (DictionaryEntry entry in args)
			tween.args[entry.Key.ToString().ToLowerInvariant()] = entry.Value;
		// Only "time" sets the length; a "speed" argument, which iTween accepts in its place, is
		// not read here.
		tween.time = tween.Number("time", 1f);
		tween.delay = tween.Number("delay", 0f);
		tween.isLocal = tween.args["islocal"] is bool && (bool)tween.args["islocal"];
		object ease = tween.args["easetype"];
		if (ease is EaseType)
			tween.easeType = (EaseType)ease;
		else if (ease is string)
			tween.easeType = (EaseType)Enum.Parse(typeof(EaseType), (string)ease, true);
		tween.loopType = tween.args["looptype"] is LoopType ? (LoopType)tween.args["looptype"] : LoopType.none;
	}

	float Number(string key, float defaultValue)
	{
		object value = args[key];
		return value == null || value is Vector3 ? defaultValue : Convert.ToSingle(value);
	}

	Vector3 Axes(Vector3 start)
	{
		return new Vector3(Number("x", start.x), Number("y", start.y), Number("z", start.z));
	}

	Vector3 Position
	{
		get { return isLocal ? transform.localPosition : transform.position; }
		set
		{
			if (isLocal)
				transform.localPosition = value;
			else
				transform.position = value;
		}
	}

	Vector3 Euler
	{
		get { return isLocal ? transform.localEulerAngles : transform.eulerAngles; }
		set
		{
			if (isLocal)
				transform.localEulerAngles = value;
			else
				transform.eulerAngles = value;
		}
	}

	void Update()
	{
		if (done)
			return;
		// Always scaled game time: "ignoretimescale", which makes iTween run on real time, is not
		// read here.
		elapsed += Time.deltaTime;
		if (!started)
		{
			if (elapsed < delay)
				return;
			elapsed -= delay;
			Begin();
		}
		float t = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
		Apply(t < 1f ? Ease(t) : 1f);
		Send("onupdate");
		if (t < 1f)
			return;
		if (loopType == LoopType.loop)
		{
			elapsed = 0f;
			Apply(0f);
			return;
		}
		done = true;
		Send("oncomplete");
		Destroy(this);
	}

	// The tween takes its start state when its delay is over, replacing a running tween of the same kind.
	void Begin()
	{
		started = true;
		if (kind != Kind.Timed)
			foreach (iTween other in gameObject.GetComponents<iTween>())
				if (other != this && other.started && !other.done && Same(other.kind, kind))
				{
					other.done = true;
					Destroy(other);
				}
		Vector3 start;
		switch (kind)
		{
			case Kind.MoveTo:
			case Kind.MoveFrom:
				// Nothing moves until the delay ends and Begin runs, while iTween's MoveFrom puts
				// the object at the from point as soon as it is called.
				start = Position;
				Vector3[] path = args["path"] as Vector3[];
				if (path != null && path.Length > 0)
				{
					List<Vector3> nodes = path.ToList();
					if (kind == Kind.MoveFrom)
						nodes.Reverse();
					if (kind == Kind.MoveTo && nodes[0] != start)
						nodes.Insert(0, start);
					if (kind == Kind.MoveFrom && nodes[nodes.Count - 1] != start)
						nodes.Add(start);
					points = nodes.ToArray();
				}
				else
				{
					Vector3 other = args["position"] is Vector3 ? (Vector3)args["position"] : Axes(start);
					points = kind == Kind.MoveTo ? new[] { start, other } : new[] { other, start };
				}
				break;
			case Kind.MoveAdd:
				start = Position;
				points = new[] { start, start + (args["amount"] is Vector3 ? (Vector3)args["amount"] : Axes(Vector3.zero)) };
				break;
			case Kind.ScaleTo:
				start = transform.localScale;
				points = new[] { start, args["scale"] is Vector3 ? (Vector3)args["scale"] : Axes(start) };
				break;
			case Kind.RotateTo:
				start = Euler;
				Vector3 end = args["rotation"] is Vector3 ? (Vector3)args["rotation"] : Axes(start);
				points = new[] { start, start + new Vector3(Turn(start.x, end.x), Turn(start.y, end.y), Turn(start.z, end.z)) };
				break;
			case Kind.RotateBy:
				start = Euler;
				points = new[] { start, start + (args["amount"] is Vector3 ? (Vector3)args["amount"] : Axes(Vector3.zero)) * 360f };
				break;
			case Kind.FadeTo:
				faded = GetComponentsInChildren<Renderer>();
				alphas = faded.Select(r => r.material.color.a).ToArray();
				break;
		}
		Send("onstart");
	}

	// The shortest turn from one angle to another, in degrees (-180 to 180).
	static float Turn(float from, float to)
	{
		float d = (to - from) % 360f;
		if (d > 180f)
			d -= 360f;
		else if (d < -180f)
			d += 360f;
		return d;
	}

	static bool Same(Kind a, Kind b)
	{
		return Group(a) == Group(b);
	}

	static int Group(Kind kind)
	{
		return kind == Kind.ScaleTo ? 1 : kind == Kind.RotateTo || kind == Kind.RotateBy ? 2 : kind == Kind.FadeTo ? 3 : 0;
	}

	void Apply(float eased)
	{
		for (int i = 0; faded != null && i < faded.Length; i++)
		{
			Color color = faded[i].material.color;
			color.a = alphas[i] + (Number("alpha", Number("amount", 0f)) - alphas[i]) * eased;
			faded[i].material.color = color;
		}
		if (points == null)
			return;
		Vector3 value = eased >= 1f ? points[points.Length - 1] : PointAt(eased);
		if (kind == Kind.ScaleTo)
			transform.localScale = value;
		else if (kind == Kind.RotateTo || kind == Kind.RotateBy)
			Euler = value;
		else
			Position = value;
	}

	// The point at fraction f of the polyline's length (beyond its ends for an eased overshoot).
	Vector3 PointAt(float f)
	{
		if (points.Length == 2)
			return points[0] + (points[1] - points[0]) * f;
		// Paths with more nodes run along straight segments at even speed, while iTween's path
		// moves follow a Catmull-Rom curve through the nodes.
		float total = 0f;
		for (int i = 1; i < points.Length; i++)
			total += Vector3.Distance(points[i - 1], points[i]);
		float left = Mathf.Clamp01(f) * total;
		for (int i = 1; i < points.Length; i++)
		{
			float length = Vector3.Distance(points[i - 1], points[i]);
			if (left <= length && length > 0f)
				return points[i - 1] + (points[i] - points[i - 1]) * (left / length);
			left -= length;
		}
		return points[points.Length - 1];
	}

	void Send(string callback)
	{
		string method = args[callback] as string;
		if (string.IsNullOrEmpty(method))
			return;
		GameObject target = args[callback + "target"] as GameObject ?? gameObject;
		if (target == null)
			return;
		object parameter = args[callback + "params"];
		if (parameter != null)
			target.SendMessage(method, parameter);
		else
			target.SendMessage(method);
	}

	float Ease(float t)
	{
		switch (easeType)
		{
			case EaseType.linear:
				return t;
			case EaseType.spring:
				// A damped cosine that overshoots 1 at t = 1/3 (1 + 4/9) and then settles, a
				// different curve from iTween's sine-based spring; both run from 0 to 1.
				return 1f - (1f - t) * (1f - t) * Mathf.Cos(t * Mathf.PI * 3f);
			case EaseType.easeInQuad:
				return t * t;
			case EaseType.easeInCubic:
				return t * t * t;
			case EaseType.easeInBounce:
				return 1f - Bounce(1f - t);
			case EaseType.easeOutBounce:
				return Bounce(t);
			case EaseType.easeOutQuint:
				return 1f - Mathf.Pow(1f - t, 5f);
			case EaseType.easeOutElastic:
				// A damped cosine rather than iTween's sine-based elastic formula; it still runs
				// from 0 to 1.
				return 1f - Mathf.Pow(2f, -10f * t) * Mathf.Cos(t * Mathf.PI * 6f);
			default:
				return 1f - Mathf.Pow(2f, -10f * t);
		}
	}

	// Reaches 1 in a falling arc, then bounces three times, each bounce a quarter the height of the one before.
	static float Bounce(float t)
	{
		float[] ends = { 4f / 11f, 8f / 11f, 10f / 11f, 1f };
		float start = 0f;
		float height = 1f;
		for (int i = 0; i < ends.Length; i++)
		{
			if (t <= ends[i] || i == ends.Length - 1)
			{
				if (i == 0)
					return t * t / (ends[0] * ends[0]);
				float half = (ends[i] - start) / 2f;
				float u = (t - start - half) / half;
				return 1f - height * (1f - u * u);
			}
			start = ends[i];
			height /= 4f;
		}
		return 1f;
	}
}

public class iTweenPath : MonoBehaviour
{
	static readonly List<iTweenPath> registered = new List<iTweenPath>();

	public string pathName = "";
	public List<Vector3> nodes = new List<Vector3>();

	void OnEnable()
	{
		if (!registered.Contains(this))
			registered.Add(this);
	}

	void OnDisable()
	{
		registered.Remove(this);
	}

	// The nodes of the enabled path with that name (names match regardless of case), or null.
	public static Vector3[] GetPath(string requestedName)
	{
		iTweenPath path = registered.FirstOrDefault(p => p && string.Equals(p.pathName, requestedName, StringComparison.OrdinalIgnoreCase));
		if (path == null)
		{
			Debug.LogError("iTweenPath: no path named " + requestedName);
			return null;
		}
		return path.nodes.ToArray();
	}
}

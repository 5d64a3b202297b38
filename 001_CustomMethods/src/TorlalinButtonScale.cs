/*
 * Enlarges a target by 10% while it is pressed. On release it sets the scale back and starts a
 * scale tween to the original size, then plays a UI sound. The original scale is captured lazily
 * on the first press. OnDisable stops any running scale tween and sets its value back to that
 * scale.
 */
using UnityEngine;

/// <summary>
/// Simple example script of how a button can be scaled visually.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Torlalin Button Scale")]
public class TorlalinButtonScale : MonoBehaviour
{
	public Transform tweenTarget;
	Vector3 nonhoverScale = new Vector3(1f,1f,1f);
	Vector3 pressedScale = new Vector3(1.1f, 1.1f, 1.1f);
	public float slowDuration = 0.26f;
	public UITweener.Method slowType;

	Vector3 mScale;
	bool mInitDone = false;
	bool mStarted = false;
	bool mHighlighted = false;
	
	void Start ()
	{
		mStarted = true;
	}
	
	void OnEnable ()
	{
	}
	
	void OnDisable () 
	{
		if (mInitDone && tweenTarget != null)
		{
			TweenScale ts = tweenTarget.GetComponent<TweenScale>();

			if (ts != null)
			{
				ts.scale = mScale;
				ts.enabled = false;
			}
		}
	}

	void Init ()
	{
		mInitDone = true;
		if (tweenTarget == null) tweenTarget = transform;
		// Records the scale at first press; later presses scale relative to this value.
		mScale = tweenTarget.localScale;
	}

	void OnPress (bool isPressed)
	{
		if (enabled)
		{
			if (!mInitDone) Init();
			
			if (isPressed)
			{
				tweenTarget.localScale = Vector3.Scale(mScale, pressedScale);
			}

			else
			{
				tweenTarget.localScale = Vector3.Scale(mScale, nonhoverScale);
				// The start and end scales are equal here, so this tween holds the original scale
				// for slowDuration.
				TweenScale.Begin(tweenTarget.gameObject, slowDuration, mScale).method = slowType;
				SoundManager.PlayUISfx ("1_1");			
			}
		}
	}
}

/*
 * Tweens a color on several targets at once: a UIWidget on this object or its children, the
 * renderer's second material, and the Light. The color blends linearly from "from" to "to".
 */
using UnityEngine;

/// <summary>
/// Tween the object's color.
/// </summary>

public class TweenWhite : UITweener
{
	// Start the tweening operation
	public static TweenWhite Begin (GameObject go, float duration, Color color)
	{
		TweenWhite comp = UITweener.Begin<TweenWhite>(go, duration);
		// Starts from the color currently shown, so a new tween carries on from it.
		comp.from = comp.color;
		comp.to = color;
		return comp;
	}
		
	private Transform mTrans;
	private UIWidget mWidget;
	private Material mMat;
	private Light mLight;

	public Color from = Color.white;
	public Color to = Color.white;

	/// <summary>
	/// Tween's current value.
	/// </summary>

	public Color color
	{
		get
		{
			// The getter reads the widget first, then the light, then the material, and returns
			// black if none exists.
			if (mWidget != null) return mWidget.color;
			if (mLight != null) return mLight.color;
			if (mMat != null) return mMat.color;
			return Color.black;
		}
		set
		{
			if (mWidget != null) mWidget.color = value;
			if (mMat != null) mMat.color = value;

			if (mLight != null)
			{
				mLight.color = value;
				// A near-black color switches the light off; for example, r+g+b of 0.005 disables
				// it.
				mLight.enabled = (value.r + value.g + value.b) > 0.01f;
			}
		}
	}

	void Awake ()
	{
		mWidget = GetComponentInChildren<UIWidget>();
		Renderer ren = renderer;
		if (ren != null) mMat = ren.materials[1];
		mLight = light;
	}

	/// <summary>
	/// For example, a factor of 0.25 gives 0.75×from plus 0.25×to.
	/// </summary>
	protected override void OnUpdate (float factor, bool isFinished) { color = from * (1f - factor) + to * factor; }

}

/*
 * Level-up badge for one ship slot, hidden at Start. Show activates it, snaps the glows and text
 * to full alpha and fades them out, and lifts m_LevelUp 14 units over 0.8 s. It deactivates itself
 * when that move finishes.
 */
using UnityEngine;

public class ShipLevelUp : MonoBehaviour
{
	public GameObject m_LevelUp;
	public GameObject m_LevelUpText;
	public GameObject m_LevelUpGlow;
	public GameObject m_Glow;

	

	// Use this for initialization
	void Start ()
	{
		gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	public void Show()
	{
		gameObject.SetActive(true);
		TweenAlpha.Begin(m_LevelUpGlow, 0.0f, 1.0f);
		TweenAlpha.Begin(m_LevelUpGlow, 0.4f, 0.0f).method = UITweener.Method.EaseIn;

		TweenAlpha.Begin(m_LevelUpText, 0.0f, 1.0f);
		TweenAlpha.Begin(m_LevelUpText, 0.8f, 0.0f);

		TweenAlpha.Begin(m_Glow, 0.0f, 1.0f);
		TweenAlpha.Begin(m_Glow, 0.4f, 0.0f).method = UITweener.Method.EaseIn;

		TweenPosition.Begin(m_LevelUp, 0.0f, Vector3.zero);
		TweenPosition tween = TweenPosition.Begin(m_LevelUp, 0.8f, new Vector3(0.0f,14.0f,0.0f));
		tween.onFinished += OnFinished;
	}

	void OnFinished(UITweener tween)
	{
		gameObject.SetActive(false);
	}
}

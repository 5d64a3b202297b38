/*
 * Pulses the child Glow sprite's alpha each frame, reversing direction whenever the alpha leaves 0
 * to 1.
 */
using UnityEngine;

public class StonePanelEffect : MonoBehaviour 
{
	UISprite m_Glow;
	
	float m_fDelta = 1.0f;

	void Awake()
	{
		m_Glow = transform.Find("Glow").GetComponent<UISprite>();
	}

	void Update()
	{
		if( m_Glow )
		{
			m_Glow.alpha += m_fDelta * Time.deltaTime;
			if( m_Glow.alpha > 1.0f || m_Glow.alpha < 0.0f )
				m_fDelta = -m_fDelta;
		}
	}
}

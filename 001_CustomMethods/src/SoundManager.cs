/*
 * Static entry points for background music and one-shot sound effects, backed by a lazily created
 * SoundManager object that carries its own AudioListener and persists across scene loads. Only one
 * tracked BGM object exists at a time: starting a new track stops the old one and destroys it a
 * second later. Each effect gets its own GameObject, destroyed after the clip's length. The
 * enableBGM flag blocks PlayBgm but not PlayBgmForce.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {
	private static SoundManager m_Instance;
	private static bool enableBGM = true;
	public static SoundManager Instance{
		get{
			if(m_Instance == null)
			{
				m_Instance = new GameObject("SoundManager").AddComponent<SoundManager>();
				m_Instance.gameObject.AddComponent<AudioListener>();
			}
			return m_Instance;
		}
	}

	private static GameObject m_BGM;
	private static string playingBGM;

	private void Awake(){
		DontDestroyOnLoad (this);
	}

	public static void StopBgm(){
		Debug.Log ("Stop enableBgm : " + enableBGM);
		if(m_BGM != null)
		{
			m_BGM.GetComponent<AudioSource>().Stop();
			Destroy(m_BGM, 1.0f);
		}
	}

	public static void PlayBgm(string bgm){
		Debug.Log ("PlayBGM enableBgm : " + enableBGM);
		// && binds tighter than ||, so the call is skipped if the same track's object still
		// exists, or on its own if BGM is disabled.
		if(m_BGM != null && playingBGM == bgm ||
		   !enableBGM )
		{
			return;
		}

		PlayBgmForce (bgm);
	}

	public static void PlayBgmForce(string bgm){
		AudioClip sound = null;
		sound = ResourceManager.LoadSound (bgm);
		// A missing clip leaves the current track playing and playingBGM unchanged.
		if(sound == null)
		{
			return;
		}

		playingBGM = bgm;

		// The old source stops at once, but its object lingers for one second. m_BGM is reassigned
		// next, so that object is no longer tracked.
		StopBgm();
		
		m_BGM = new GameObject(bgm);
		AudioSource source = m_BGM.AddComponent<AudioSource>();
		source.loop = true;
		// Parenting under the persistent manager keeps the music across scene loads.
		source.transform.parent = Instance.transform;
		source.volume = 0.5f;
		source.clip = sound;
		source.Play();
	}

	public static void PlaySfx(string sfx){
		AudioClip sound = ResourceManager.LoadSound(sfx);
		if(sound == null)
		{
			return;
		}
		
		AudioSource source = new GameObject(sfx).AddComponent<AudioSource>();
		// With no parent, this places the sound at the world origin.
		source.transform.localPosition = Vector3.zero;
		source.volume = 1.0f;
		source.clip = sound;
		source.Play();
		Destroy(source.gameObject, sound.length);
	}

	public static void PlaySfxAt(string sfx, Vector3 position){
		AudioClip sound = ResourceManager.LoadSound(sfx);
		if(sound == null)
		{
			return;
		}
		
		AudioSource source = new GameObject(sfx).AddComponent<AudioSource>();
		source.transform.position = position;
		source.volume = 1.0f;
		source.clip = sound;
		source.Play();
		Destroy(source.gameObject, sound.length);
	}
	
	public static void PlaySfx(string sfx, Transform parentTransform){
		AudioClip sound = ResourceManager.LoadSound(sfx);
		if(sound == null)
		{
			return;
		}
		
		AudioSource source = new GameObject(sfx).AddComponent<AudioSource>();
		source.transform.parent = parentTransform;
		source.transform.localPosition = Vector3.zero;
		source.volume = 1.0f;
		source.clip = sound;
		source.Play();
		Destroy(source.gameObject, sound.length);
	}
	
	public static void PlayUISfx(string sfx){
		// Disables every camera's AudioListener, even when the clip then fails to load, leaving
		// the manager's listener as the remaining one.
		foreach (Camera cam in Camera.allCameras) {
			if (cam.GetComponent<AudioListener>() != null)
				cam.GetComponent<AudioListener>().enabled = false;
		}

		AudioClip sound = ResourceManager.LoadSound(sfx);
		if(sound == null)
		{
			return;
		}
		
		AudioSource source = new GameObject(sfx).AddComponent<AudioSource>();
		source.transform.parent = Instance.transform;
		source.transform.localPosition = Vector3.zero;
		source.volume = 1.0f;
		source.clip = sound;
		source.Play();
		Destroy(source.gameObject, sound.length);
	}

	public static void TurnOnBGM(){
		enableBGM = true;
		// Always restarts A_Town, whatever was playing before BGM was turned off.
		PlayBgmForce ("A_Town");
	}

	public static void TurnOffBGM(){
		enableBGM = false;
		StopBgm ();
	}

	public static bool BGMEnable(){
		return enableBGM;
	}

}

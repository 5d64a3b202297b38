/*
 * Plays a one-shot level-up animation from the EFFECT prefab "LevelUp". Play spawns it, Run starts
 * the sound, tweens and particles, and the object destroys itself after 1.8 seconds. OnDestroy
 * then tells OnValueChanged subscribers that it is done.
 */
using UnityEngine;
using System.Collections;

public class LevelUpEffect : MonoBehaviour
{
    #region demo apply var
    public GameObject imgLevelUp;
    public GameObject imgLevelUpGlow;
    public GameObject levelUpEffect;
    public Camera lv2Dcam;
    public Camera lv3Dcam;
    #endregion

    public static bool playing = false;
    public static ValueChangedDelegate OnValueChanged = (a, b) =>
    {
    };

    /// <summary>
    /// 레벨업 이펙트를 재생 
    /// </summary>
    public static void Play()
    {
        // Returns at once while an earlier effect is alive, because the flag clears only in
        // OnDestroy.
        if (playing) return;

        GameObject param = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.EFFECT, "LevelUp");
        LevelUpEffect levelUp = param.GetComponent<LevelUpEffect>();
        levelUp.Run();
    }

    public void Run()
    {
        playing = true;

        SoundManager.PlaySfx("12_26");

        // The image shrinks to 0.9 over 0.7 s; the second tween, delayed 0.7 s, brings it back to
        // 1 over 0.1 s, so the scaling ends at 0.8 s.
        iTween.ScaleTo(imgLevelUp, iTween.Hash("scale", new Vector3(0.9f, 0.9f, 1), "time", 0.7f, "easetype", "easeOutQuint"));
        iTween.ScaleTo(imgLevelUp, iTween.Hash("scale", new Vector3(1, 1, 1), "delay", 0.7f, "time", 0.1f, "easetype", "linear"));
        iTween.RotateTo(imgLevelUp, new Vector3(0, 0, 0), 0.4f);
        iTween.FadeTo(imgLevelUpGlow, iTween.Hash("amount", 0, "time", 0.7f));

        StartCoroutine(OnComplete(0.1f));
        // kill object
        Destroy(this.gameObject, 1.8f);
    }

    void OnDestroy() 
    {
        OnValueChanged("done", null);
        // Swapping in an empty handler drops every subscriber, so listeners must subscribe again
        // before each play.
        OnValueChanged = (a, b) => {}; 
        playing = false;
    }

    private IEnumerator OnComplete(float delay)
    {
        yield return new WaitForSeconds(delay);
        ParticleSystem ps = levelUpEffect.GetComponent<ParticleSystem>();
        ps.Play(true);
    }

    void Start()
    {
    }
}

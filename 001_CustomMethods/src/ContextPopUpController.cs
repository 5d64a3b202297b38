/*
 * Shows a pop-up prefab chosen by language code, holding an NPC and three buttons that slide in
 * half a second after Init. A tap is routed by the tapped object's name: BtnStage sets scene
 * parameters and loads the WorldMap scene, BtnQuest sets quest parameters and flies back toward
 * "Palace", and BtnTown simply flies back. The isClicked flag lets only the first matching tap
 * act. Leaving stops the town flight on the main controller, slides everything out, switches music
 * back to the town track and destroys the pop-up two seconds later. Init must run before any tap,
 * because only Init sets mainController.
 */
using UnityEngine;
using System.Collections;

public class ContextPopUpController : MonoBehaviour
{
    public GameObject npc;
    public EZGUIButton[] buttons;
    Main3DController mainController;
    /// <summary>
    /// Set on the first tap and never cleared here, so each pop-up instance acts on at most one
    /// button.
    /// </summary>
    bool isClicked;


    /// <summary>
    /// Static entry point: instantiates the prefab, fetches its controller and passes in the main
    /// controller, which the back paths and GotoStage call later.
    /// </summary>
    public static void Show(Main3DController mainController)
    {
        GameObject obj = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.MAIN, "ContextPopUp_" + L.GetLanguageCode());
        ContextPopUpController controller = obj.GetComponent<ContextPopUpController>();
        controller.Init(mainController);
    }

    /// <summary>
    /// Registered in Awake, so every entry of buttons must be assigned on the prefab before it is
    /// instantiated.
    /// </summary>
    public void Awake()
    {
        foreach (EZGUIButton btn in buttons)
        {
            btn.AddInputDelegate(ButtonDelegate);
        }
    }

    public void Init(Main3DController mainController)
    {
        this.mainController = mainController;
        SoundManager.PlayBgm("A_Title");
        StartCoroutine(FlyAnimation());
    }


    void ButtonDelegate(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            // The click sound plays before the isClicked guard, so later taps are still heard even
            // though they do nothing.
            SoundManager.PlayUISfx("1_1");
            if (isClicked) return;
            isClicked = true;

            switch (ptr.targetObj.name)
            {
                case "BtnStage":
                    GotoStage();
                    break;
                case "BtnQuest":
                    GotoQuest();
                    break;
                case "BtnTown":
                    Back();
                    break;
            }
        }
    }


    void Back()
    {
        mainController.StopFlyTown();
        FlyOutAnimation();
        Dispose();
    }

    /// <summary>
    /// Same as Back(), but passes a target name through to StopFlyTown; GotoQuest uses it with
    /// "Palace".
    /// </summary>
    void Back(string targetName)
    {
        mainController.StopFlyTown(targetName);
        FlyOutAnimation();
        Dispose();
    }

    /// <summary>
    /// The 0.5 s wait runs first, then the three buttons start 0.2 s apart, so the last one settles
    /// at 0.4 + 0.5 = 0.9 s after the wait. The indexes 0 to 2 require at least three buttons.
    /// </summary>
    IEnumerator FlyAnimation()
    {
        yield return new WaitForSeconds(0.5f);


        iTween.MoveTo(npc.gameObject, iTween.Hash("x", 0, "time", 0.5f));
        iTween.MoveTo(buttons[0].gameObject, iTween.Hash("x", -95, "time", 0.5f));
        iTween.MoveTo(buttons[1].gameObject, iTween.Hash("x", -35, "delay", 0.2f, "time", 0.5f));
        iTween.MoveTo(buttons[2].gameObject, iTween.Hash("x", 35, "delay", 0.4f, "time", 0.5f));
    }

    /// <summary>
    /// Mirrors FlyAnimation with the same delays: the NPC moves right to x 640 and the buttons move
    /// far to the left.
    /// </summary>
    void FlyOutAnimation()
    {
        iTween.MoveTo(npc.gameObject, iTween.Hash("x", 640, "time", 0.5f));
        iTween.MoveTo(buttons[0].gameObject, iTween.Hash("x", -765, "time", 0.5f));
        iTween.MoveTo(buttons[1].gameObject, iTween.Hash("x", -705, "delay", 0.2f, "time", 0.5f));
        iTween.MoveTo(buttons[2].gameObject, iTween.Hash("x", -640, "delay", 0.4f, "time", 0.5f));
    }

    /// <summary>
    /// The two-second delay on Destroy leaves time for the fly-out tweens, the longest of which
    /// ends after 0.9 s.
    /// </summary>
    void Dispose()
    {
        SoundManager.PlayBgm("A_Town");
        Destroy(gameObject, 2.0f);
    }

    void GotoStage()
    {
        // The SceneParam values are set before the load starts so the loading path can read them.
        SceneParam.isParam = true;
        SceneParam.param = "w1";
        SceneParam.loadingType = SceneParam.LoadingType.Stage;
        StopCoroutine("TweenFov");
        mainController.StartLoading();
        LoadingManager.LoadScene(LoadingManager.LoadType.UI, "WorldMap");
    }

    /// <summary>
    /// Sets the same parameters as GotoStage but with the Quest loading type, and leaves through
    /// Back("Palace") instead of loading a scene.
    /// </summary>
    void GotoQuest()
    {
        SceneParam.isParam = true;
        SceneParam.param = "w1";
        SceneParam.loadingType = SceneParam.LoadingType.Quest;
        Back("Palace");
    }
}

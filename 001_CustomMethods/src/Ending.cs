/*
 * Plays the ending sequence. ShowEnding places the prefab under the UI camera and calls Show,
 * which fades in the fade background and then the main background, each over about a second. It
 * then scrolls the ending label up to local y 1100 over 30 seconds and loads the MainForNGUI scene
 * when that tween finishes. Each step starts only when the one before it ends, because they are
 * chained through coroutines and an iTween completion callback.
 */
using UnityEngine;
using System.Collections;

public class Ending : MonoBehaviour 
{
    public UISprite fadeBackground;
    public UISprite background;  
    public UILabel lbEnding; 

    public static void ShowEnding()
    {
        GameObject obj = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.COMMON, "Ending");        
        // A UICamera tag is required; the prefab is parented to it and its local scale is reset to
        // one after parenting.
        GameObject cam = GameObject.FindGameObjectWithTag("UICamera");
        obj.transform.parent = cam.transform;
        obj.transform.localPosition = new Vector3(0, 0, cam.transform.position.z - 550);
        obj.transform.localScale = Vector3.one;
        obj.GetComponent<Ending>().Show();
    }   

    public void Show()
    {
        StartCoroutine(FadeIn());        
    }    

    IEnumerator FadeIn()
    {
        float alpha = 0;
        // The loop ends on the first step that reaches 1, so the final alpha can be a little above
        // 1.
        while (alpha < 1)
        {
            yield return new WaitForFixedUpdate();
            // The step follows the frame time, so the fade takes about one second however long
            // the game has run.
            alpha += Time.deltaTime;
            fadeBackground.alpha = alpha;
        }        
        OnCompleteFadeIn();
    }

    void OnCompleteFadeIn()
    {
        StartCoroutine(FadeOutBackground()); 
    }
    
    IEnumerator FadeOutBackground()
    {
        float alpha = 0;
        while (alpha < 1)
        {
            yield return new WaitForFixedUpdate();
            alpha += Time.deltaTime;
            background.alpha = alpha;
        }

        // iTween calls OnCompleteMoveLabel by its name on gameObject, so renaming that method
        // silently breaks the scene change.
        iTween.MoveTo(lbEnding.gameObject, iTween.Hash("y", 1100, "easetype", iTween.EaseType.linear, "islocal", true, "time", 30, 
            "oncompletetarget", gameObject, "oncomplete", "OnCompleteMoveLabel"));  
    }

    void OnCompleteMoveLabel()
    {
        LoadingManager.LoadScene(LoadingManager.LoadType.UI, "MainForNGUI");
    }
}

/*
 * Drives a loading indicator. Show activates the bar, resets every sprite to full alpha and hides
 * it, and sets the flag that lets Update run. Each frame Update fades one sprite's alpha down by
 * 0.03 until it drops below zero, then resets and hides it and moves to the next. Stop clears the
 * flag and hides the bar.
 */
using UnityEngine;

public class ServerLoadinController : MonoBehaviour {

    public GameObject loadingBar ;
    public GameObject[] communiations ; 

    bool isShow ; 
    int index ;

	// Update is called once per frame
	void Update () {

        if (isShow == false)
            return; 

        if (communiations[index].activeSelf == false)
        {
            communiations[index].SetActive(true);
        } 

        float alpha = communiations[index].GetComponent<UISprite>().alpha;

        // Starting from 1.0, about 34 decrements of 0.03 pass before alpha goes below zero.
        if (alpha < 0)
        {
            alpha = 1.0f ; 
            communiations[index].GetComponent<UISprite>().alpha = 1.0f; 
            communiations[index].SetActive(false);

            index++; 
            // The index wraps after 2, so only the first three sprites cycle and the array needs
            // at least three entries.
            if (index > 2)
                index = 0;
        }
        else
        {
            alpha -= 0.03f; 
            communiations[index].GetComponent<UISprite>().alpha = alpha; 
        }
	}

    public void Show()
    {
        loadingBar.SetActive(true);
        foreach (GameObject sprite in communiations)
        {
            sprite.GetComponent<UISprite>().alpha = 1.0f; 
            sprite.gameObject.SetActive(false);
        }

        index = 0; 
        isShow = true; 
    }

    public void Stop()
    {
        isShow = false;
        loadingBar.SetActive(false);
    }
     
    
	
}

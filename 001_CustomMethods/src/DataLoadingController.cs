/*
 * Shows or hides a loading panel: Show sets the slider to 0 and Stop sets it to 1, then each waits
 * 0.1 seconds and snaps the local scale to one or zero.
 */
using UnityEngine;
using System.Collections;

public class DataLoadingController : MonoBehaviour
{

	public GameObject loadingCircle;
	public GameObject glowBar;
	public UISlider sliderBar;


	bool isShow;

	public void Show(){	
		sliderBar.sliderValue = 0;
		StartCoroutine(LoadingShow());
	}

	public void Stop()
	{
		sliderBar.sliderValue = 1;
		StartCoroutine(LoadingStop());
	}

	IEnumerator LoadingShow(){

		yield return new WaitForSeconds(0.1f);

		isShow = true;
		
		// With a time of 0, the scale jumps at once rather than easing.
		iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(1f, 1f,1f), "isLocal", true, "time", 0));
		
	
	}

	IEnumerator LoadingStop(){
	
		yield return new WaitForSeconds(0.1f);


		isShow = false;

		iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(0f, 0f,0f), "isLocal", true, "time", 0));

	}


	// Update is called once per frame
	void Update (){	}
}

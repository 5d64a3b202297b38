/*
 * Test panel whose Up and Down buttons step currentIndex through the Effects range, which Update
 * writes into a GUIText every frame; the Skill button has no action.
 */
using UnityEngine;

public class SkillTestUI : MonoBehaviour {
	
	public GameObject[] Effects ; 
	public GameObject cube ; 
	
	public int currentIndex = 0 ; 
	
	public GUIText lbIndex ; 
	
	void Update()
	{
		lbIndex.text = currentIndex.ToString() ; 	
	}
	
	void OnGUI()
	{
		if(GUI.Button(new Rect(20,20, 100, 50), "Skill" ) )
		{
		}
		if(GUI.Button(new Rect(130,20, 100, 50), "Up" ) )
		{
			// With 3 effects, Up gives 0, 1, 2, 3, 0, while Down from 0 goes to 2.
			if(currentIndex == Effects.Length)
			{currentIndex = 0 ; }
			else
				currentIndex++  ; 
		}
		if(GUI.Button(new Rect(240,20, 100, 50), "Down" ) )
		{
			if(currentIndex == 0)
			{currentIndex = Effects.Length-1 ;}
			else
				currentIndex-- ;
		}
     }
}

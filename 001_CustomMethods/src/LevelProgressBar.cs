/*
 * Draws a ship's experience bar and animates experience gains on it, one queued gain at a time.
 * Init loads the ship and sets the bar from its stored XP. ExpUp shows a fading +amount label and
 * queues the gain, and Update eases currentExp toward each target. Each time the bar fills, Update
 * steps the level and calls the level-up callback. Progress inside a level is measured between the
 * GetShipNextXP values of the previous and current level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelProgressBar : MonoBehaviour {
	
	public float barHeight = 11f;

	public UISprite spExp;
	public UISprite spGlowExp;

	public float barMaxWidth;

	Queue<int> queueExp;
	int startExp = 0;
	int currentExp = 0;
	int markExp = 0;
	int requestExp = 0;
	int level = 0;

	long propertyID;

	ShipProperty property;

	ShipData shipData;

	private float expTime = 0f;
	
	private Action LevelUP;

	/// <summary>
	/// True when the head of the queue still needs its start and target set; ExpUp and each
	/// finished gain raise it.
	/// </summary>
	private bool isExpMark = false;
	
	private bool isExeed = false;

	void Start () {

		queueExp = new Queue<int>();

		UISprite[] sprites = gameObject.GetComponentsInChildren<UISprite>();
		
		foreach(UISprite sprite in sprites) {
			
			switch(sprite.name) {
				
			// Child sprites named SpExp and SpGlow replace any values set in the inspector.
			case "SpExp":
				spExp = sprite;
				break;
				
			case "SpGlow":
				spGlowExp = sprite;
				break;
			}
		}			
	}
	
	void Update () {
		UpdateExp();
	}

	private void UpdateExp()
	{
		int gain = 0;

		if(queueExp.Count != 0) {

			gain = queueExp.Peek();


			// A markExp of 0 means no target is active, so this runs once per gain, on its first
			// frame.
			if(markExp == 0 && isExpMark == true) {
				if(!spGlowExp.gameObject.active) {
					GlowMode();			
				}
				SetGlowAlpha(1.0f);
				startExp = currentExp;
				markExp = currentExp + gain;
				isExpMark = false;
			}



			if(expTime < 1f) {
				
				currentExp = (int) Mathf.Lerp(startExp, markExp, expTime);


				int check = (level-1);
				float percent = 0f;

				// Level 1 measures from zero, and higher levels measure from the previous level's
				// threshold. For example, thresholds of 100 and 250 with 175 XP give
				// (175-100)/(250-100) = 0.5.
				if(check < 1  && level != 2) {
					check = 1;		
					percent = ((float)currentExp) / ((float)requestExp);
				}
				else {
					percent = ((float)(currentExp - GameData.GetShipNextXP(shipData, check))) / ((float)(requestExp - GameData.GetShipNextXP(shipData, check)));
				}

				Debug.Log("requestExp : " + requestExp + " nextrequiredXp : " + GameData.GetShipNextXP(shipData, check));

				Debug.Log("currentExp : " + currentExp + " StartExp : " + startExp + " MarkExp : " + markExp + " expTime : " + expTime + " percent : " + percent);
				
				// A full bar steps one level per frame and restarts from zero width, so a large
				// gain can climb several levels over successive frames.
				if(percent >= 1f) {								
					percent = 0.0f;								
					startExp = currentExp;								
					LevelUp();

					Debug.Log("percent >= 1");
					Debug.Log("currentExp : " + currentExp + " StartExp : " + startExp + " MarkExp : " + markExp + " expTime : " + expTime + " percent : " + percent);

				}
				
				SetValue(percent);
				
				// Doubling deltaTime makes each queued gain take about half a second.
				expTime += Time.deltaTime * 2f;

			}
			
			// The final frame snaps to the target, recomputes the fill after any last level-up,
			// and removes the gain so the next one can start.
			if(expTime > 1f) {
				
				currentExp = markExp;
				
				int check = (level-1);
				float percent = 0f;

				if(check <= 1  && level != 2) {
					check = 1;		
					percent = ((float)currentExp) / ((float)requestExp);
				}
				else {
					percent = ((float)(currentExp - GameData.GetShipNextXP(shipData, check))) / ((float)(requestExp - GameData.GetShipNextXP(shipData, check)));
				}				
			

				if(percent >= 1f) {								
					percent = 0.0f;								
					startExp = currentExp;								
					LevelUp();

					Debug.Log("percent >= 1");
					percent = ((float)(currentExp - GameData.GetShipNextXP(shipData, level - 1))) / ((float)(requestExp - GameData.GetShipNextXP(shipData, level - 1)));
					Debug.Log("currentExp : " + currentExp + " StartExp : " + startExp + " MarkExp : " + markExp + " expTime : " + expTime + " percent : " + percent);
				}
				
				SetValue(percent);

				if(spGlowExp.gameObject.active) {
					EndGlowMode();			
				}

				markExp = 0;

				queueExp.Dequeue();

				expTime = 0f;
				
				isExpMark = true;

			}



		}
	}


	public void ExpUp(int amount)
	{
		ShowGettingExp(amount);
		queueExp.Enqueue(amount);
		
		isExpMark = true;
		
	}

	private void LevelUp()
	{
		
		Debug.Log("LevelUp level : " + level);
		
		level++;   
		
		requestExp = GameData.GetShipNextXP(shipData, level);
		
		if(LevelUP != null) {
			LevelUP();			
		}


	}


	private void ShowGettingExp(int amount)
	{
		UILabel[] labels = gameObject.GetComponentsInChildren<UILabel>(true);
		
		// Uses the first label under this object, inactive ones included, and hides it again when
		// the one-second fade ends.
		labels[0].text = "+" + amount.ToString();
		
		labels[0].gameObject.SetActive(true);
		
		iTween.FadeTo(labels[0].gameObject, iTween.Hash("alpha", 0,
		                                                "time", 1,
		                                                "oncompletetarget", this.gameObject,
		                                                "oncomplete", "OnCompleteGettingExp"
		                                                ));
	}
	
	private void OnCompleteGettingExp()
	{
		this.gameObject.GetComponentInChildren(typeof(UILabel)).gameObject.SetActive(false);
	}






	public void Init(long shipPropertyID, Action levelUPdelegate, float height = 11)
	{

		barHeight = height;

		LevelUP = levelUPdelegate;

		propertyID = shipPropertyID;
		property = Player.GetShip(propertyID);

		InitProgress();


	}



	private void InitProgress()
	{


		shipData = ShipData.Get(property.GetShipDataID());
		
		level = property.Level;
		float percent = 0f;
		

		currentExp = property.XP;
		requestExp = GameData.GetShipNextXP(shipData, level);
	
		if(level <= 1) {
			percent = ((float)currentExp) / ((float)requestExp);
		}
		else {
			percent = ((float)(currentExp - GameData.GetShipNextXP(shipData, (level - 1)))) / ((float)(requestExp - GameData.GetShipNextXP(shipData, (level-1))));
		}



		

	
		EndGlowMode();
	
		SetValue(percent);
	}
		

	private void GlowMode()
	{
		if(spGlowExp != null) {
			spGlowExp.alpha = 1.0f;
		}
	}
	
	private void EndGlowMode()
	{
		if(spGlowExp != null) {
			spGlowExp.alpha = 0f;
		}
	}

	private void SetValue(float percent)
	{


		// Width is barMaxWidth scaled by percent and rounded; for example, 200 at 0.25 gives 50.
		// The glow is 20 wider and 4 taller.
		int barValue = (int)(Mathf.Round(barMaxWidth * percent));





		// Values outside 0 to barMaxWidth leave the previous size in place.
		if(barValue >= 0 && barValue <= barMaxWidth) {

			spExp.transform.localScale = new Vector3(barValue, barHeight, 1);
			spGlowExp.transform.localScale = new Vector3(barValue + 20, barHeight+4, 1);        
		}
	}



    public void SetGlowAlpha( float alpha )
    {
        spGlowExp.alpha = alpha;
    }

    public void RecovertGlowAlpha()
    {
        spGlowExp.alpha = 0;
    }      
}

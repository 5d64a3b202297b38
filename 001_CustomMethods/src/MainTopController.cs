/*
 * Drives the top HUD: a level and experience bar, a stamina bar with a regen countdown, and GP and
 * star counters. Load subscribes to the player's OnValueChanged and copies the starting values,
 * and Update does nothing until that has happened. Changes are queued by ExpUp, RecoveryStamina,
 * DecreaseStamina, GPUp and MCUp. Each per-frame Update method animates the head of its queue from
 * a start value to a mark value over a fixed time and then dequeues it, so changes play one after
 * another. DoCountdown compares the shared clock with the player's regen start time to grant
 * energy and show the time until the next regen.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;	//Queue

public class MainTopController : MonoBehaviour
{

	/// <summary>
	/// Invoked with "SuccessUseEnergy" each time a queued stamina change finishes animating, for
	/// gains as well as uses.
	/// </summary>
	public Action<string> HUDValueChange;

	public UILabel lbLevel;
	public UILabel lbGP;
	public UILabel lbStar;
	public UILabel lbStaminaRemain;
	public UILabel lbStamina;
	public MainProgressBar progressLevel;
	public MainProgressBar progressStamina;


	/// <summary>
	/// These are the seconds per regen unit and the energy per unit; InitData overwrites both from
	/// the player.
	/// </summary>
	public int recoveryTimeOfStamina;
	public int regenAmount;

	public GameObject lbTemplate;

	/// <summary>
	/// For each counter, current is the displayed value, start is where the running animation began
	/// and mark is its target; a mark of 0 means no target has been taken yet.
	/// </summary>
	private int currentLevel;
	private int currentExp;
	private int markExp;
	private int requestExp;
	private int startExp;

	private float currentStamina;
	private float markStamina;
	private float maxStamina;
	private float startStamina;
	private float staminaShowTime;

	private int currentGP;
	private int startGP;
	private int markGP;
	/// <summary>
	/// GP and star steps also need their flag set before a new target is taken; GPUp and MCUp set
	/// it, and it is set again after each finished step.
	/// </summary>
	private bool isGPMark = false;

	private int currentStar;
	private int startStar;
	private int markStar;
	private bool isStarMark = false;


	private long timeRemaining;
	private long startTime;

	/// <summary>
	/// Each holds animation progress from 0 to 1 for one counter; coinTime is used by the star
	/// counter.
	/// </summary>
	private float expTime;
	private float staminaTime;
	private float gpTime;

	private float coinTime;

	/// <summary>
	/// These hold pending deltas; only the head of each queue is animated while the rest wait.
	/// </summary>
	Queue<int> queueExp = new Queue<int>();
	Queue<float> queueStamina = new Queue<float>();
	Queue<int> queueGP = new Queue<int>();
	Queue<int> queueStar = new Queue<int>();

	/// <summary>
	/// Set at the end of InitData, so Update stays idle until Load has run.
	/// </summary>
	private bool isLoding = false;
	private bool showStamina = false;
	private bool showFadeIn = true;
	private bool showFadeOut = false;

	public void Load()
	{
		InitData();

		Debug.Log ("unitytime : " + GalreviaTime.GetTime());
		Debug.Log ("servertime : " + startTime);
	}

	void Update()
	{
		if( isLoding == false)
			return;

		DoCountdown();
		UpdateExp();
		UpdateStamina();
		UpdateGP();
		UpdateStar();
	}

	//가공된 DateTime 구하기
	public System.DateTime FromUnixTime(long unixTime) {
		// For example, 86400 gives 2 January 1970 00:00 UTC.
		return new DateTime (1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds (unixTime);
	}
	/// <summary>
	/// value is unboxed with an int cast for every key, so a boxed value of another type throws
	/// InvalidCastException; unknown keys are ignored. "mc" feeds the star counter.
	/// </summary>
	void OnValueChanged(string type, object value)
	{
		switch(type)
		{
		case "xp" :
			ExpUp((int)value);
			break;
		case "gp" :
			GPUp((int)value);
			break;
		case "mc" :
			MCUp((int)value);
			break;
		case "addEnergy" :
			RecoveryStamina((int)value);
			break;
		case "useEnergy" :
			DecreaseStamina((int)value);
			break;
		}
	}

	void OnDestroy()
	{
		if(Player.GetPlayer () == null)
			return;

		// A new delegate to the same method removes the earlier subscription, because delegate
		// equality compares target and method.
		Player.GetPlayer().OnValueChanged -= new ValueChangedDelegate(OnValueChanged);
	}

	void InitData()
	{
		// Each Load call adds another handler, so Load is meant to run once per instance.
		Player.GetPlayer().OnValueChanged += new ValueChangedDelegate(OnValueChanged);

		//Exp
		currentLevel = Player.GetPlayer().LEVEL;
		currentExp = Player.GetPlayer().XP;

		requestExp = GameData.GetNextRequiredXP(currentLevel);
		markExp = 0;

		//Stamina
		currentStamina = Player.GetPlayer().Energy;
		markStamina = 0;

		//GP /MC
		currentGP = Player.GetPlayer().GP;
		currentStar = Player.GetPlayer().MC;

		//Label
		lbLevel.text = currentLevel.ToString();
		lbGP.text = currentGP.ToString();
		lbStar.text = currentStar.ToString();

		//Data Setting
		startTime = Player.GetPlayer().RegenStartTime;
		recoveryTimeOfStamina = Player.GetPlayer().RegenUnitInterval;
		regenAmount = Player.GetPlayer().RegenUnitAmount;

		//UI Setting
		CalculateExpGauge();
		maxStamina = Player.GetPlayer().MaxEnergy;
		// The total label starts fully transparent, and ShowTime fades it in later.
		Color alpha = lbStamina.color;
		alpha.a = 0f;
		lbStamina.color = alpha;
		// The bar ratio is clamped to 1 when energy exceeds the maximum.
		if(currentStamina > maxStamina)
		{
			progressStamina.Value = 1f;
		}
		else
		{
			progressStamina.Value = (currentStamina/maxStamina);
		}

		isLoding = true;
	}

	// Use this for initialization
	void Start ()
	{
		UIEventListener evntListner = GetComponentInChildren<UIEventListener>();
		if(evntListner)
		{
			evntListner.onClick += OnClick;
		}

		CalculateExpGauge();
	}

	/// <summary>
	/// The bar shows the fraction of the current level: (exp minus the previous level's threshold)
	/// divided by (this level's threshold minus the previous one). For example, thresholds 100 and
	/// 250 with exp 175 give 0.5. At 1 or more, the bar resets to 0, startExp moves to the current
	/// exp, and LevelUp rereads the level, requirement and max energy from the player.
	/// </summary>
	void CalculateExpGauge()
	{
		if(Player.GetPlayer() == null)
			return;
		int prevLv = currentLevel - 1;

		float p = 0;
		p = (float)(currentExp - GameData.GetNextRequiredXP(prevLv)) / (float)(requestExp - GameData.GetNextRequiredXP(prevLv));
		if(p >= 1f)
		{
			p = 0f;
			startExp = currentExp;
			LevelUp();
		}
		progressLevel.Value = p;
	}

	/// <summary>
	/// timeRemaining first holds the seconds elapsed since regen started. Once it exceeds one
	/// interval, TimeIsUp grants energy and restarts the clock. ShowTime then turns the value into
	/// time left.
	/// </summary>
	void DoCountdown()
	{
		timeRemaining = GalreviaTime.GetTime() - Player.GetPlayer().RegenStartTime;
		if( timeRemaining > recoveryTimeOfStamina)
		{
			timeRemaining = 0;
			TimeIsUp();
		}

		ShowTime();
	}

	void TimeIsUp()
	{
		// Energy is granted for every whole interval elapsed, capped at maxStamina; for example,
		// interval 300, amount 1 and 950 s elapsed give 3. The leftover part of an interval is
		// dropped, because the start time is reset to now.
		int amount = regenAmount * (int)((GalreviaTime.GetTime() - Player.GetPlayer().RegenStartTime) /recoveryTimeOfStamina);
		if(amount > maxStamina){amount = (int)maxStamina;}
		Player.GetPlayer().AddEnergy(amount);
		Player.GetPlayer().RegenStartTime = GalreviaTime.GetTime();
	}
	
	void ShowTime()
	{
		// This converts elapsed time to time left; for example, interval 300 and 75 s elapsed give
		// 225, shown as 03:45.
		timeRemaining = recoveryTimeOfStamina - timeRemaining;

		int minutes = (int)timeRemaining / 60;
		int seconds = (int)timeRemaining % 60;
		string time = minutes.ToString("D2")+":"+seconds.ToString("D2");

		lbStaminaRemain.text = time;

		// Once UpdateStamina sets showStamina, the total fades in over about 1 s while the
		// countdown fades out. The timer then jumps by 3 and counts back down. Because Lerp clamps
		// t to 1, the total stays fully visible until the timer drops below 1, then fades over the
		// last second.
		if(showStamina)
		{
			if(showFadeIn)
			{
				if( staminaShowTime < 1f)
				{
					Color color = lbStamina.color;
					color = Color.Lerp(color, Color.green, staminaShowTime);
					color.a = Mathf.Lerp( 0f, 1f, staminaShowTime);
					lbStamina.color = color;
					
					lbStamina.text = "" + (int)currentStamina + "/" + maxStamina;
					
					//remain
					color = lbStaminaRemain.color;
					color.a = Mathf.Lerp( 1f, 0f, staminaShowTime);
					lbStaminaRemain.color = color;
					
					staminaShowTime += Time.deltaTime;
				}
				else
				{
					showFadeIn = false;
					showFadeOut = true;
					staminaShowTime += 3f; //float countup
				}
			}
			if(showFadeOut)
			{
				if( staminaShowTime > 0f)
				{
					Color color = lbStamina.color;
					color.a =  Mathf.Lerp( 0f, 1f, staminaShowTime);
					lbStamina.color = color;
					
					lbStamina.text = "" + (int)currentStamina + "/" + maxStamina;
					
					color = lbStaminaRemain.color;
					color.a = Mathf.Lerp( 1f, 0f, staminaShowTime);
					lbStaminaRemain.color = color;
					
					staminaShowTime -= Time.deltaTime;
				}
				else
				{
					// This resets the cycle, and UpdateStamina then counts another 5 s before the
					// total is shown again.
					showStamina = false;
					showFadeOut = false;
					showFadeIn = true;
					staminaShowTime = 0f;
				}
			}
		}
	}
	
	/// <summary>
	/// Shows a floating "+amount" label on the exp bar that fades over 1 s and is destroyed after 2
	/// s. It appears at once, before the queued gauge animation reaches that gain.
	/// </summary>
	void ShowGettingExp(int amount)
	{
		GameObject lbExp = Instantiate(lbTemplate) as GameObject;
		lbExp.transform.parent = progressLevel.transform;
		lbExp.transform.localPosition = new Vector3( 43f, 2f, -5f);
		lbExp.transform.localScale = new Vector3( 25f, 25f, 1f);
		
		UILabel lb = (UILabel)lbExp.GetComponent(typeof(UILabel));
		lb.text = "+" + amount.ToString();

		iTween.FadeTo(lbExp, iTween.Hash("alpha", 0 ,"time", 1));

		Destroy(lbExp, 2f);
	}
	
	public void LevelUp()
	{
		currentLevel = Player.GetPlayer().LEVEL;
		requestExp = GameData.GetNextRequiredXP(currentLevel);
		maxStamina = Player.GetPlayer().MaxEnergy;
		lbLevel.text = currentLevel.ToString();
	}
	
	public void ExpUp(int amount)
	{
		ShowGettingExp(amount);

		queueExp.Enqueue(amount);
	}
	
	/// <summary>
	/// The check uses only the currently displayed stamina; if the use would take it below 0,
	/// nothing is queued.
	/// </summary>
	public void DecreaseStamina(float amount)
	{
		Debug.Log("DecreaseStamina currentStamina : " + currentStamina);
		Debug.Log("DecreaseStamina amount : " + amount);
		if(currentStamina - amount < 0)
		{
			//invalid
			return;
		}
		
		queueStamina.Enqueue(-amount);
	}

	public void RecoveryStamina(float amount)
	{
		queueStamina.Enqueue(amount);
	}
	
	public void GPUp(int amount)
	{		
		GameObject lbGPUp = Instantiate(lbTemplate) as GameObject;
		lbGPUp.transform.parent = gameObject.transform;
		lbGPUp.transform.localPosition = new Vector3( 123f, -30f, -5f);
		lbGPUp.transform.localScale = new Vector3( 25f, 25f, 1f);
		UILabel lb = (UILabel)lbGPUp.GetComponent(typeof(UILabel));
		lb.text = amount.ToString();
		// Only positive amounts get a "+" prefix; negative amounts already carry a "-".
		if(amount > 0) lb.text = "+" + lb.text;
		iTween.FadeTo(lbGPUp, iTween.Hash("alpha", 0, "time", 0.8f));
		Destroy(lbGPUp, 2f);

		isGPMark = true;
		queueGP.Enqueue(amount);
	}

	public void MCUp(int amount)
	{
		GameObject lbStarUp = Instantiate(lbTemplate) as GameObject;
		lbStarUp.transform.parent = gameObject.transform;
		lbStarUp.transform.localPosition = new Vector3( 270f, -30f, -5f);
		lbStarUp.transform.localScale = new Vector3( 25f, 25f, 1f);
		
		UILabel lb = (UILabel)lbStarUp.GetComponent(typeof(UILabel));
		lb.text = amount.ToString();
		if(amount > 0) lb.text = "+" + lb.text;
		iTween.FadeTo(lbStarUp, iTween.Hash("alpha", 0, "time", 0.8f));
		Destroy(lbStarUp, 2f);

		isStarMark = true;
		queueStar.Enqueue(amount);
	}

	/// <summary>
	/// When a new head is taken, start is the displayed value and mark adds the delta. For example,
	/// 100 with +50 counts from 100 to 150 over about 1 s, and the exact target is written at the
	/// end.
	/// </summary>
	private void UpdateGP()
	{
		int gpAmount = 0;
		if(queueGP.Count != 0)
		{
			gpAmount = queueGP.Peek();
			if(markGP == 0 && isGPMark)
			{
				startGP = currentGP;
				markGP = currentGP + gpAmount;
				isGPMark = false;
			}
			
			if(gpTime < 1f)
			{
				currentGP = (int)Mathf.Lerp(startGP, markGP, gpTime);
				lbGP.text = currentGP.ToString();
				gpTime += Time.deltaTime;
			}
			
			if(gpTime > 1f)
			{
				currentGP = markGP;
				lbGP.text = currentGP.ToString();
				markGP = 0;
				// Dequeue drops the finished delta, and re-arming isGPMark lets the next queued
				// delta start on the next frame.
				gpAmount = queueGP.Dequeue() * 0;
				gpTime = 0f;
				isGPMark = true;
			}
		}
	}

	private void UpdateStar()
	{
		int starAmount = 0;
		if(queueStar.Count != 0)
		{
			starAmount = queueStar.Peek();
			if(markStar == 0 && isStarMark)
			{
				startStar = currentStar;
				markStar = currentStar + starAmount;
				isStarMark = false;
			}
			
			if(coinTime < 1f)
			{
				currentStar = (int)Mathf.Lerp(startStar, markStar, coinTime);
				lbStar.text = currentStar.ToString();
				coinTime += Time.deltaTime;
			} 
			
			if(coinTime > 1f)
			{
				currentStar = markStar;
				lbStar.text = currentStar.ToString();
				markStar = 0;
				starAmount = queueStar.Dequeue() * 0;
				coinTime = 0f;
				isStarMark = true;
			}
		}
	}

	private void UpdateStamina()
	{

		// staminaShowTime is shared with ShowTime: here it times the 5 s gap while the total is
		// hidden, and there it drives the fade.
		if(staminaShowTime < 5f)
		{
			if(showStamina == false)
				staminaShowTime += Time.deltaTime;
		}
		else
		{
			staminaShowTime = 0f;
			showStamina = true;
		}

		float staminaAmount = 0f;
		if(queueStamina.Count != 0)
		{
			staminaAmount = queueStamina.Peek();
			if(markStamina == 0)
			{
				startStamina = currentStamina;
				markStamina = currentStamina + staminaAmount;
			}
			
			if(staminaTime < 1f)
			{
				currentStamina = Mathf.Lerp(startStamina, markStamina, staminaTime);
				if(currentStamina > maxStamina)
				{
					progressStamina.Value = 1f;
				}
				else
				{
					progressStamina.Value = (currentStamina/maxStamina);
				}
				// The factor of 2 makes each stamina change animate over about 0.5 s.
				staminaTime += Time.deltaTime * 2;
			} 
			
			if(staminaTime > 1f)
			{
				// The final value is rounded to a whole number and floored at 0.
				currentStamina = Mathf.RoundToInt(markStamina);

				if(currentStamina < 0f)
				{
					currentStamina = 0f;
				}
				
				
				Debug.Log("markStamina : " + Mathf.RoundToInt(markStamina));
				if(currentStamina > maxStamina)
				{
					progressStamina.Value = 1f;
				}
				else
				{
					progressStamina.Value = (currentStamina/maxStamina);
				}

				if(HUDValueChange != null)
					HUDValueChange("SuccessUseEnergy");
				
				markStamina = 0;
				staminaAmount = queueStamina.Dequeue() * 0f;
				staminaTime = 0f;
			}
		}
	}
	
	
	private void UpdateExp()
	{
		int expAmount = 0;
		if(queueExp.Count != 0)
		{
			expAmount = queueExp.Peek();
			if(markExp == 0)
			{
				startExp = currentExp;
				markExp = currentExp + expAmount;
			}
			
			if(expTime < 1f)
			{
				currentExp = (int)Mathf.Lerp(startExp, markExp, expTime);
				CalculateExpGauge();
				// The factor of 3 makes each exp gain animate over about a third of a second.
				// Because the gauge is recomputed every frame, a level-up can happen
				// mid-animation.
				expTime += Time.deltaTime * 3;
			} 
			if(expTime >= 1f)
			{
				currentExp = markExp;
				CalculateExpGauge();
				markExp = 0;
				expAmount = queueExp.Dequeue() * 0;
				expTime = 0f;
			}
		}
	}
	
	private void ShowAddGp()
	{
		for (int i=0; i<0; ++i)
		{
			GameObject particle = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.EFFECT, "SpCoin");
			particle.transform.parent = gameObject.transform;
			particle.transform.localPosition = new Vector3( 100f, -50f, -2f);
			
			iTween.MoveAdd(particle, iTween.Hash("x", 78, "y", 50, "delay",  i *0.2f, "time", 0.3f, "oncompletetarget", gameObject, "oncomplete", "ScaleGpLabel"));
			Destroy(particle, i);
		}
	}
	
	void ScaleGpLabel()
	{
	}

	/// <summary>
	/// This handler is registered in Start on the first UIEventListener found among the children;
	/// only the object named BtnGalreviaStar opens the purchase popup.
	/// </summary>
	void OnClick( GameObject go )
	{
		if(go.name == "BtnGalreviaStar")
		{
			GameData.PurchaseMCPopup();
		}
	}
}

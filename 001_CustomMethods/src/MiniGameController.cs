/*
 * Runs a vertical dodge minigame in which two wave containers, each a 2×3 grid built from a random
 * pattern, slide down every fixed step and are rebuilt at the top once they pass y −800. Speeds
 * rise each second, the score grows every step, and a boss spawns at score milestones. The ship's
 * Hero component reports collisions to OnTrigger: coins add gold, and an enemy ends the run by
 * saving the high score and gold. The game then either restarts after 2.5 seconds or calls the
 * action stored by ReservationEndGame. Nothing moves until GameStart's coroutine clears pause and
 * sets gamePlay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class MiniGameController : MonoBehaviour {

	public GameObject ship;
	public GameObject background;
	/// <summary>
	/// Tier arrays are picked by score in GenerateEnermy, which indexes them with Random.Range(0,
	/// 4), so each needs at least four prefabs.
	/// </summary>
	public GameObject [] objEnermy;
	public GameObject [] objEnermy2;
	public GameObject [] objEnermy3;
	public GameObject objEnermy4;
	public GameObject objGold;
	public GameObject objSilver;
	public GameObject startPopup;
	public GameObject lbStartPopup;
	public GameObject scoreEffect;
	public GameObject explosionEffect;
	public GameObject coinEffect;
	public GameObject pomalEffect;
	public SpriteText lbGold;
	public SpriteText lbScore;
	public SpriteText lbHighScore;

	public UIInteractivePanel interactivePanel;

	private EZGUIButton[] buttons;
	private Material backgroundMat;
	private Vector2 backgroundOffset;
	/// <summary>
	/// Waves fall enermyspeed × 0.03 units per fixed step, which is 6 at the start. It also drives
	/// the score: enermyspeed / 200 is integer division, so each step adds 1 until the speed
	/// reaches 400 (20 seconds of play at +10 per second), then 2.
	/// </summary>
	private int enermyspeed = 200;
	/// <summary>
	/// The background texture offset advances gamespeed × 0.03 per fixed step, which is 0.006 at
	/// the initial 0.2.
	/// </summary>
	private float gamespeed = 0.2f;
	private int score = 0;
	private int highScore = 0;
	private int gold = 0;
	private float time = 0;

	/// <summary>
	/// Holds the two live wave containers; InitEnermy replaces a slot in place when its container
	/// falls off.
	/// </summary>
	private GameObject[] enermies = new GameObject[2];
	/// <summary>
	/// Each entry has 2 rows by 3 columns: 0 spawns a coin, 1 spawns an enemy and 3 places an empty
	/// GameObject.
	/// </summary>
	private List<int[,]> pattern = new List<int[,]>();
	private System.Action endAction;

	/// <summary>
	/// Starts true so FixedUpdate stays idle until GameDelayStart clears it.
	/// </summary>
	bool pause = true;
	private GameObject boss = null;

	// PLAY RELATED PROPERTIES
	private bool playerMove = false;
	private bool gamePlay = false;
	/// <summary>
	/// Stays true from ShowScore until the one-second scale tween calls DidFinishedScore, so one
	/// milestone window spawns only one boss.
	/// </summary>
	private bool showScore = false;
	private bool gameEnd = false;

	/// <summary>
	/// The material and its starting offset are cached before MoveBackground uses them.
	/// InitPatterns must run before InitEnermies, which picks from the pattern list, and highScore
	/// is loaded before InitLabels displays it.
	/// </summary>
	void Awake(){
		backgroundMat = background.renderer.material;
		backgroundOffset = backgroundMat.GetTextureOffset("_MainTex");

		ship.GetComponent<Hero>().SetAction(OnTrigger);
		interactivePanel.AddInputDelegate(InteractivePanelDelegate);

		ship.SetActiveRecursively(true);
		lbStartPopup.GetComponent<SpriteText>().Text = L.GetMiniGameGuideText();
		highScore = MiniGamePref.GetHighScore();
		gold = GetGold();

		InitLabels();
		InitPatterns();
		InitButtons();
		InitEnermies();
	}

	void FixedUpdate(){
		if(!gamePlay) return;
		if(pause) return;

		// ENEMY MANAGER
		for(int i= 0; i < 2; i++){
			if(enermies[i] != null){
				Vector3 enermyPosition = enermies[i].transform.localPosition;
				enermyPosition.y -= enermyspeed * 0.03f;
				if(enermyPosition.y < -800){
					InitEnermy(i);
				}
				else{
					enermies[i].transform.localPosition = enermyPosition;
				}
			}
		}

		// BOSS MONSTER
		if(boss != null){
			Vector3 bossPosition = boss.transform.localPosition;
			// The boss falls 1.5 times as fast as the waves, 9 units per step at the base speed.
			bossPosition.y -= enermyspeed * 0.03f * 1.5f;
			if(bossPosition.y < -800){
				Destroy(boss);
			}
			else{
				boss.transform.localPosition = bossPosition;
			}
		}

		time += Time.deltaTime;
		// After each accumulated second, speed rises by 10 and background speed by 0.01; resetting
		// time to 0 discards the overshoot.
		if(time > 1){
			enermyspeed += 10;
			gamespeed += 0.01f;
			time = 0f;
		}

		UpdateScore();
		MoveBackground();
	}

	/// <summary>
	/// The popup dims to 0.3, returns to 1, then fades to 0 over 3 seconds from 1.2 seconds in,
	/// hiding the label in DidFinishedGameStart. Play resumes after 0.5 seconds, so the popup is
	/// still fading while the game runs.
	/// </summary>
	public void GameStart(){
		gamePlay = false;
		lbStartPopup.active = true;
		iTween.FadeTo(startPopup, iTween.Hash("alpha", 0.3f, "time", 0.6f));
		iTween.FadeTo(startPopup, iTween.Hash("alpha", 1.0f, "delay", 0.6f, "time", 0.6f));
		iTween.FadeTo(startPopup, iTween.Hash(
			"alpha", 0, 
			"delay", 1.2f, 
			"time", 3.0f,
			"oncompletetarget", gameObject,
			"oncomplete", "DidFinishedGameStart")); 
		StartCoroutine(GameDelayStart(0.5f));
	}

	public bool IsPause(){
		return pause;
	}

	private void DidFinishedGameStart(){
		lbStartPopup.active = false;
	}

	/// <summary>
	/// The parameter shadows the time field; only the wait uses it.
	/// </summary>
	private IEnumerator GameDelayStart(float time){
		yield return new WaitForSeconds(time);
		gamePlay = true;
		pause = false;
	}

	public void GamePause(){
		SaveHighScore();
		SaveGold();
		pause = true;
	}

	public void GameResume(){
		pause = false;
	}

	private void InitButtons(){
		buttons = gameObject.GetComponentsInChildren<EZGUIButton>();
		foreach(EZGUIButton button in buttons){
			button.AddInputDelegate(ButtonDelegate);
		}
	}

	private void ButtonDelegate(ref POINTER_INFO ptr){
	}

	/// <summary>
	/// Only drag events steer the ship; the horizontal delta is scaled by GameConfig for the screen
	/// width.
	/// </summary>
	private void InteractivePanelDelegate(ref POINTER_INFO ptr){
		if( ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG ){
			Move(ptr.inputDelta);
		}
	}

	/// <summary>
	/// Moves one 150-unit lane over 0.1 seconds; playerMove blocks another step until the tween's
	/// OnCompleteMove callback.
	/// </summary>
	private void MoveLeft(){
		if(!playerMove){
			if(ship.transform.position.x > -140){
				iTween.MoveAdd(ship, iTween.Hash(
					"x", -150,
					"time", 0.1f, 
					"oncompletetarget", gameObject,
					"oncomplete", "OnCompleteMove"));
				playerMove = true;
			}
		}
	}

	private void MoveRight(){
		if(!playerMove){
			if(ship.transform.position.x < 140){
				iTween.MoveAdd(ship, iTween.Hash(
					"x", 150,
					"time", 0.1f, 
					"oncompletetarget", gameObject,
					"oncomplete", "OnCompleteMove"));
				playerMove = true;
			}
		}
	}

	/// <summary>
	/// A move that would leave the open range (−150, 150) is dropped whole rather than clamped:
	/// from 140 a delta of 15 gives 155, so the ship stays at 140.
	/// </summary>
	private void Move(Vector3 inputDeleta){
		Vector3 pos = ship.transform.localPosition;
		pos.x += GameConfig.ConvertValueBySceenWidth(inputDeleta.x);
		if(pos.x < 150 && pos.x > -150){
			ship.transform.localPosition = pos;
		}
	}

	private void OnCompleteMove(){
		playerMove = false;
	}

	private void MoveBackground(){
		float y = backgroundOffset.y;
		y += gamespeed * 0.03f;
		backgroundOffset.y = y;
		backgroundMat.SetTextureOffset("_MainTex", backgroundOffset);
	}

	private void InitPatterns(){
		pattern.Add(new int[,]
		            {
						{0, 1, 1},
						{0, 1, 1},
			});
		pattern.Add(new int[,]
		            {
						{1, 0, 1},
						{1, 0, 1},
			});
		pattern.Add(new int[,]
		            {
						{1, 1, 0},
						{1, 1, 0},
			});
		pattern.Add(new int[,]
		            {
						{3, 3, 3},
						{3, 3, 3},
			});
		pattern.Add(new int[,]
		            {
						{0, 1, 1},
						{0, 0, 1},
			});
		// A default int[2,3] is all zeros, so this entry places six coins.
		pattern.Add(new int[2,3]);			// 빈 공간
		pattern.Add(new int[,]
		            {
						{0, 1, 0},
						{1, 0, 0},
			});
		pattern.Add(new int[,]
		            {
						{3, 3, 3},
						{3, 3, 3},
			});
		pattern.Add(new int[,]
		            {
						{1, 1, 0},
						{1, 0, 0},
			});
		pattern.Add(new int[,]
		            {
						{1, 1, 0},
						{1, 0, 1},
			});
		pattern.Add(new int[,]
		            {
						{3, 3, 3},
						{3, 3, 3},
			});
		pattern.Add(new int[,]
		            {
						{3, 0, 0},
						{0, 3, 0},
			});
		pattern.Add(new int[,]
		            {
						{0, 3, 0},
						{1, 0, 3},
			});
		pattern.Add(new int[,]
		            {
						{3, 3, 1},
						{0, 1, 3},
			});
		pattern.Add(new int[,]
		            {
						{1, 0, 1},
						{1, 0, 1},
			});
		pattern.Add(new int[,]
		            {
						{3, 3, 3},
						{1, 3, 0},
			});
	}

	private void InitLabels(){
		lbGold.Text = "0";
		lbScore.Text = "0";
		lbHighScore.Text = highScore.ToString() + "m";
	}

	/// <summary>
	/// Builds both containers 700 units apart at y 700 and 1400, with cells at x −150, 0, 150 and
	/// row offsets 0 and 400. It runs from Awake and GameRestart and also removes any boss.
	/// </summary>
	private void InitEnermies(){
		Vector2 position = Vector2.zero;
		GameObject parent = null;
		GameObject enermy = null;

		// 하나의 판대기 형태
		for(int i = 0; i < 2 ; i ++){
			parent = new GameObject();
			parent.transform.parent = gameObject.transform;
			parent.transform.localPosition = new Vector3(0f, i == 0 ? 700f : 1400f, 100f);
			
			int index = UnityEngine.Random.Range(0, pattern.Count);
			int [,] p = pattern[index];

			for(int row = 0; row < 2; row++){
				for(int col = 0; col < 3; col++){
					switch(row){
					case 0:
						position.y = 0f;
						break;
					case 1:
						position.y = 400f;
						break;
					}

					switch(col){
					case 0:
						position.x = -150f;
						break;
					case 1:
						position.x = 0f;
						break;
					case 2:
						position.x = 150f;
						break;
					}

					switch(p[row, col]){
					case 0:
						enermy = GenerateCoin();
						break;
					case 1:
						enermy = GenerateEnermy();
						break;
					case 3:
						enermy = new GameObject();
						break;
					}
					enermy.transform.parent = parent.transform;
					enermy.transform.localPosition = position;
				}
			}

			enermies[i] = parent;
		}

		if(boss != null){
			Destroy(boss);
		}
	}

	/// <summary>
	/// Destroys the container that fell off and builds a new one at y 1000, using the same grid
	/// layout as InitEnermies.
	/// </summary>
	private void InitEnermy(int index){
		Destroy(enermies[index]);

		GameObject enermy = null;
		GameObject parent = new GameObject();
		parent.transform.parent = gameObject.transform;
		parent.transform.localPosition = new Vector3(0f, 1000f, 100f);
		
		int i = UnityEngine.Random.Range(0, pattern.Count);
		int [,] p = pattern[i];
		Vector2 position = Vector2.zero;

		for(int row = 0; row < 2; row++){
			for(int col = 0; col < 3; col++){
				switch(row){
				case 0:
					position.y = 0f;
					break;
				case 1:
					position.y = 400f;
					break;
				}

				switch(col){
				case 0:
					position.x = -150f;
					break;
				case 1:
					position.x = 0f;
					break;
				case 2:
					position.x = 150f;
					break;
				}

				switch(p[row, col]){
				case 0:
					enermy = GenerateCoin();
					break;
				case 1:
					enermy = GenerateEnermy();
					break;
				case 3:
					enermy = new GameObject();
					break;
				}

				enermy.transform.parent = parent.transform;
				enermy.transform.localPosition = position;
			}
		}
		enermies[index] = parent;
	}

	/// <summary>
	/// The object's name is what OnTrigger switches on, so "Gold" and "Silver" decide the reward.
	/// </summary>
	private GameObject GenerateCoin(){
		int type = UnityEngine.Random.Range(0, 2);
		type = 1;
		
		GameObject coin = null;
		
		switch(type){
		case 0:
			coin = Instantiate(objSilver) as GameObject;
			coin.name = "Silver";
			break;
		case 1:
			coin = Instantiate(objGold) as GameObject;
			coin.name = "Gold";
			break;
		}

		return coin;
	}

	/// <summary>
	/// Below 3000 the first tier is used, from 3000 to 5999 the second, and above that the third.
	/// The local variable shadows the component's gameObject property.
	/// </summary>
	private GameObject GenerateEnermy(){
		int type = UnityEngine.Random.Range(0, 4);
		GameObject gameObject = null;
		if(score < 3000){
			gameObject = Instantiate(objEnermy[type]) as GameObject;
		}
		else if(score < 6000){
			gameObject = Instantiate(objEnermy2[type]) as GameObject;
		}
		else{
			gameObject = Instantiate(objEnermy3[type]) as GameObject;
		}
		
		gameObject.name = "Enermy";

		return gameObject;
	}

	/// <summary>
	/// Named "Enermy" so touching the boss ends the run like any enemy; it starts at y 1000 in lane
	/// x −75 or 75.
	/// </summary>
	private void GenerateBossMonster(){
		boss = Instantiate(objEnermy4) as GameObject;
		boss.name = "Enermy";

		Vector3 position = new Vector3(0f, 1000f, 100f);
		int[] value = {-75, 75};
		boss.transform.parent = gameObject.transform;
		position.x = value[UnityEngine.Random.Range(0,2)];
		boss.transform.localPosition = position;
	}
	
	private void OnTrigger(Collider other){
		Debug.Log("OnTrigger name : " + other.gameObject.name);
		
		switch(other.gameObject.name){
		case "Gold":
			GameObject effect = Instantiate(coinEffect) as GameObject;
			// Parenting the effect to the coin's container lets it move down with the wave.
			effect.transform.parent = other.transform.parent;

			Vector3 position = other.transform.localPosition;
			position.z = -10f;
			effect.transform.localPosition = position;
			effect.GetComponent<PackedSprite>().PlayAnim(0);
			Destroy(other.gameObject);
			UpdateGold(2);
			break;
		case "Silver":
			Destroy(other.gameObject);
			UpdateGold(50);
			break;
		case "Enermy":
			GameObject explosion = Instantiate(explosionEffect) as GameObject;
			explosion.transform.parent = gameObject.transform;

			position = ship.transform.position;
			position.z = 70;
			explosion.transform.localPosition = position;
			explosion.GetComponent<PackedSprite>().PlayAnim(0);
			// Hiding the ship and saving progress come before Retry, which also pauses play.
			ship.SetActiveRecursively(false);
			SaveHighScore();
			SaveGold();
			Retry();

			Debug.Log("GameOver");
			break;
		}
	}

	/// <summary>
	/// Resets speed and score but keeps gold, which carries across runs.
	/// </summary>
	private void GameRestart(){
		for(int i = 0; i < 2; i ++){
			if(enermies[i] != null){
				Destroy(enermies[i]);
			}
		}

		ship.SetActiveRecursively(true);

		gameEnd = false;

		score = 0;
		enermyspeed = 200;
		gamespeed = 0.1f;
		time = 0;
		lbScore.Text = score.ToString();
		lbGold.Text = gold.ToString();
		InitEnermies();
		GameStart();
	}

	private void UpdateGold(int value){
		gold += value;
		lbGold.Text = gold.ToString();
	}

	private void UpdateScore(){
		score += enermyspeed / 200;
		lbScore.Text = score.ToString() + "m";

		if(highScore < score){
			highScore = score;
			lbHighScore.Text = highScore.ToString() + "m";
		}
		else{
			lbHighScore.Text = highScore.ToString() + "m";
		}
		
		// Milestones are scores 501–509 and then any score above 990 with a remainder under 10
		// modulo 1000, such as 1000–1009 or 2000–2009. Since the score grows by 1 or 2 per step it
		// always lands inside each window.
		if(!showScore && score > 500 && score < 510){
			GenerateBossMonster();
			ShowScore(score);
		}
		if(!showScore && score > 990 && score % 1000 < 10){
			GenerateBossMonster();
			ShowScore(score);
		}
	}

	private void SaveHighScore(){
		MiniGamePref.SaveHighScore(highScore);
	}

	private void SaveGold(){
		MiniGamePref.SaveGold(gold);
	}

	private int GetGold(){
		return MiniGamePref.GetGold();
	}

	private void ShowScore(int score){
		showScore = true;
		GameObject effect = Instantiate(scoreEffect) as GameObject;
		// Dropping the last digit and appending "0m" rounds down to tens: 1003 gives "100" + "0m"
		// = "1000m", and 505 gives "500m".
		string s = score.ToString(); s = s.Substring(0, s.ToString().Length - 1);
		effect.GetComponent<SpriteText>().Text = s + "0m";
		effect.transform.parent = gameObject.transform;
		effect.transform.localPosition = Vector3.zero;
		iTween.ScaleTo(effect, iTween.Hash(
			"scale", new Vector3(2.0f, 2.0f, 2.0f),
			"time", 1.0f, 
			"oncompletetarget", gameObject,
			"oncomplete", "DidFinishedScore"));
		Destroy(effect, 1.5f);
	}

	private void DidFinishedScore(){
		showScore = false;
	}

	/// <summary>
	/// If ReservationEndGame was called, the stored action runs instead of a restart; otherwise the
	/// run restarts after 2.5 seconds.
	/// </summary>
	private void Retry(){
		GamePause();
		if(gameEnd){
			endAction();
		}
		else{
			StartCoroutine(DelayGameRestart());
		}
	}

	private IEnumerator DelayGameRestart(){
		yield return new WaitForSeconds(2.5f);
		GameRestart();
	}

	/// <summary>
	/// The next crash will call this action rather than restarting.
	/// </summary>
	public void ReservationEndGame(System.Action action){
		endAction = action;
		gameEnd = true;
	}
}

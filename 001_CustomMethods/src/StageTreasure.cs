/*
 * A collectible gold pile or chest in a battle stage that opens after ships stay inside its
 * trigger long enough. A VisualField collider counts ships entering and leaving, and Update
 * accumulates stay time only while at least one ship is inside, filling a gauge against
 * timeToOpen. On opening, it plays a sound and animation, reports items and gold to the current
 * battle, shows coin popups in a coroutine and destroys itself after five seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CustomMethods;

public class StageTreasure : MonoBehaviour
{
	/// <summary>
	/// Replaced by Init; Create passes 1, 5 or 8 depending on the model.
	/// </summary>
	private float radius = 4;
	private bool dead;
	private VisualField vf;

	/// <summary>
	/// Ship-tagged objects currently inside the trigger.
	/// </summary>
	private int stayCount;
	private float stayTime;

	private GaugeT9 gauge;
	/// <summary>
	/// Set once opening starts; it stops Update and forces the gauge hidden from then on.
	/// </summary>
	private bool dying;

	private TreasureData data;

	private bool pause;

	public bool IsDead ()
	{
		return dead;
	}

	public bool IsGold ()
	{
		return data.modelId == "gold";
	}

	public bool IsBox ()
	{
		return data.modelId.StartsWith ("box");
	}

	public void SetPause (bool tf)
	{
		pause = tf;

		if (gauge != null) {
			if (pause) {
				gauge.Hide (true);
			} else {
				gauge.Hide (false);
			}
		}
	}

	public void Init (float radius, TreasureData data)
	{
		this.radius = radius;
		this.data = data;

		// Gold gets a sphere collider; every other model gets a capsule.
		if (data.modelId == "gold") {
			vf = VisualField.Create ("Collider", ColliderType.Sphere, 0, radius);
		} else {
			vf = VisualField.Create ("Collider", ColliderType.Capsule, 10, radius);
		}

		vf.OnEnter += OnEnter;
		vf.OnExit += OnExit;

		// The gauge stays null when timeToOpen is 0, which Update respects by checking timeToOpen
		// before using it.
		if (data.timeToOpen > 0) {
			gauge = GaugeT9.CreateBoxOpenGauge ();
			gauge.SetOffset (new Vector3 (65, 10, 0));
			gauge.SetTarget (gameObject);
		}

		CustomMethods.CustomMethods.Attach (this, vf.gameObject);

		GaugeHide (true);
	}

	public static StageTreasure Create (string dataId, Vector3 pos)
	{
		GameObject obj;
		StageTreasure treasure;

		TreasureData data = GameData.GetTreasureData (dataId);

		switch (data.modelId) {
		case "gold":
			obj = ResourceManager.InstantiatePrefab (ResourceManager.ResourceType.BATTLE_OBJECT, "Gold");
			Rotater rotat = obj.AddComponent<Rotater> ();
			rotat.speed = new Vector3 (0f, 0f, 1f);
			treasure = obj.AddComponent<StageTreasure> ();
			treasure.Init (1f, data);
			break;
		case "box1":
			obj = ResourceManager.InstantiatePrefab (ResourceManager.ResourceType.BATTLE_OBJECT, "TreasureChest01");
			treasure = obj.AddComponent<StageTreasure> ();
			treasure.Init (1f, data);
			break;
		case "box2":
			obj = ResourceManager.InstantiatePrefab (ResourceManager.ResourceType.BATTLE_OBJECT, "TreasureChest02");
			treasure = obj.AddComponent<StageTreasure> ();
			treasure.Init (5f, data);
			break;
		case "box3":
			obj = ResourceManager.InstantiatePrefab (ResourceManager.ResourceType.BATTLE_OBJECT, "TreasureChest03");
			treasure = obj.AddComponent<StageTreasure> ();
			treasure.Init (8f, data);
			break;
		default:
			// Any model id other than gold and box1 to box3 throws.
			throw new MissingReferenceException ();
		}

		// Height is forced to 0.2 whatever y the caller passes.
		pos.y = 0.2f;
		obj.transform.position = pos;
		return treasure;
	}

	// Use this for initialization
	private void Start ()
	{
	
	}

	private void OnEnter (GameObject obj)
	{
		if (!obj.CompareTag ("Ship"))
			return;

		// Counting rather than flagging keeps the gauge visible while another ship remains inside.
		stayCount++;
		GaugeHide (false);
	}

	private void OnExit (GameObject obj)
	{
		if (!obj.CompareTag ("Ship"))
			return;

		stayCount--;
		// Clamped so that extra exits can't drive the count negative.
		if (stayCount <= 0) {
			stayCount = 0;
			GaugeHide (true);
		}
	}

	private void GaugeHide (bool tf)
	{
		if (dying) {
			tf = true;
		}
		if (gauge) {
			gauge.Hide (tf);
		}
	}

	// Update is called once per frame
	private void Update ()
	{
		if (pause)
			return;

		if (dying)
			return;

		// Time is added and then reset if no ship is inside, so a single empty frame restarts the
		// count.
		stayTime += Time.deltaTime;

		if (stayCount <= 0) {
			stayTime = 0;
		}

		if (data.timeToOpen > 0) {
			// Example: 1.5 s inside with timeToOpen 3 sets the gauge to 0.5.
			gauge.SetValue (stayTime / data.timeToOpen);
		}

		// With timeToOpen 0, the first frame with a ship inside opens it.
		if (stayTime > data.timeToOpen) {

			if (data.timeToOpen == 0) {
				foreach (Renderer renderer in GetComponentsInChildren (typeof(Renderer))) {
					renderer.enabled = false;
				}
			}
		
			GaugeHide (true);
			// Once dying is set, Update returns early, so this block runs only once.
			dying = true;
			if (gameObject.animation != null) {
				gameObject.animation.Play ();
			}
			
			if (data.modelId == "gold") {
				SoundManager.PlaySfx ("12_8");
			} else {
				SoundManager.PlaySfx ("12_9");
			}
			StartCoroutine (PlayRewardAnimation (transform.position));
			// Destroying the object also runs OnDestroy, which removes the separate gauge object.
			Destroy (gameObject, 5);
		}
	}
	
	private void OnDestroy ()
	{
		// dead is already set when the reward coroutine starts, so IsDead turns true at opening.
		dead = true;
		if (gauge) {
			Destroy (gauge.gameObject);
		}
	}

	private IEnumerator PlayRewardAnimation (Vector3 pos)
	{
		dead = true;
		
		List<ItemData> rewardItems = new List<ItemData>();
		
		// Each of the three item ids may yield nothing; only non-null items are collected.
		ItemData rewardItem = GameData.ExtractRewardItem (data.item1);
		if (rewardItem != null)
			rewardItems.Add (rewardItem);
		rewardItem = GameData.ExtractRewardItem (data.item2);
		if (rewardItem != null)
			rewardItems.Add (rewardItem);
		rewardItem = GameData.ExtractRewardItem (data.item3);
		if (rewardItem != null)
			rewardItems.Add (rewardItem);
		
		List<string> battleItemIDs = new List<string> ();
		int battleGP = 0;
		

		int rewardCoin = data.gp;
		// One coin popup per 20 gold. For example, 70 gold gives three +23 popups 0.5 s apart,
		// then +1 for the remainder. Below 20 gold, the loop is skipped and the whole amount shows
		// once.
		int effectCount = rewardCoin / 20;
		int totalRewards = 0;
		
		if (rewardItems.Count > 0) {
			for (int i = 0; i < rewardItems.Count; i++) {
				LinePopupManager.ShowLinePopup (rewardItems [i].Name, rewardItems [i].iconName, 2);
				battleItemIDs.Add (rewardItems [i].id);
			}
		}
		
		
		GameObject obj;
		// Gold shows one coin effect; chests add a box-open effect at their base.
		if (data.modelId == "gold") {
			obj = ResourceManager.InstantiatePrefab (ResourceManager.ResourceType.EFFECT, "CoinGet");
			obj.transform.position = pos + Vector3.up;
		} else {
			obj = ResourceManager.InstantiatePrefab (ResourceManager.ResourceType.EFFECT, "BoxOpen");
			obj.transform.position = pos;
			obj = ResourceManager.InstantiatePrefab (ResourceManager.ResourceType.EFFECT, "CoinGet2");
			obj.transform.position = pos + Vector3.up;
		}
		
		if (rewardCoin > 0)
			battleGP = rewardCoin;
		// Rewards are reported before the coin popups, which can run past the five-second destroy.
		Player.GetPlayer ().currentBattle.GotTreasure (battleItemIDs, battleGP);

		if (rewardCoin > 0) {
			for (int i = 0; i < effectCount; i++) {
				totalRewards += rewardCoin / effectCount;
				BillboardText.Play ("+" + (rewardCoin / effectCount).ToString (), BillboardText.TextType.GOLD, pos + (Vector3.left * Random.Range (-2.0f, 2.0f)), 2.0f, 2.0f);
				yield return new WaitForSeconds (0.5f);
			}

			if (rewardCoin - totalRewards > 0) {
				BillboardText.Play ("+" + (rewardCoin - totalRewards).ToString (), BillboardText.TextType.GOLD, pos, 2.0f, 2.0f);
			}
		}
	}
}

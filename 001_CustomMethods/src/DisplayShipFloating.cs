using UnityEngine;

public class DisplayShipFloating : MonoBehaviour {
	float positionY ;

	/// <summary>
	/// A random phase offset so several displayed ships do not bob in step.
	/// </summary>
	float rand;

	void Awake () {
		rand = UnityEngine.Random.Range (-0.5f, 0.5f);
	}

	
	// Use this for initialization
	public void Init (float positionY) {
		this.positionY = positionY;
	}
	
	// Update is called once per frame
	void Update () {

		// Until Init runs, positionY is 0 and the ship bobs around y = 0.
		Vector3 originalPos = gameObject.transform.localPosition;

		// Moves 0.1 units above and below positionY, one full cycle about every 6.28 seconds.
		float offsetSin = Mathf.Sin(Time.time + rand) * 0.1f;
		originalPos.y = positionY - offsetSin;
		gameObject.transform.localPosition = originalPos;
		
	}
}

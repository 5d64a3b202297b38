//Ship Floating Up and Down
using UnityEngine;

public class ShipFloating : MonoBehaviour {

	public float UpDownSpeed = 4; 
	public float UpDownScale = .2f;
	private float UpDownSpeedRnd; 
	private float UpDownScaleRnd; 

	private Vector3 originalPos;
	/// <summary>
	/// Starts true; Enable(false) stops Update, so the ship stays where it last was.
	/// </summary>
	private bool floating = true;

	public void Enable(bool tf){floating=tf;}

	// Use this for initialization
	void Start () {
		// Small random offsets make ships bob out of step, e.g. a speed of 4 becomes a value from
		// 4 to 4.2.
		UpDownSpeedRnd = Random.Range (0.0f,0.2f);
		UpDownScaleRnd = Random.Range (0.0f,0.1f);
		UpDownScale += UpDownScaleRnd;
		UpDownSpeed += UpDownSpeedRnd;
		// Update bobs around this point; SetPosition moves it.
		originalPos = transform.position;
	}

	public void SetPosition (Vector3 pos)
	{
		originalPos = pos;
	}

	void OnCollisionEnter (Collision collision)
	{
		foreach (ContactPoint p in collision.contacts) {
			if (p.otherCollider.gameObject.CompareTag("Icon"))
			{
				if (p.otherCollider.rigidbody){
					// Icon bodies get pushed up and forward.
					p.otherCollider.rigidbody.AddForce(new Vector3(0, 40, 10));
				}
			}
			else if(p.otherCollider.gameObject.CompareTag ("Cannon")){
				if (p.otherCollider.rigidbody)
				{
					// Cannon objects are hidden now and destroyed two seconds later.
					Destroy(p.otherCollider.gameObject, 2);
					p.otherCollider.renderer.enabled=false;
				}
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (floating) {
			Vector3 pos = originalPos;
			// With a scale of 0.2, the height swings up to 0.2 above and below originalPos.
			pos.y += Mathf.Sin (Time.time * UpDownSpeed) * UpDownScale;
			transform.position = pos;
			Quaternion rot = transform.rotation;
			// The same sine sets the z part of the rotation, giving a small roll in step with the
			// bob.
			rot.z = Mathf.Sin (Time.time * UpDownSpeed) * 0.01f;
			transform.rotation = rot;
		}
	}
}

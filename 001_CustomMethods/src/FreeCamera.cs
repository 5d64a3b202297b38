/*
 * Flies the camera freely. Each frame, mouse movement since the last frame, scaled by
 * m_fMouseSpeed, turns pitch and yaw. W, S, A and D move the camera by m_fMoveSpeed per frame
 * along its own forward and right axes.
 */
using UnityEngine;

public class FreeCamera : MonoBehaviour {

	Vector3 m_MousePos;	
	public float m_fMoveSpeed = 1;
	public float m_fMouseSpeed = 0.5f;
	// Use this for initialization
	void Start () {
		m_MousePos = Input.mousePosition;	
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 diffPos = Input.mousePosition - m_MousePos;
		Vector3 rot = this.transform.localEulerAngles;
		
		diffPos *= m_fMouseSpeed;
		
		rot.x -= diffPos.y;
		rot.y += diffPos.x;
		
		this.transform.localRotation = Quaternion.identity;
		this.transform.Rotate(rot);
		// Storing the position after rotating means the next frame uses only new mouse movement.
		m_MousePos = Input.mousePosition;
		
		
		Vector3 pos = this.transform.localPosition;
		
		if( Input.GetKey(KeyCode.W)) {
			pos += m_fMoveSpeed * this.transform.forward;
		}
		if( Input.GetKey(KeyCode.S)) {
			pos -= m_fMoveSpeed * this.transform.forward;
		}
		
		if( Input.GetKey(KeyCode.A)) {
			pos -= m_fMoveSpeed * this.transform.right;
		}
		if( Input.GetKey(KeyCode.D)) {
			pos += m_fMoveSpeed * this.transform.right;
		}
		this.transform.localPosition = pos;
	}
	
	
}

/*
 * Stores an upper and a lower sea object, each with its own UV scroll rate and offset, plus a
 * material index and a texture property name.
 */
using UnityEngine;

public class Sea : MonoBehaviour {
	public GameObject over;
	public GameObject under;
	
	int materialIndex = 0;
	Vector2 overUvAnimationRate = new Vector2( 0.0f, -1.0f );
	Vector2 underUvAnimationRate = new Vector2( -2.0f, -1.0f );
	string textureName = "_MainTex";
	
	Vector2 overUvOffset = Vector2.zero;
	Vector2 underUvOffset = Vector2.zero;
}

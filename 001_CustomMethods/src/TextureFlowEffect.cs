using UnityEngine;

public class TextureFlowEffect : MonoBehaviour {
	public int materialIndex = 0;
	public Vector2 uvAnimationRate = new Vector2( 1.0f, 0.0f );
	
	Vector2 uvOffset = Vector2.zero;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void LateUpdate() 
	{
		// The UV offset grows without bound. A rate of 1 moves 0.1 texture widths per second.
		uvOffset += ( uvAnimationRate * Time.deltaTime / 10 );
		
		// While the renderer is hidden, the offset still advances, but it is not applied to the
		// material.
		if( renderer.enabled ) renderer.materials[ materialIndex ].SetTextureOffset( "_MainTex", uvOffset);
	}
}

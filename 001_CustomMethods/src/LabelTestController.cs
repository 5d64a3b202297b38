/*
 * Holds a SpriteText reference assigned in the inspector; Start is empty.
 */
using UnityEngine;

public class LabelTestController : MonoBehaviour 
{

	public SpriteText st;

	void Start () 
	{
	}
	
}

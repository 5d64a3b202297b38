/*
 * Tracks whether any camera renders the object and raises OnChange with the new state whenever it
 * changes.
 */
using UnityEngine;

public delegate void VisibilityDelegate(bool visible);

public class VisibilityChecker : MonoBehaviour {
	private bool visible = false;
	
	/// <summary>
	/// The empty default delegate lets OnChange be raised without a null check.
	/// </summary>
	public event VisibilityDelegate OnChange = delegate {} ;
	public bool IsVisible()
	{
		return visible;
	}
	void OnBecameVisible()
	{
		visible = true;
		OnChange(visible);
	}
	void OnBecameInvisible()
	{
		visible = false;
		OnChange(visible);
	}
}

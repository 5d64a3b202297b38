/*
 * Forwards every trigger collision this object receives to the callback that SetAction stores,
 * replacing any earlier one.
 */
using UnityEngine;
using System;

public class Hero : MonoBehaviour
{

	private Action<Collider> triggerAction;

	public void SetAction(Action<Collider> action)
	{
		this.triggerAction = action;
	}

	private void OnTriggerEnter(Collider other)
	{
		triggerAction(other);
	}

}

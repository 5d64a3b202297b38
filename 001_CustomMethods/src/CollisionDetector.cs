using UnityEngine;

// Forwards the trigger contacts of its object to listeners.
public class CollisionDetector : MonoBehaviour
{
	public event TriggerDelegate OnEnterTrigger = delegate {};
	public event TriggerDelegate OnExitTrigger = delegate {};

	void OnTriggerEnter(Collider other)
	{
		OnEnterTrigger(other);
	}

	void OnTriggerExit(Collider other)
	{
		OnExitTrigger(other);
	}
}

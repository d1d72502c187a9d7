/*
 * Invokes onTutorialTrigger when a collider tagged collideWithTag enters, or when GenerateTrigger
 * is called directly.
 */
using UnityEngine;
using UnityEngine.Events;

public class CONTutorialVehicle : MonoBehaviour
{
	public UnityEvent onTutorialTrigger;

	public string collideWithTag = "Default";

	public void GenerateTrigger()
	{
		if (onTutorialTrigger != null)
		{
			onTutorialTrigger.Invoke();
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.tag == collideWithTag)
		{
			GenerateTrigger();
		}
	}
}

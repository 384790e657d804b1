/*
 * Hides its own GameObject when DeactivateWhenAnimationCompleted is called, for example from an
 * animation event.
 */
using UnityEngine;

public class DeactivateOnAnimComplete : MonoBehaviour
{
	public void DeactivateWhenAnimationCompleted()
	{
		gameObject.SetActive(false);
	}
}

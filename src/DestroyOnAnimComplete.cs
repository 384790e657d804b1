/*
 * Destroys its own GameObject when DestroyWhenAnimationCompleted is called, for example from an
 * animation event.
 */
using UnityEngine;

public class DestroyOnAnimComplete : MonoBehaviour
{
	public void DestroyWhenAnimationCompleted()
	{
		Destroy(gameObject);
	}
}

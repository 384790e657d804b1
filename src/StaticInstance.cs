using UnityEngine;

/// <summary>
/// A base component that exposes the most recently awakened object as a static Instance. On
/// application quit it clears Instance and destroys the object.
/// </summary>
public abstract class StaticInstance<T>: MonoBehaviour where T : MonoBehaviour
{
	public static T Instance { get; private set; }

	protected virtual void Awake() => Instance = this as T;

	protected virtual void OnApplicationQuit()
	{
		Instance = null;
		Destroy(gameObject);
	}
}

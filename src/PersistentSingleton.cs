/*
 * A singleton base whose kept instance also survives scene loads through DontDestroyOnLoad.
 */
using UnityEngine;

public abstract class PersistentSingleton<T> : Singleton<T> where T: MonoBehaviour
{
    protected override void Awake()
	{
		base.Awake();

		DontDestroyOnLoad(gameObject);
	}
}

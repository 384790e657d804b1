/*
 * A singleton base that destroys any later duplicate object and keeps the first registered
 * Instance.
 */
using UnityEngine;

public abstract class Singleton<T> : StaticInstance<T> where T : MonoBehaviour
{
    protected override void Awake()
	{
        if (Instance != null)
		{
            Destroy(gameObject);
            return;
		}

		base.Awake();
	}
}

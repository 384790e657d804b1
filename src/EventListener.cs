/*
 * Joins a component to one channel from Awake until OnDestroy and forwards each value it receives
 * to a UnityEvent.
 */
using UnityEngine;
using UnityEngine.Events;

public abstract class EventListener<T> : MonoBehaviour
{
    [SerializeField] EventChannel<T> eventChannel;
    [SerializeField] UnityEvent<T> unityEvent;

    /// <summary>
    /// Registration follows Awake and OnDestroy, not enable and disable, so a disabled listener
    /// still receives events.
    /// </summary>
    protected void Awake() => eventChannel.Register(this);
    protected void OnDestroy() => eventChannel.DeRegister(this);

    public void Raise(T value) => unityEvent?.Invoke(value);
}

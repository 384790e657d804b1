/*
 * A ScriptableObject channel that holds a set of listeners and calls Raise on each one when Invoke
 * is called. A duplicate Register has no effect, and DeRegister of an unknown listener does
 * nothing.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class EventChannel<T> : ScriptableObject
{
    readonly HashSet<EventListener<T>> observers = new HashSet<EventListener<T>>();

    public void Invoke(T value)
    {
        // The loop runs over a copy, so a listener that registers or deregisters during Raise does
        // not change the set while it is being enumerated.
        foreach (var observer in observers.ToList())
        {
            observer.Raise(value);
        }
    }

    public void Register(EventListener<T> observer) => observers.Add(observer);

    public void DeRegister(EventListener<T> observer) => observers.Remove(observer);
}

/// <summary>
/// Channel with no payload, carrying Empty as its value type.
/// </summary>
[CreateAssetMenu(menuName = "Events/EventChannel")]
public class EventChannel : EventChannel<Empty>
{
}

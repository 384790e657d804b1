/*
 * Component that forwards string values from its channel to a UnityEvent.
 */
using UnityEngine;

public class StringEventListener : EventListener<string>
{
}

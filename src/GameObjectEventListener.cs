/*
 * Component that forwards GameObject values from its channel to a UnityEvent.
 */
using UnityEngine;

public class GameObjectEventListener : EventListener<GameObject>
{
}

/*
 * Asset-creatable channel that broadcasts a GameObject to all registered listeners.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Events/GameObjectEventChannel")]
public class GameObjectEventChannel : EventChannel<GameObject>
{
}

/*
 * Asset-creatable channel that broadcasts a bool to all registered listeners.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Events/BoolEventChannel")]
public class BoolEventChannel : EventChannel<bool>
{
}

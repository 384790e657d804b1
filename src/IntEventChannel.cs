/*
 * Asset-creatable channel that broadcasts an int to all registered listeners.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Events/IntEventChannel")]
public class IntEventChannel : EventChannel<int>
{
}

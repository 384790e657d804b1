/*
 * Asset-creatable channel that broadcasts a float to all registered listeners.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Events/FloatEventChannel")]
public class FloatEventChannel : EventChannel<float>
{
}

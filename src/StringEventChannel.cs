/*
 * Asset-creatable channel that broadcasts a string to all registered listeners.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Events/StringEventChannel")]
public class StringEventChannel : EventChannel<string>
{
}

/// <summary>
/// Component that forwards int values from its channel to a UnityEvent.
/// </summary>
public class IntEventListener : EventListener<int>
{
}

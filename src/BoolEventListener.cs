/// <summary>
/// Component that forwards bool values from its channel to a UnityEvent.
/// </summary>
public class BoolEventListener : EventListener<bool>
{
}
